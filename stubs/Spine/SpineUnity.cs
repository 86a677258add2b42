// Stand-in for the Spine Unity runtime (Spine.Unity): the SkeletonGraphic component and the [SpineAnimation] attribute.
// SkeletonGraphic draws nothing; its Update advances its AnimationState by the frame's time while it is enabled.
using System;
using UnityEngine;

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute { }

    public class SkeletonGraphic : MonoBehaviour
    {
        [NonSerialized] private AnimationState _state;
        [NonSerialized] private Skeleton _skeleton;

        public AnimationState AnimationState => _state ??= new AnimationState();
        public Skeleton Skeleton => _skeleton ??= new Skeleton();

        private void Update() => AnimationState.Update(Time.deltaTime);
    }
}
