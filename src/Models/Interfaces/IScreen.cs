namespace MainApplication.Models.Interfaces
{
    /// <summary>
    /// A screen's controller, called by ScreensController around each switch: HideStartScreen on
    /// the old screen at once; HideFinishScreen on the old and ShowStartScreen on the new one when
    /// covered; ShowFinishScreen then ShowDialogsActivity on the new one when uncovered.
    /// </summary>
    public interface IScreen
    {
        bool LetHide();
        void ShowStartScreen();
        void ShowFinishScreen();
        void HideStartScreen();
        void HideFinishScreen();
        void ShowDialogsActivity();
    }
}
