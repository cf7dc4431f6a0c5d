/*
 * Request body for the upload query: the game, the file name, the assembly version and the local
 * date as yyyy-MM-dd, read each time they're accessed.
 */
using System;

namespace CrashReporter.DataModel
{
    public class UploadQuery
    {
        public string Game { get; }
        public string Version => typeof(UploadQuery).Assembly.GetName().Version.ToString();
        public string Date => DateTime.Now.ToString("yyyy-MM-dd");

        public string Filename { get; }

        public UploadQuery(string game, string filename)
        {
            Game = game;
            Filename = filename;
        }
    }
}
