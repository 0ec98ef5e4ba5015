using System;

namespace Common.Constants
{
    public static class Application
    {
        /// <summary>
        /// The folder the product runs from.
        /// </summary>
        public static string BaseDirectoryPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }
    }
}
