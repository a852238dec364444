/*
 * Holds the list of unlocked achievement IDs and saves or loads it as a whole through the
 * serialization service. Add and Remove keep the list free of duplicates and sorted. RetrieveData
 * reads the current save directory first and falls back to the legacy directory. Data found only
 * in the legacy directory is saved again to the current location before its list is adopted.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;

namespace Briralio
{
    //class that can manage unlocked achievements
    public class AchievementsData
    {
        //save file name
        private const string FILE_NAME = "Achievements";

        /// <summary>
        /// Written as an XML array. Add and Remove keep it unique and sorted by AchievementID's
        /// default ordering.
        /// </summary>
        [XmlArray]
        public List<AchievementID> unlocked = new List<AchievementID>();

        private const string SAVE_DATA_DIR = "SaveData";

        private const string VERSION_DIR = "Vanilla";

        private const string LOG_TAG = "Achievements Data";

        //modification
        public bool IsUnlocked(AchievementID type)
        {
            return unlocked.Contains(type);
        }

        /// <summary>
        /// Returns early when the ID is already present, so repeated unlocks leave a single entry.
        /// Otherwise it appends the ID and sorts the list again.
        /// </summary>
        public void Add(Achievement a)
        {
            //not unique entry!
            if (unlocked.Contains(a.ID))
            {
                return;
            }

            //add entry
            unlocked.Add(a.ID);

            //sort entries
            unlocked.Sort();
        }

        /// <summary>
        /// Does nothing when the ID is absent. List.Remove drops only the first match, which is
        /// enough because Add never stores duplicates.
        /// </summary>
        public void Remove(Achievement a)
        {
            //not found!
            if (!unlocked.Contains(a.ID)) return;

            //remove entry
            unlocked.Remove(a.ID);

            //sort entries
            unlocked.Sort();
        }

        //save/load operational functions
        public void SaveData()
        {
            ServiceLocator<SerializationProvider>.GetService().SerializeToFile<AchievementsData>(this, FILE_NAME, GetSaveDirectory(SAVE_DATA_DIR));
        }

        /// <summary>
        /// Returns true only when either location deserializes. On false the in-memory list is left
        /// as it was.
        /// </summary>
        public bool RetrieveData()
        {
            AchievementsData data = ServiceLocator<SerializationProvider>.GetService().DeserializeFromFile<AchievementsData>(FILE_NAME, GetLoadDirectory(SAVE_DATA_DIR));

            //optional loading
            if (data == null)
            {
                //load old
                data = ServiceLocator<SerializationProvider>.GetService().DeserializeFromFile<AchievementsData>(FILE_NAME, GetLegacyLoadDirectory());

                //move old data to the new location
                if (data != null) data.SaveData();
            }

            if (data != null)
            {
                //close out
                unlocked = data.unlocked;

                //export
                Debug.unityLogger.Log(LOG_TAG, GetPrintedList());

                return true;
            }

            return false;
        }

        //export
        public string GetPrintedList()
        {
            // Starts with a header line and adds one line per ID in list order. An empty list
            // yields just the header.
            string str = string.Format("UNLOCKED ACHIEVEMENTS:");

            for (int i = 0; i < unlocked.Count; i++)
            {
                str += "\n" + string.Format("{0}", unlocked[i]);
            }

            return str;
        }

        private string GetLegacyLoadDirectory()
        {
            // The legacy path is resolved with an empty subdirectory, while the load and save
            // paths use SAVE_DATA_DIR.
            return GameManager.GetLegacyLoadDirectory(string.Empty);
        }

        private string GetLoadDirectory(string s)
        {
            return GameManager.GetLoadDirectory(s);
        }

        private string GetSaveDirectory(string s)
        {
            return GameManager.GetSaveDirectory(s);
        }
    }
}
