using System;
using System.IO;
using UnityEngine;

namespace Assets.AssetsGearGauntlet.Scripts.Gameplay
{
    /// <summary>
    /// Stores GameData in a file under Application.persistentDataPath. CreateStorage must run
    /// before SaveData, because it sets filePath.
    /// </summary>
    public class PCSaveLoadManager 
        : ISaveLoadManager
    {
        private GameData mGameData;
        private string filePath;
        private Boolean mIsSaveEnabled;
        private Boolean mIsSyncing;

        #region Properties
        public GameData GameData
        {
            get { return mGameData; }
        }
        public bool IsSaveEnabled
        {
            get { return mIsSaveEnabled; }
            set
            {
                if (mIsSaveEnabled != value)
                {
                    mIsSaveEnabled = value;
                }
            }
        }
        public bool IsSyncing
        {
            get { return mIsSyncing; }
            set
            {
                if (mIsSyncing != value)
                {
                    mIsSyncing = value;
                }
            }
        }
        #endregion

        public void CreateStorage()
        {
            string persistentDataPath = Application.persistentDataPath;
            // Strips any NUL characters from the platform path before combining it.
            persistentDataPath = persistentDataPath.Replace("\0", string.Empty);

            string destination = Path.Combine(persistentDataPath, "SaveData");
            // Separators are rewritten as the platform's own before the directory and file are used.
            destination = destination.Replace('/', Path.DirectorySeparatorChar);

            try
            {

                //  IF THE SUBFOLDER DOESNT EXIST YET
                //
                if (!Directory.Exists(destination))
                {
                    // CREATE IT  
                    Directory.CreateDirectory(destination);

                    // CREATE A FILE ON THE SPECIFIC DIRECTORY
                    filePath = Path.Combine(destination, "LevelData.dat");

                    // CREATE THE GAMEDATA INSTANCE
                    mGameData = new GameData();
                    // InitGameData runs before InitDefaultData, so the defaults are written onto a
                    // prepared instance before the first serialise.
                    GameData.InitGameData();
                    // CREATE ALL NODES WITH KEY 1 
                    // AT INDEX 0 (destination nodes)
                    // SO WE NEED TO SET KEY 1 AS OUR
                    // INITIAL FEATURE UNLOCKED STATE
                    GameData.InitDefaultData();

                    // CREATE THE GAMEDATA ON THE .DAT
                    GameData.Serialize(GameData, filePath);
                }
                else
                {
                    filePath = Path.Combine(destination, "LevelData.dat");

                    mGameData = GameData.DeserializeExternal(filePath);
                }
                IsSaveEnabled = true;
            }
            catch (Exception)
            {
                // The in-memory data is reset to defaults. The file on disk is left as it was.
                CorruptData();
                IsSyncing = false;
            }

            // Saving stays off after CorruptData, so the unreadable file is not overwritten.
            IsSyncing = false;
            DoorAnimRefresh.Instance.SetSpinner(false);
        }

        public void SaveData()
        {
            // Skipped while a write is already marked as in progress, and skipped while saving is
            // disabled.
            if (mIsSaveEnabled && !mIsSyncing)
            {
                IsSyncing = true;
                GameData.Serialize(GameData, filePath);
                IsSyncing = false;
            }
        }

        public void PowerDown() { }

        /// <summary>
        /// Replaces the in-memory data with a fresh default instance and turns saving off. Nothing
        /// is written to disk here.
        /// </summary>
        public void CorruptData()
        {
            // REINITIALIZE INSTANCE
            // METHODS REINSTANTIATES
            mGameData = new GameData();
            mGameData.InitGameData();
            GameData.InitDefaultData();

            IsSaveEnabled = false;
        }
    }
}
