using System.Diagnostics;

namespace Shared.Helpers
{
    public static class FileHelper
    {
        /// <summary>
        /// The file version of the executable at path; empty when it has none.
        /// </summary>
        public static string GetExeVersionString(string path)
        {
            return FileVersionInfo.GetVersionInfo(path).FileVersion ?? string.Empty;
        }
    }
}
