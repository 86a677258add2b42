/*
 * Reuses prefab instances instead of creating new ones. Pop hands out a stacked item or
 * instantiates one. Push deactivates, reparents and clears an item before stacking it. Subclasses
 * supply the three hooks for their component type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MainApplication.Models.Pool
{
    public abstract class BasePool<T>
    {
        private readonly GameObject _prefab;
        private readonly Stack<T>   _stack;
        
        protected RectTransform PoolRectTransform;
        
        public abstract void SetParrent(T item);
        protected abstract void SetActive(T item, bool active);
        protected abstract void SetClear(T item);
        
        protected BasePool(GameObject prefab, RectTransform parent, int defaultCount)
        {
            _stack = new Stack<T>();
            _prefab = prefab;
            // Assigned before the prefill loop because Create and Push call SetParrent, and the
            // subclasses parent items under this transform.
            PoolRectTransform = parent;

            for (var i = 0; i < defaultCount; i++)
                Push(Create());
        }
        
        private T Create()
        {
            var instance = UnityEngine.Object.Instantiate(_prefab);
            if (instance == null)
                throw new ArgumentNullException("ArgumentNullException BasePool<T>");
            // The pooled item is the first T found on the new object or its children.
            var item = instance.GetComponentInChildren<T>();
            SetParrent(item);
            return item;
        }

        public T Pop()
        {
            var item = _stack.Count > 0 ? _stack.Pop() : Create();
            SetActive(item, true);
            return item;
        }

        public void Push(T item)
        {
            SetActive(item, false);
            SetParrent(item);
            SetClear(item);
            _stack.Push(item);
        }
    }
}
