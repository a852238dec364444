using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// Helper class for <see cref="GameMode"/>.
    /// </summary>
    public static class GameModeExtensions
    {
        /// <summary>
        /// The localisation table (an XmlDatabase), shipped in StreamingAssets.
        /// </summary>
        private const string FILE_NAME = "Localization.xml";

        private static XmlDatabase database;

        /// <summary>
        /// The mode's display name in the current language, from the localisation table's entry
        /// with the mode's name as id.
        /// </summary>
        public static string GetLocalizedText(this GameMode mode)
        {
            if (database == null)
            {
                using (StreamReader reader = new StreamReader(Path.Combine(Application.streamingAssetsPath, FILE_NAME)))
                {
                    database = (XmlDatabase)new XmlSerializer(typeof(XmlDatabase)).Deserialize(reader);
                }
            }

            return database.GetEntry(mode.ToString(), GameManager.CurrentLanguage.ToString());
        }
    }
}
