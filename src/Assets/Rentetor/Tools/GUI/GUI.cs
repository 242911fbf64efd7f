/*
 * Reusable menu pieces: a button that calls its listeners only while interactable, views that pass
 * one instance to each of their elements, a pool that reuses deactivated components, and a
 * selector over a list asset. On enable, the selector takes one pooled item per value and sets it
 * up with that value and its Select callback. A click on an item then writes the item's value into
 * the selector's reference asset. On disable, every item goes back to the pool, deactivated, ready
 * for the next enable.
 */
using System;
using System.Collections.Generic;
using Rentetor.Tools.References;
using UnityEngine;
using UnityEngine.EventSystems;
using Values;

namespace Rentetor.Tools.GUI
{
    public interface IUpdateable
    {
        void RegisterUpdateCallback(Action callback, bool toggle);
    }

    public interface ISelectable : IUpdateable { }

    public abstract class SelectableUiElement<T> : MonoBehaviour
    {
        protected abstract void SetUp(T instance);
        internal void SetInstance(T instance) => SetUp(instance);
    }

    public class SelectableUI<T, TRef, TElement> : MonoBehaviour where TRef : Reference<T> where TElement : SelectableUiElement<T>
    {
        [SerializeField] private List<TElement> _elements;

        /// <summary>
        /// Every element receives the same instance, in list order.
        /// </summary>
        public void SetInstance(T instance) => _elements.ForEach(element => element.SetInstance(instance));
    }

    public class LButton : MonoBehaviour, IPointerClickHandler
    {
        private Action _onClick;

        public bool Interactable { get; set; } = true;

        public void Listen(Action callback, bool toggle)
        {
            // Adding a callback twice makes it run twice per click, and each removal takes off one
            // registration.
            if (toggle) _onClick += callback;
            else _onClick -= callback;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // While not interactable, a click does nothing; this is how a carousel blocks steps
            // past its ends.
            if (Interactable) _onClick?.Invoke();
        }
    }

    public static class LButtonExtensions
    {
        public static void SafeSetInteractable(this LButton button, bool interactable)
        {
            if (button.IsNotNull()) button.Interactable = interactable;
        }
    }

    public abstract class Pooler<T> where T : Component
    {
        [SerializeField] private T _prefab;
        private List<T> _free;

        /// <summary>
        /// count only sets the initial capacity of the free list; nothing is created up front.
        /// </summary>
        protected Pooler(int count) => _free = new List<T>(count);

        public T Get()
        {
            // Reuses the most recently released item, or else clones the prefab; either way the
            // item is activated before it is returned.
            var item = _free.IsNullOrEmpty() ? UnityEngine.Object.Instantiate(_prefab) : _free.Last();
            _free?.Remove(item);
            item.SafeSetGameobjectActive(true);
            return item;
        }

        public void Release(T item)
        {
            item.SafeSetGameobjectActive(false);
            (_free ??= new List<T>()).Add(item);
        }
    }

    [Serializable]
    public class BehaviourPooler<T> : Pooler<T> where T : MonoBehaviour
    {
        protected BehaviourPooler(int count) : base(count) { }
    }

    public abstract class Selector<T, TItem> : MonoBehaviour where TItem : SelectorItem<T>
    {
        private readonly List<TItem> _items = new List<TItem>();

        protected abstract ListValue<T> DataSource { get; }
        protected abstract Reference<T> SelectedItem { get; }
        protected abstract Pooler<TItem> Pooler { get; }

        private void OnEnable()
        {
            foreach (var value in DataSource.GetValue)
            {
                var item = Pooler.Get();
                item.SetUp(value, Select);
                _items.Add(item);
            }
        }

        private void OnDisable()
        {
            // Released items are handed out again from the end of the free list, so after a
            // re-enable the same objects come back in reverse order, but SetUp still gives each
            // one the value at its position.
            _items.ForEach(Pooler.Release);
            _items.Clear();
        }

        private void Select(T value) => SelectedItem.SetObject(value);
    }

    public abstract class SelectorItem<T> : MonoBehaviour, IPointerClickHandler
    {
        protected T _item;
        private Action<T> _onClick;

        internal void SetUp(T item, Action<T> onClick)
        {
            _item = item;
            _onClick = onClick;
            // Subclasses refresh their display in OnUpdated, which runs after both fields are set.
            OnUpdated();
        }

        protected virtual void OnUpdated() { }

        public void OnPointerClick(PointerEventData eventData) => _onClick?.Invoke(_item);
    }
}
