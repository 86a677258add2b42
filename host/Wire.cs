using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// A listener as the Unity editor stores it in a scene: a button's click, or the event named Event of
    /// Source (a field or a property), calls a method of a component ("Method" or "Method:argument"). Instantiate points Source and
    /// Target at the copies, as Unity does.
    /// </summary>
    public class Wire : MonoBehaviour
    {
        public Component Source;
        public string Event;
        public Component Target;
        public string Method;

        private void Awake()
        {
            if (Source == null)
                return;
            var unityEvent = Source.GetType().GetProperty(Event)?.GetValue(Source) ?? Source.GetType().GetField(Event).GetValue(Source);
            var add = unityEvent.GetType().GetMethod("AddListener");
            var listener = add.GetParameters()[0].ParameterType;
            add.Invoke(unityEvent, new object[] {Delegate.CreateDelegate(listener, Target, Target.GetType().GetMethod(Method))});
        }

        public void Click()
        {
            var parts = Method.Split(':');
            var method = Target.GetType().GetMethods().First(m => m.Name == parts[0] && m.GetParameters().Length == parts.Length - 1);
            method.Invoke(Target, parts.Skip(1).Select((a, i) => Convert.ChangeType(a, method.GetParameters()[i].ParameterType)).ToArray());
        }

        public static void Add(Component source, string unityEvent, Component target, string method)
        {
            var wire = source.gameObject.AddComponent<Wire>();
            wire.Source = source;
            wire.Event = unityEvent;
            wire.Target = target;
            wire.Method = method;
        }
    }
}
