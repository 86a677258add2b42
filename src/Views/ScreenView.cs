using MainApplication.Models.Interfaces;
using UnityEngine;

namespace MainApplication.Views
{
    /// <summary>
    /// The root panel of a screen; ScreensController shows and hides it and calls its controller.
    /// </summary>
    public class ScreenView : MonoBehaviour
    {
        public IScreen Interface { get; private set; }

        public void SetInterface(IScreen screen)
        {
            Interface = screen;
        }
    }
}
