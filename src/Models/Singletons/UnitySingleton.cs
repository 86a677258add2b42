using UnityEngine;

namespace MainApplication.Models.Singletons
{
    /// <summary>
    /// The scene's one component of type T, found on first read (also when inactive), so it works
    /// before that object's own Awake has run.
    /// </summary>
    public abstract class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                    _instance = (T)FindObjectOfType(typeof(T), true);
                return _instance;
            }
        }
    }
}
