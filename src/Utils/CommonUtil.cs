using System.Collections.Generic;

namespace MainApplication.Utils
{
    public static class CommonUtil
    {
        /// <summary>
        /// ';'-joined items, as Prefs.StringToList reads them back; "" for null or empty.
        /// </summary>
        public static string ListToString<T>(List<T> list)
        {
            return list == null ? string.Empty : string.Join(";", list);
        }
    }
}
