using System.Collections.Generic;

namespace UniUtilities
{
    public static class Util
    {
        /// <summary>
        /// The last element; the list must not be empty.
        /// </summary>
        public static T GetLast<T>(List<T> list)
        {
            return list[list.Count - 1];
        }
    }
}
