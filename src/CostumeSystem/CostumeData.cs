/*
 * Describes one purchasable costume: its visual prefab, price and currency, the slot type it
 * fills, the bonus it grants while worn, per-character placement and a linked mystery.
 * CostumeManager asks GetType with a character name for the slot, which subclasses override to
 * vary it per character, and reads the bonus and price fields when summing bonuses and checking
 * purchases.
 */
using System.IO;
using System;
using DRAVATRO;
using DRAVATRO.MiniJSON;
using UnityEngine;
using DRAVATRO.Serialization;

namespace CostumeSystem
{
    [Serializable]
    public class CostumeData : GameItem
    {
        #region Internal classes
        /// <summary>
        /// Placement for one character: the bone to attach to, transform offsets and a collider
        /// box, stored in m_CharactersInfos under the character name.
        /// </summary>
        [Serializable]
        public class CharacterInfo
        {
            public string m_CharacterName = null;

            public string m_BoneName = "Root";
            public Vector3 m_Position = Vector3.zero;
            public Vector3 m_Rotation = Vector3.zero;
            public Vector3 m_Scale = Vector3.one;
            public Vector3 m_SnackTimeOffset = Vector3.zero;
            public Vector3 m_ColliderPosition = Vector3.zero;
            public Vector2 m_ColliderSize = Vector2.one;
        }

        [Serializable] public class CharactersDictionary : SerializableDictionary<string, CharacterInfo> { }

        public enum CostumeCurrency
        {
            ScoobySnacks,
            BonanzaCoins
        }
        #endregion

        public GameObject m_Visual = null;
        public FingerInput m_Input;
        public int m_BasePrice;

        /// <summary>
        /// Selects which balance CanBuyCostume compares with m_BasePrice.
        /// </summary>
        public CostumeCurrency m_CostumeCurrency = CostumeCurrency.ScoobySnacks;

        /// <summary>
        /// Held as a CostumeType name; GetType parses it, so a name outside the enum throws there.
        /// </summary>
        [Enum(typeof(CostumeType))]
        public string m_Type = CostumeType.None.ToString();
        [Enum(typeof(CostumeBonusType))]
        public string m_BonusType = CostumeBonusType.None.ToString();
        /// <summary>
        /// GetBonusValue adds this once for each slot wearing the costume, at half weight for
        /// Multiplicative.
        /// </summary>
        public int m_BonusValue = 1;

        [HideInInspector]
        public CharactersDictionary m_CharactersInfos = new CharactersDictionary();

        public string m_CostumeName = string.Empty;

        public ItemIconInfo m_ItemIconInfo;

        /// <summary>
        /// Passed to MysteryManager.GetMysteryOrder when locked costumes are picked by mystery
        /// order.
        /// </summary>
        [File(@"Assets\Prefabs\Mysteries\Mysteries\", "asset", true, "¬")]
        public string m_MysteryLinking = string.Empty;

        /// <summary>
        /// Get the costume type that goes on different characters. Any override must return the character based /standard type
        /// </summary>
        /// <param name="i_CharacterName">Name of the character to get the costume type for</param>
        /// <returns>CostumeType</returns>
        public virtual CostumeType GetType(string i_CharacterName)
        {
            // Enum.Parse here is case-sensitive and throws ArgumentException for an unknown name.
            return (CostumeType)Enum.Parse(typeof(CostumeType), m_Type);
        }

        public override void AddInIcon(Transform i_Parent)
        {
            // m_Visual must be set, since its transform is read.
            AddInIcon_Internal(i_Parent, m_Visual.transform, m_ItemIconInfo);
        }
    }
}
