using MainApplication.Models.Singletons;

namespace MainApplication.Models.Social
{
    public class SocialPlatformFactory : Singleton<SocialPlatformFactory>
    {
        private BaseSocialPlatform _socialPlatform;

        private SocialPlatformFactory()
        {
        }

        /// <summary>
        /// VK for players whose device language is Russian, Facebook elsewhere; always the same
        /// instance, because callers keep it.
        /// </summary>
        public BaseSocialPlatform CurrentSocialPlatfom()
        {
            return _socialPlatform ?? (_socialPlatform = Singleton<Prefs>.Instance.IsCurrentLanguageSystemRussian
                ? (BaseSocialPlatform) new VkSocialPlatform()
                : new FacebookSocialPlatform());
        }
    }
}
