namespace MainApplication.Models.Interfaces
{
    /// <summary>
    /// One-off setup that ApplicationController runs on the listed scene objects during its Awake.
    /// </summary>
    public interface IInitialized
    {
        void Initialized();
    }
}
