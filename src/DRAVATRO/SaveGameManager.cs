using System.Collections.Generic;
using System.IO;
using DRAVATRO.SaveGame;

namespace DRAVATRO
{
    /// <summary>
    /// Saves each registered part of the game in its own file under the persistent directory.
    /// </summary>
    public class SaveGameManager : Singleton<SaveGameManager>
    {
        private Dictionary<string, RegisteredGameData> m_RegisteredData = new Dictionary<string, RegisteredGameData>();

        /// <summary>
        /// Loads the part's saved data when a save exists, else resets it.
        /// </summary>
        public void Register(string i_Name, RegisteredGameData.Load i_Load, RegisteredGameData.Save i_Save, RegisteredGameData.Reset i_Reset)
        {
            m_RegisteredData[i_Name] = new RegisteredGameData(i_Name, i_Load, i_Save, i_Reset);
            string path = GetSavePath(i_Name);
            if (File.Exists(path))
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                {
                    i_Load(reader);
                }
            }
            else
            {
                i_Reset();
            }
        }

        public void SaveAllData()
        {
            foreach (RegisteredGameData data in m_RegisteredData.Values)
            {
                using (BinaryWriter writer = new BinaryWriter(File.Create(GetSavePath(data.m_Name))))
                {
                    data.m_Save(writer);
                }
            }
        }

        private static string GetSavePath(string i_Name)
        {
            return Path.Combine(ApplicationManager.GetApplicationPersistentDirectory(), i_Name + ".sav");
        }
    }
}
