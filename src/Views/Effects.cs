/*
 * Plays a pooled particle effect under a given parent. Play takes an Effects instance from
 * PoolController's EffectsPool and attaches it to parent, keeping its local layout. It then starts
 * the particle system whose list index equals the TypeEffects value, and once that system's main
 * duration has passed, the instance goes back to the pool.
 */
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace MainApplication.Views
{
    [RequireComponent(typeof(RectTransform))]
    public class Effects : MonoBehaviour
    {
        public enum TypeEffects
        {
            One,
            Two,
            Three
        }
        public List<ParticleSystem> EffectsPaticlesSystems;

        public RectTransform FireWorkRectTransform
        {
            get
            {
                return _fireWorkRectTransform ?? (_fireWorkRectTransform = GetComponent<RectTransform>());
            }
        }
        private RectTransform _fireWorkRectTransform;

        public static void Play(TypeEffects type, RectTransform parent)
        {
            PoolController pool = UnitySingleton<PoolController>.Instance;
            Effects effect = pool.EffectsPool.Pop();
            // With worldPositionStays set to false, the pooled object keeps its local position and
            // scale relative to the new parent.
            effect.FireWorkRectTransform.SetParent(parent, false);
            effect.StartFireWork(type, ()=> {
                pool.EffectsPool.Push(effect);
            });
        }

        public void StartFireWork(TypeEffects typeEffects, System.Action finish)
        {
            int currentIndex = (int)typeEffects;

            // A type with no matching particle system plays nothing and finishes at once, so Play
            // still returns the instance to the pool.
            if(currentIndex >= EffectsPaticlesSystems.Count)
            {
                finish?.Invoke();
                return;
            }

            ParticleSystem particle = EffectsPaticlesSystems[currentIndex];
            particle.gameObject.SetActive(true);
            particle.Play();

            // Without a finish callback nothing is scheduled, so the particle object stays active.
            if (finish != null)
            {
                // The callback fires after main.duration seconds, and finish runs before the
                // particle object is deactivated.
                DOTween.Sequence().InsertCallback(particle.main.duration, () =>
                {
                    finish();
                    EffectsPaticlesSystems[currentIndex].gameObject.SetActive(false);
                });
            }
        }

        public void Clear()
        {
        }
    }
}
