using System.IO;

namespace DRAVATRO.SaveGame
{
    /// <summary>
    /// A part of the game that SaveGameManager saves and loads under its name.
    /// </summary>
    public class RegisteredGameData
    {
        public delegate void Load(BinaryReader i_Input);
        public delegate void Save(BinaryWriter i_Output);
        public delegate void Reset();

        public readonly string m_Name;
        public readonly Load m_Load;
        public readonly Save m_Save;
        public readonly Reset m_Reset;

        public RegisteredGameData(string i_Name, Load i_Load, Save i_Save, Reset i_Reset)
        {
            m_Name = i_Name;
            m_Load = i_Load;
            m_Save = i_Save;
            m_Reset = i_Reset;
        }
    }
}
