/*
 * Shows one marker per alert point: the first Points entries of _points are activated and the rest
 * hidden, and all are hidden when there is no context.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.MetalSlug.Alert
{
    internal class AlertLevelPointsView : AlertLevelUiElement
    {
        [SerializeField] private List<RectTransform> _points;

        protected override void SetUp(AlertLevelContext instance)
        {
            var count = instance == null ? 0 : instance.Points;
            for (int i = 0, c = _points.Count; i < c; i++)
            {
                _points[i].SafeSetGameobjectActive(i < count);
            }
        }
    }
}
