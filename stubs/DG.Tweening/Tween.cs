// Stand-in for DOTween (Demigiant) for this project: Tween (base), Tweener (one value) and Sequence (timeline).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object _target;
        internal Sequence _parent;
        internal bool _active = true, _playing = true, _complete, _relative;
        internal int _loops = 1, _doneLoops;
        internal LoopType _loopType;
        internal Ease _ease = Ease.OutQuad;
        internal AnimationCurve _curve;
        internal float _elapsed;
        internal TweenCallback _onComplete, _onUpdate;

        internal abstract float LoopDuration { get; }
        internal float FullDuration => _loops < 0 ? float.PositiveInfinity : LoopDuration * _loops;

        // Shows the given position inside the current loop (0..LoopDuration).
        internal abstract void Render(float position);
        internal virtual void RestartLoop() { }

        internal virtual void Rewind()
        {
            _elapsed = 0;
            _doneLoops = 0;
            _complete = false;
        }

        internal virtual void DoKill()
        {
            _active = false;
            DOTween._tweens.Remove(this);
        }

        internal float Eased(float t) => _curve != null ? _curve.Evaluate(t) : DOTween.Evaluate(_ease, t);

        // Moves to the total time `to` (loops included), finishing every loop passed on the way.
        internal void Goto(float to)
        {
            if (!_active || _complete) return;
            float d = LoopDuration;
            if (to > FullDuration) to = FullDuration;
            while (to >= (_doneLoops + 1) * d && !(d <= 0 && _loops < 0))
            {
                Render(d);
                if (!_active) return;
                if (++_doneLoops == _loops)
                {
                    _elapsed = to;
                    _complete = true;
                    DOTween.Call(_onUpdate);
                    DOTween.Call(_onComplete);
                    if (_parent == null) DoKill();
                    return;
                }
                RestartLoop();
            }
            Render(Math.Min(to - _doneLoops * d, d));
            if (!_active) return;
            _elapsed = to;
            DOTween.Call(_onUpdate);
        }
    }

    public class Tweener : Tween
    {
        internal float _duration;
        internal Action _startup;
        internal Action<float> _apply;
        bool _begun;

        internal Tweener() { }

        internal override float LoopDuration => _duration;

        internal override void Render(float position)
        {
            // A destroyed target (Unity's fake null) ends the tween quietly.
            if (_target is UnityEngine.Object o && o == null)
            {
                if (_parent == null) DoKill();
                return;
            }
            if (!_begun)
            {
                _begun = true;
                _startup?.Invoke();
            }
            float t = _duration > 0 ? position / _duration : 1;
            if (_loopType == LoopType.Yoyo && _doneLoops % 2 == 1) t = 1 - t;
            _apply(Eased(t));
        }
    }

    public sealed class Sequence : Tween
    {
        struct Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
        }

        readonly List<Item> _items = new List<Item>();
        internal float _duration, _lastAt;
        float _pos = -1;

        internal Sequence() { _ease = Ease.Linear; }

        internal override float LoopDuration => _duration;

        internal Sequence Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween._tweens.Remove(tween);
                tween._parent = this;
                if (tween._loops < 0) tween._loops = 1;
                _lastAt = at;
                _duration = Math.Max(_duration, at + tween.FullDuration);
            }
            else _duration = Math.Max(_duration, at);
            _items.Add(new Item { At = at, Tween = tween, Callback = callback });
            return this;
        }

        // Walks from the last shown position to the new one, stopping at every start, end and callback time
        // in between, so a big step still runs nested tweens and callbacks in timeline order.
        internal override void Render(float position)
        {
            // A sequence ignores LoopType.Yoyo here and plays forward on every loop; DOTween plays
            // the odd loops of a yoyo sequence backwards.
            if (_duration > 0) position = _duration * Eased(position / _duration);
            var stops = new List<float>();
            foreach (var item in _items)
            {
                AddStop(stops, item.At, position);
                if (item.Tween != null) AddStop(stops, item.At + item.Tween.FullDuration, position);
            }
            stops.Sort();
            stops.Add(position);
            foreach (var p in stops)
            {
                for (int i = 0; i < _items.Count && _active; i++)
                {
                    var item = _items[i];
                    if (item.Tween == null)
                    {
                        if (item.At > _pos && item.At <= p) DOTween.Call(item.Callback);
                    }
                    else if (p >= item.At && !item.Tween._complete)
                        item.Tween.Goto(p >= _duration ? float.MaxValue : p - item.At);
                }
                if (!_active) return;
                _pos = p;
            }
        }

        void AddStop(List<float> stops, float time, float position)
        {
            if (time > _pos && time < position) stops.Add(time);
        }

        internal override void RestartLoop()
        {
            _pos = -1;
            foreach (var item in _items) item.Tween?.Rewind();
        }

        internal override void Rewind()
        {
            base.Rewind();
            RestartLoop();
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (var item in _items)
                if (item.Tween != null && item.Tween._active) item.Tween.DoKill();
        }
    }
}
