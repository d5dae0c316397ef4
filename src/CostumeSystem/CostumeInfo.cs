/*
 * Holds one character's slots: CostumeType values as int keys mapped to costume names, with an
 * empty string meaning an empty slot. The constructor adds a key for each enum value,
 * UpdateCostumeInfo adds only keys that are absent after data was read, and ReadBinary and
 * WriteBinary pass the dictionary through the binary serializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRAVATRO.Serialization;

namespace CostumeSystem
{
    public class CostumeInfo : IDravatroSerializable
    {
        public Dictionary<int, string> m_Costumes = new Dictionary<int, string>();

        public CostumeInfo()
        {
            string[] names = Enum.GetNames(typeof(CostumeType));

            for (int i = 0; i < names.Length; i++)
            {
                CostumeType type = (CostumeType)Enum.Parse(typeof(CostumeType), names[i]);
                m_Costumes.Add((int)type, string.Empty);
            }
        }

        public void UpdateCostumeInfo()
        {
            string[] names = Enum.GetNames(typeof(CostumeType));

            for (int i = 0; i < names.Length; i++)
            {
                CostumeType type = (CostumeType)Enum.Parse(typeof(CostumeType), names[i]);

                // Existing slots keep their names; only enum values without a key are added,
                // empty.
                if (!m_Costumes.ContainsKey((int)type))
                {
                    m_Costumes.Add((int)type, string.Empty);
                }
            }
        }

        public IDravatroSerializable ReadBinary(BinaryReader aInput)
        {
            // The dictionary is passed by ref, so reading may replace it.
            DravatroSerializer<Dictionary<int,string>,int,string>.Read(aInput, ref m_Costumes);
            return this;
        }

        public void WriteBinary(BinaryWriter aOutput)
        {
            DravatroSerializer<Dictionary<int,string>,int,string>.Write(aOutput, m_Costumes);
        }
    }
}
