// Stand-in for Unity's UnityEngine.UI controls (Selectable, Button): the host presses a button by invoking its onClick.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Nothing in the game turns a control off.
    public class Selectable : UIBehaviour
    {
        public bool interactable => true;
    }

    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}
