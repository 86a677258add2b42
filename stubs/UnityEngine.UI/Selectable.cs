// Stand-in for Unity's UnityEngine.UI controls (Selectable, Button): clicks arrive as pointer events from the host.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Nothing in the game turns a control off.
    public class Selectable : UIBehaviour
    {
        public bool interactable => true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive()) m_OnClick.Invoke();
        }
    }
}
