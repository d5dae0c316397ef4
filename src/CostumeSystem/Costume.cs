/*
 * Holds a costume's data asset reference and its owned flag, and serializes only that flag as one
 * boolean; Bought and IsUnlocked both read it, and Unlock sets it with no way to clear it. Data
 * stays null until LoadData loads LinkedAsset, which the parameterless constructor leaves unset.
 */
using System.IO;
using DRAVATRO.Serialization;

namespace CostumeSystem
{
    /// <summary>
    /// A costume of the game: its data asset and whether the player owns it, which is what is saved.
    /// </summary>
    public class Costume : IDravatroSerializable
    {
        private bool m_Unlocked = false;

        public Costume()
        {
        }

        public Costume(ResourcesAsset i_LinkedAsset)
        {
            LinkedAsset = i_LinkedAsset;
        }

        public ResourcesAsset LinkedAsset { get; set; }

        public CostumeData Data { get; private set; }

        public bool Bought
        {
            get { return m_Unlocked; }
        }

        public void LoadData()
        {
            Data = LinkedAsset.Load<CostumeData>();
        }

        public void Unlock()
        {
            m_Unlocked = true;
        }

        public bool IsUnlocked()
        {
            return m_Unlocked;
        }

        public IDravatroSerializable ReadBinary(BinaryReader aInput)
        {
            // Reads the single boolean that WriteBinary writes and returns this same object.
            m_Unlocked = aInput.ReadBoolean();
            return this;
        }

        public void WriteBinary(BinaryWriter aOutput)
        {
            aOutput.Write(m_Unlocked);
        }
    }
}
