/*
 * Each frame, maps a press of Escape (which Unity also reports for the Android back button) to
 * closing the open dialog or stepping back one screen.
 */
using MainApplication.Models.Singletons;
using UnityEngine;

namespace MainApplication.Controllers
{
    public class HardwareButtonsController : UnitySingleton<HardwareButtonsController>
    {
        public ScreensController ScreensController;
        public DialogController DialogController;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (DialogController.ActivityDialog)
                {
                    // While ReactionPlayer is set, Escape neither closes the open dialog nor goes
                    // back a screen.
                    if (DialogController.ReactionPlayer)
                    {
                        return;
                    }
                    DialogController.Close();
                }
                else
                {
                    ScreensController.Back();
                }
            }
        }
    }
}
