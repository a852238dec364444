/*
 * Keeps the player's profile flags for clearing Classic and Classic+ modes in a BriralioSaveData
 * object that is saved and loaded as a whole through the serialization service. RetrieveData tries
 * the current save directory first, then the legacy one, and re-saves any legacy data to the
 * current location. If neither location yields data, it installs a fresh profile so the getters
 * and setters keep working on a non-null object.
 */
using System;
using System.Xml.Serialization;
using Unity.Collections;
using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// Briralio! profile... may need to make this cloud saveable at some point
    /// </summary>
    [XmlRoot]
    [System.Serializable]
    public class BriralioSaveData
    {
        /// <summary>
        /// Both flags default to false, so a fresh profile reports no modes cleared.
        /// </summary>
        public bool hasClearedClassicMode;
        public bool hasClearedClassicPlusMode;
    }

    public class BriralioData
    {
        /// <summary>
        /// Set by the constructor and replaced by a new profile when loading fails, so the
        /// accessors never see null.
        /// </summary>
        private BriralioSaveData data;

        private const string FILE_NAME = "Briralio!";

        private const string SAVE_DATA_DIR = "SaveData";

        private const string VERSION_DIR = "Vanilla";

        private const string LOG_TAG = "BriralioData";

        public BriralioData()
        {
            data = new BriralioSaveData();
        }

        //save/load operational functions
        public void SaveData()
        {
            ServiceLocator<SerializationProvider>.GetService().SerializeToFile<BriralioSaveData>(data, FILE_NAME, GetSaveDirectory());
        }

        /// <summary>
        /// When neither location yields data, this returns false and resets both flags to false,
        /// discarding any values set earlier in memory.
        /// </summary>
        public bool RetrieveData()
        {
            data = ServiceLocator<SerializationProvider>.GetService().DeserializeFromFile<BriralioSaveData>(FILE_NAME, GetLoadDirectory());

            //optional loading
            if (data == null)
            {
                //load old
                data = ServiceLocator<SerializationProvider>.GetService().DeserializeFromFile<BriralioSaveData>(FILE_NAME, GetLegacyLoadDirectory());

                //move old data to the new location
                if (data != null) SaveData();
            }

            if (data != null)
            {
                //export
                Debug.unityLogger.Log(LOG_TAG, GetPrintedList());

                return true;
            }

            //fall back to a fresh profile
            data = new BriralioSaveData();

            return false;
        }

        //convenience
        public bool HasCompletedClassic()
        {
            return data.hasClearedClassicMode;
        }

        public bool HasCompletedClassicPlus()
        {
            return data.hasClearedClassicPlusMode;
        }

        public void SetCompletedClassic(bool value)
        {
            data.hasClearedClassicMode = value;
        }

        public void SetCompletedClassicPlus(bool value)
        {
            data.hasClearedClassicPlusMode = value;
        }

        //export
        private string GetPrintedList()
        {
            // The output starts with a header taken from FILE_NAME, then one line per flag, for
            // example "Has Cleared Classic = True".
            string str = string.Format("{0}:", FILE_NAME);

            str += "\nHas Cleared Classic = " + data.hasClearedClassicMode;
            str += "\nHas Cleared Classic+ = " + data.hasClearedClassicPlusMode;

            return str;
        }

        //provider
        private string GetLegacyLoadDirectory()
        {
            // The legacy path uses an empty subdirectory, while the current load and save paths
            // use SAVE_DATA_DIR.
            return GameManager.GetLegacyLoadDirectory(string.Empty);
        }

        private string GetLoadDirectory()
        {
            return GameManager.GetLoadDirectory(SAVE_DATA_DIR);
        }

        private string GetSaveDirectory()
        {
            return GameManager.GetSaveDirectory(SAVE_DATA_DIR);
        }
    }
}
