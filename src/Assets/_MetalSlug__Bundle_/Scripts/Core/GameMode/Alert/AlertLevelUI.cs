/*
 * Binds alert views to one context asset: while enabled, the view subscribes to its updates and
 * re-sets the context as the displayed instance, once on enable and again on each notification.
 * The delegate is cached so that OnDisable unsubscribes the same instance.
 */
using System;
using Rentetor.Tools.GUI;
using Rentetor.Tools.References;
using UnityEngine;

namespace Rentetor.MetalSlug.Alert
{
    internal abstract class AlertLevelUiElement : SelectableUiElement<AlertLevelContext> { }
    
    internal class AlertLevelView : SelectableUI<AlertLevelContext, Reference<AlertLevelContext>, AlertLevelUiElement>
    {
        [SerializeField] private AlertLevelContext _context;
        private Action _onUpdateCallback;
        
        private Action OnUpdateCallback => _onUpdateCallback ?? (_onUpdateCallback = () => OnUpdate());
        
        void OnEnable()
        {
            Register(true);
            OnUpdate();
        }
        
        void OnDisable() => Register(false);
        
        private void Register(bool toggle)
        {
            _context.RegisterUpdateCallback(OnUpdateCallback, toggle);
        }
		
		private void OnUpdate()
		{
            SetInstance(_context);
        }
    }
}
