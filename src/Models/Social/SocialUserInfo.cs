namespace MainApplication.Models.Social
{
    /// <summary>
    /// A friend on the social platform, as the invite row shows it.
    /// </summary>
    public class SocialUserInfo
    {
        public string Id;
        public string Name;

        public SocialUserInfo(string id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
