namespace MainApplication.Models.Social
{
    public enum SocialPlatform
    {
        Facebook,
        Vk
    }

    public static class SocialPlatformExtensions
    {
        /// <summary>
        /// The platform's path segment in the server requests.
        /// </summary>
        public static string StringValue(this SocialPlatform socialPlatform)
        {
            return socialPlatform == SocialPlatform.Vk ? "vk" : "facebook";
        }
    }
}
