using System;

namespace MainApplication.Models.Singletons
{
    /// <summary>
    /// One shared instance of a plain class, made on first read through its (possibly private)
    /// constructor.
    /// </summary>
    public abstract class Singleton<T> where T : class
    {
        private static T _instance;

        public static T Instance => _instance ?? (_instance = (T)Activator.CreateInstance(typeof(T), true));
    }
}
