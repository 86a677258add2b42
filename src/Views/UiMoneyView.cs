using UnityEngine;

namespace MainApplication.Views
{
    /// <summary>
    /// The hint (money) counter; a dialog may borrow it to draw it above its backdrop.
    /// </summary>
    public class UiMoneyView : MonoBehaviour
    {
        private Transform _defaultParent;

        public void SetParent(RectTransform parent, bool worldPositionStays)
        {
            if (_defaultParent == null)
                _defaultParent = transform.parent;
            transform.SetParent(parent, worldPositionStays);
        }

        public void ReturnDefaultParent()
        {
            transform.SetParent(_defaultParent, false);
        }
    }
}
