using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Shared.Helpers;

namespace Shared.DataModel.Settings
{
    /// <summary>
    /// The settings file Preferences.json, read from the program's folder.
    /// </summary>
    public class Preferences
    {
        private const string FileName = "Preferences.json";

        [JsonProperty("Culture")]
        private string m_Culture = string.Empty;

        [JsonProperty("PathToBG3")]
        private string m_PathToBG3 = string.Empty;

        public CultureInfo SelectedCulture => CultureInfo.GetCultureInfo(m_Culture);

        public void Load()
        {
            JsonConvert.PopulateObject(File.ReadAllText(Path.Combine(FolderHelper.BinFolder, FileName)), this);
        }

        /// <summary>
        /// The game's executable; a relative path is taken from the program's folder.
        /// </summary>
        public string GetPathToBG3()
        {
            return Path.Combine(FolderHelper.BinFolder, m_PathToBG3);
        }
    }
}
