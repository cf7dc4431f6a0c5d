using System;

namespace Shared.Helpers
{
    public static class FolderHelper
    {
        /// <summary>
        /// The folder the program runs from.
        /// </summary>
        public static string BinFolder => AppContext.BaseDirectory;
    }
}
