using MainApplication.Models;
using MainApplication.Models.Singletons;
using UnityEngine;

namespace MainApplication.Utils.Share
{
    /// <summary>
    /// Shares a camera's picture, with the game's store page, through the device's share sheet.
    /// </summary>
    public class ShareManager : Singleton<ShareManager>
    {
        private ShareManager()
        {
        }

        /// <summary>
        /// Renders the camera at once, because the caller clears what it shows on the next line.
        /// </summary>
        public void AskFriends(Camera camera)
        {
            var renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
            camera.targetTexture = renderTexture;
            camera.Render();
            RenderTexture.active = renderTexture;
            var picture = new Texture2D(renderTexture.width, renderTexture.height);
            picture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            picture.Apply();
            RenderTexture.active = null;
            camera.targetTexture = null;

            new NativeShare().AddFile(picture, "pizza.png")
                .SetText(UnitySingleton<Settings>.Instance.UrlGooglePlayGame).Share();
        }
    }
}
