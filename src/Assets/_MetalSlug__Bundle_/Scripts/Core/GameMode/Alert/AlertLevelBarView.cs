/*
 * Lights a bar segment: the target is true once the context's alert points reach _level, and false
 * with no context.
 */
using Rentetor.Tools.ValueTarget;
using UnityEngine;

namespace Rentetor.MetalSlug.Alert
{
    internal class AlertLevelBarView : AlertLevelUiElement
    {
        [SerializeField] private int _level;
        [SerializeField] private BoolTarget _target;

        protected override void SetUp(AlertLevelContext instance)
        {
            var xp = instance == null ? 0 : instance.Points;
            _target.SafeSetValue(xp >= _level);
        }
    }
}
