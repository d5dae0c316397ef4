/*
 * Keeps the costume catalogue, each character's slot table and the live character objects in step.
 * Awake instantiates the data prefab so Start can build the catalogue from its asset list and then
 * register load, save and reset delegates with the save manager. LoadGame and ResetData replace
 * the dictionaries and raise OnSaveLoaded, which runs LoadData on the listed costumes;
 * AddCharacter later applies a character's saved slots to it. Equip and the Unequip overloads
 * write the slot table and then call the character, while GetBonusValue and CanBuyCostume read
 * bonuses and prices from the costume data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRAVATRO;
using DRAVATRO.Serialization;
using UnityEngine;
using UnityEngine.Serialization;

namespace CostumeSystem
{
    public class CostumeManager : Singleton<CostumeManager>
    {
        #region Internal Class/Enum
        /// <summary>
        /// Bonus operation BEFORE/AFTER any affecting piece of code
        /// </summary>
        public enum BonusOperation
        {
            /// <summary>
            /// Bonus will be added
            /// </summary>
            Additive,
            /// <summary>
            /// Bonus will be potentally doubled
            /// </summary>
            Multiplicative,
        }
        #endregion

        /// <summary>
        /// Catalogue keyed by each asset's GetObjectName; LoadGame and ResetData replace the whole
        /// dictionary, so a held reference goes stale.
        /// </summary>
        private Dictionary<string, Costume> m_Costumes = new Dictionary<string, Costume>();
        /// <summary>
        /// Slot tables keyed by character name; they remain for characters not registered now and
        /// still count in GetBonusValue and the usage queries.
        /// </summary>
        private Dictionary<string, CostumeInfo> m_Equipments = new Dictionary<string, CostumeInfo>();
        /// <summary>
        /// The private Unequip indexes this by name, so a character with a filled slot must be
        /// registered before that slot is cleared through it.
        /// </summary>
        private Dictionary<string, CostumeCharacter> m_RegisteredCharacters = new Dictionary<string, CostumeCharacter>();

        /// <summary>
        /// Instance of m_DataPrefab made in Awake and made again by ResetData; its asset list
        /// drives InitDictionary, LoadData and LoadGame.
        /// </summary>
        private CostumeDataHolder m_Data;

        [SerializeField]
        private CostumeDataHolder m_DataPrefab;

        /// <summary>
        /// Searched in order by GetBonusData; the first entry whose type name matches wins.
        /// </summary>
        [SerializeField]
        private CostumeBonusData[] m_BonusData;

        /// <summary>
        /// Raised at the end of LoadGame and ResetData; Start adds OnSave_Loaded, so costume data
        /// loads after either.
        /// </summary>
        public System.Action OnSaveLoaded;

        #region MonoBehaviour
        public override void Awake()
        {
            base.Awake();
            // Made in Awake so the asset list exists when Start calls InitDictionary.
            m_Data = Instantiate(m_DataPrefab, transform);
        }
        private void Start()
        {
            // The catalogue is built before registering with the save manager, so it is filled
            // even when no save is read; the delegates are registered under the type's full name.
            InitDictionary();

            AssetbundleManager.Instance.RegisterOnBundleLoaded(OnBundleLoaded);
            OnSaveLoaded += OnSave_Loaded;

            SaveGameManager.Instance.Register(GetType().ToString(),
                                            new DRAVATRO.SaveGame.RegisteredGameData.Load(LoadGame),
                                            new DRAVATRO.SaveGame.RegisteredGameData.Save(SaveGame),
                                            new DRAVATRO.SaveGame.RegisteredGameData.Reset(ResetData));
        }

        public override void OnDestroy()
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Walks the asset list, not the dictionary, so costumes kept only from a save are skipped;
        /// each listed name is present because InitDictionary and LoadGame both add it.
        /// </summary>
        public void LoadData()
        {
            for (int i = 0; i < m_Data.m_CostumeDataInfos.Count; i++)
            {
                m_Costumes[m_Data.m_CostumeDataInfos[i].GetObjectName()].LoadData();
            }
        }

        public Costume GetCostume(string i_CostumeName)
        {
            if (m_Costumes.ContainsKey(i_CostumeName))
            {
                return m_Costumes[i_CostumeName];
            }
            return null;
        }

        /// <summary>
        /// Get the bonus type data. Bonus data include information about the "logo" associate with that bonus type
        /// </summary>
        /// <param name="i_Type">Type of bonus to get</param>
        /// <returns>BonusData</returns>
        public CostumeBonusData GetBonusData(CostumeBonusType i_Type)
        {
            for (int i = 0; i < m_BonusData.Length; i++)
            {
                // Compares with the enum name, so an entry's m_BonusType must spell the
                // CostumeBonusType name exactly; no match gives null.
                if (m_BonusData[i].m_BonusType == i_Type.ToString())
                {
                    return m_BonusData[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Null for a name that AddCharacter has not registered.
        /// </summary>
        public CostumeCharacter GetCharacterByName(string i_Name)
        {
            if (m_RegisteredCharacters.ContainsKey(i_Name))
            {
                return m_RegisteredCharacters[i_Name];
            }
            return null;
        }

        /// <summary>
        /// Follows the asset-list order and tests Bought, so costumes absent from the list never
        /// appear.
        /// </summary>
        public List<CostumeData> GetUnlockedCostumes()
        {
            List<CostumeData> unlockedCostumes = new List<CostumeData>();

            for (int i = 0; i < m_Data.m_CostumeDataInfos.Count; i++)
            {
                if (m_Costumes[m_Data.m_CostumeDataInfos[i].GetObjectName()].Bought)
                {
                    unlockedCostumes.Add(m_Costumes[m_Data.m_CostumeDataInfos[i].GetObjectName()].Data);
                }
            }



            return unlockedCostumes;
        }
        /// <summary>
        /// A new list in dictionary order, including costumes that came only from a save.
        /// </summary>
        public List<Costume> GetAllCostumes()
        {
            List<Costume> costumes = new List<Costume>();
            foreach (var c in m_Costumes.Values)
            {
                costumes.Add(c);
            }
            return costumes;
        }
        #endregion
        #region Equip Behaviour
        /// <summary>
        /// Registers the character, replacing any earlier one with the same name, creates an empty
        /// slot table the first time the name is seen, and applies each saved slot whose costume
        /// name is in the catalogue.
        /// </summary>
        public void AddCharacter(CostumeCharacter i_Character)
        {
            m_RegisteredCharacters[i_Character.CharacterName] = i_Character;

            //Register character in equipment if it does not exist
            if (!m_Equipments.ContainsKey(i_Character.CharacterName))
            {
                m_Equipments.Add(i_Character.CharacterName, new CostumeInfo());
            }

            // The slots are copied first so the loop can write into the slot dictionary without
            // enumerating it; slots holding names outside the catalogue are skipped.
            List<KeyValuePair<int, string>> tempList = new List<KeyValuePair<int, string>>();

            foreach (var item in m_Equipments[i_Character.CharacterName].m_Costumes)
            {
                tempList.Add(item);
            }

            for (int i = 0; i < tempList.Count; i++)
            {
                if (m_Costumes.ContainsKey(tempList[i].Value))
                {
                    m_Equipments[i_Character.CharacterName].m_Costumes[tempList[i].Key] = tempList[i].Value;
                    // The int key is cast back to its CostumeType slot.
                    m_RegisteredCharacters[i_Character.CharacterName].Equip((CostumeType)tempList[i].Key, m_Costumes[tempList[i].Value]);
                }
            }

            // Runs after the saved slots are applied, since it moves a costume already placed in
            // Body.
            ReplaceRubberDuckBuoy();
        }

        public void RemoveCharacter(CostumeCharacter i_Character)
        {

        }

        /// <summary>
        /// Equip costume to character. Saves the equip into character equipment save file.
        /// </summary>
        /// <param name="i_CharacterName"></param>
        /// <param name="i_Type">An index representing a CostumeType</param>
        /// <param name="i_Costume"></param>
        /// <returns></returns>
        public CostumeData Equip(string i_CharacterName, CostumeType i_Type, Costume i_Costume)
        {

            //if no costume, we unequip
            if (i_Costume != null)
            {
                // Throws KeyNotFoundException when the character has no slot table; AddCharacter
                // creates one. Example: Hat holds A and A is equipped to Hat again, so A is
                // unequipped and null returned; equipping B instead clears any All set, then A,
                // then stores B.
                string costumeInSlot = m_Equipments[i_CharacterName].m_Costumes[(int)i_Type];

                //If the costume is not the same in that slot
                if (costumeInSlot != i_Costume.Data.m_CostumeName)
                {
                    //The new costume takes precedence, so we unequip everything first for safety
                    Unequip(i_CharacterName, CostumeType.All);

                    //If it is not empty, then we unequip the costume stuck to that slot
                    if (costumeInSlot != String.Empty)
                    {
                        Unequip(i_CharacterName, i_Type);
                    }

                    //If the slot is a "All" the full set(All slots) is unequipped before equipping the new set
                    if (i_Type == CostumeType.All)
                    {
                        // UnequipAll clears each costume this character wears through
                        // Unequip(Costume), which also removes those costumes from other
                        // characters wearing them in the slot they take there.
                        UnequipAll(i_CharacterName);
                    }

                    //Equip this new change to confirm the change specifically
                    m_Equipments[i_CharacterName].m_Costumes[(int)i_Type] = i_Costume.Data.m_CostumeName;

                    //Associating the costume to the CostumeCharacter
                    return m_RegisteredCharacters[i_CharacterName].Equip(i_Type, i_Costume);
                }

                //Unequip
                Unequip(i_CharacterName, i_Type);
            }
            else
            {
                // A null costume just empties the slot and returns null.
                Unequip(i_CharacterName, i_Type);
            }
            return null;
        }

        /// <summary>
        /// Unequip costume to character. Removes that costume from character equipment save file.
        /// </summary>
        /// <param name="i_CharacterName"></param>
        /// <param name="i_Type">An index representing a CostumeType</param>
        private void Unequip(string i_CharacterName, CostumeType i_Type)
        {
            // An empty slot is a no-op, so the character is told to unequip only when something
            // was worn.
            if (m_Equipments[i_CharacterName].m_Costumes.ContainsKey((int)i_Type) && m_Equipments[i_CharacterName].m_Costumes[(int)i_Type] != string.Empty)
            {
                m_Equipments[i_CharacterName].m_Costumes[(int)i_Type] = String.Empty;
                m_RegisteredCharacters[i_CharacterName].Unequip(i_Type);
            }
        }

        /// <summary>
        /// Forcely unequip a costume, whatever character it is equipped to.
        /// </summary>
        /// <param name="i_Costume">Costume to unequip</param>
        public void Unequip(Costume i_Costume)
        {
            // Each character is checked in the slot the costume takes on that character, which
            // GetType may vary; only slot values change, so enumerating m_Equipments while
            // clearing is allowed.
            CostumeType type;

            foreach (var item in m_Equipments)
            {
                type = i_Costume.Data.GetType(item.Key);

                if (item.Value.m_Costumes[(int)type] == i_Costume.Data.m_CostumeName)
                {
                    Unequip(item.Key, type);
                }
            }
        }
        /// <summary>
        /// Check if a costume is currently used by any character
        /// </summary>
        /// <param name="i_CostumeName">Name of costume to verify</param>
        /// <returns>true if used false otherwise</returns>
        public bool IsCostumeUsed(string i_CostumeName)
        {
            // Any slot of any character counts, including characters not registered now.
            foreach (var item in m_Equipments)
            {
                foreach (var item2 in item.Value.m_Costumes)
                {
                    if (item2.Value == i_CostumeName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool HasNewCostumes()
        {
            return false;
        }

        /// <summary>
        /// Get all costumes used by characters
        /// </summary>
        /// <returns>List of strings representing the costume names</returns>
        public List<string> GetAllCostumesUsedNames()
        {
            // A name appears once per slot holding it, so a costume worn by two characters is
            // listed twice.
            List<string> costumes = new List<string>();

            foreach (var item in m_Equipments)
            {
                foreach (var item2 in item.Value.m_Costumes)
                {
                    if (!String.IsNullOrEmpty(item2.Value))
                    {
                        costumes.Add(item2.Value);
                    }
                }
            }

            return costumes;
        }

        /// <summary>
        /// Get all the costumme until bonus
        /// </summary>
        /// <param name="i_Type">Type of bonus</param>
        /// <param name="i_Operation">operation to perform on bonus</param>
        /// <returns>bonus amount</returns>
        public float GetBonusValue(CostumeBonusType i_Type, BonusOperation i_Operation)
        {
            // Additive starts at 0 and counts each costume at its full value. Multiplicative
            // starts at 1 and counts each at half its value, so two costumes worth 2 each give 1 +
            // 1 + 1 = 3. In demo mode each keeps its starting value.
            float retValue = i_Operation == BonusOperation.Multiplicative ? 1f : 0f;
            float multiplyValue = 1f;

            // Don't change value when this is a demo
            if (!ApplicationManager.Instance.m_Demo)
            {
                if (i_Operation == BonusOperation.Multiplicative)
                {
                    multiplyValue = 0.5f;
                }


                // Every slot table counts, including characters not registered now, and a costume
                // held in two slots adds twice.
                foreach (var item in m_Equipments)//Equipment for each registered character
                {
                    Dictionary<int, string> equippedCostume = item.Value.m_Costumes;

                    // for each CostumeType enum
                    foreach (KeyValuePair<int, string> kvp in equippedCostume)
                    {
                        if (kvp.Value != String.Empty)
                        {
                            // A slot name absent from the catalogue throws KeyNotFoundException
                            // here.
                            CostumeData data = m_Costumes[kvp.Value].Data;
                            if (data.m_BonusType == i_Type.ToString())
                            {
                                retValue += data.m_BonusValue * multiplyValue;
                            }
                        }
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// An unknown character gives an empty list; a slot name outside the catalogue adds a null
        /// entry, since GetCostume returns null.
        /// </summary>
        public List<Costume> GetCharacterCostumes(string i_CharacterName)
        {
            List<Costume> costumes = new List<Costume>();

            if (m_Equipments.ContainsKey(i_CharacterName))
            {
                foreach (var item in m_Equipments[i_CharacterName].m_Costumes)
                {
                    if (item.Value != String.Empty)
                    {
                        costumes.Add(GetCostume(item.Value));
                    }
                }
            }

            return costumes;
        }

        public CostumeData GetCostumeDataByName(string i_Name)
        {
            return m_Costumes.ContainsKey(i_Name) ? m_Costumes[i_Name].Data : null;
        }

        /// <summary>
        /// A balance equal to the price is enough: price 100 with exactly 100 in the matching
        /// currency returns true. A currency outside the two cases returns false.
        /// </summary>
        public bool CanBuyCostume(Costume i_CostumeToBuy)
        {
            switch (i_CostumeToBuy.Data.m_CostumeCurrency)
            {
                case CostumeData.CostumeCurrency.ScoobySnacks:
                    return ProgressionManager.Instance.ScoobySnacks >= i_CostumeToBuy.Data.m_BasePrice;
                case CostumeData.CostumeCurrency.BonanzaCoins:
                    return ProgressionManager.Instance.BonanzaCoins >= i_CostumeToBuy.Data.m_BasePrice;
            }

            return false;
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated name, so asset names must be unique and m_Costumes
        /// must not already hold them; ResetData replaces it before calling this.
        /// </summary>
        private void InitDictionary()
        {
            for (int i = 0; i < m_Data.m_CostumeDataInfos.Count; i++)
            {
                m_Costumes.Add(m_Data.m_CostumeDataInfos[i].GetObjectName(), new Costume(m_Data.m_CostumeDataInfos[i]));
            }
        }
        #endregion
        #region Cheats Functions
        /// <summary>
        /// Unlocks each listed costume that is still locked.
        /// </summary>
        private void UnlockAllCostumes()
        {
            for (int i = 0; i < m_Data.m_CostumeDataInfos.Count; i++)
            {
                if (!m_Costumes[m_Data.m_CostumeDataInfos[i].GetObjectName()].IsUnlocked())
                {
                    m_Costumes[m_Data.m_CostumeDataInfos[i].GetObjectName()].Unlock();
                }
            }
        }

        /// <summary>
        /// Picks among locked costumes whose linked mystery comes strictly before the given order;
        /// Random.Range excludes its int maximum, so three candidates give index 0, 1 or 2. Null
        /// when none qualify.
        /// </summary>
        private Costume GetRandomLockedCostumeBeforeMystery(int i_MysteryIndex)
        {
            List<Costume> costumes = new List<Costume>();

            for (int i = 0; i < m_Data.m_CostumeDataInfos.Count; i++)
            {
                string costumeName = m_Data.m_CostumeDataInfos[i].GetObjectName();
                int mysteryOrderLocked = MysteryManager.Instance.GetMysteryOrder(m_Costumes[m_Data.m_CostumeDataInfos[i].GetObjectName()].Data.m_MysteryLinking);
                if (!m_Costumes[costumeName].IsUnlocked() && mysteryOrderLocked < i_MysteryIndex)
                {
                    costumes.Add(m_Costumes[costumeName]);
                }
            }

            if (costumes.Count > 0)
            {
                int selectedRandomCostume = UnityEngine.Random.Range(0, costumes.Count);
                return costumes[selectedRandomCostume];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Like the previous method, but only costumes linked to exactly the given mystery order
        /// qualify.
        /// </summary>
        private Costume GetRandomLockedCostumeInMystery(int i_MysteryIndex)
        {
            List<Costume> costumes = new List<Costume>();

            for (int i = 0; i < m_Data.m_CostumeDataInfos.Count; i++)
            {
                string costumeName = m_Data.m_CostumeDataInfos[i].GetObjectName();
                int mysteryOrderLocked = MysteryManager.Instance.GetMysteryOrder(m_Costumes[m_Data.m_CostumeDataInfos[i].GetObjectName()].Data.m_MysteryLinking);
                if (!m_Costumes[costumeName].IsUnlocked() && mysteryOrderLocked == i_MysteryIndex)
                {
                    costumes.Add(m_Costumes[costumeName]);
                }
            }

            if (costumes.Count > 0)
            {
                int selectedRandomCostume = UnityEngine.Random.Range(0, costumes.Count);
                return costumes[selectedRandomCostume];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Unlocks at most one costume per call: the first locked one in dictionary order.
        /// </summary>
        private void UnlockNextCostume()
        {
            foreach (var item in m_Costumes)
            {
                if (!item.Value.IsUnlocked())
                {
                    item.Value.Unlock();
                    return;
                }
            }
        }
        #endregion

        #region Private
        private void UnequipAll(string i_Character)
        {
            // The list is built before the loop, so Unequip can empty this character's slots while
            // it runs.
            List<Costume> costumes = GetCharacterCostumes(i_Character);
            foreach (var item in costumes)
            {
                Unequip(item);
            }
        }
        #endregion
        #region Callback
        private void OnBundleLoaded(AssetBundle i_Bundle)
        {
            if (i_Bundle.name == "generic")
            {
            }
        }
        /// <summary>
        /// Handler for OnSaveLoaded, so LoadData runs after both LoadGame and ResetData.
        /// </summary>
        private void OnSave_Loaded()
        {
            LoadData();
        }
        #endregion
        #region Save/Load
        public void ResetData()
        {
            // Every slot is emptied first, so no costume stays worn once the costumes are rebuilt.
            foreach (var item in m_Equipments)
            {
                // Keys are copied because the loop writes into the same slot dictionary.
                foreach (int slot in new List<int>(item.Value.m_Costumes.Keys))
                {
                    // Only registered characters are told, since the private Unequip indexes
                    // m_RegisteredCharacters; unregistered tables are emptied directly below.
                    if (m_RegisteredCharacters.ContainsKey(item.Key))
                    {
                        Unequip(item.Key, (CostumeType)slot);
                    }
                    item.Value.m_Costumes[slot] = String.Empty;
                }
            }

            // A fresh dictionary lets InitDictionary add every name again without duplicate-key
            // errors, and a fresh prefab instance replaces the old data holder.
            m_Costumes = new Dictionary<string, Costume>();
            Destroy(m_Data.gameObject);
            m_Data = Instantiate(m_DataPrefab, transform);

            InitDictionary();

            if (OnSaveLoaded != null)
            {
                OnSaveLoaded();
            }
        }

        public void SaveGame(BinaryWriter ao_OutputStream)
        {
            // Costumes are written before slot tables; LoadGame reads them back in the same order.
            DravatroSerializerClass<Dictionary<string, Costume>, string, Costume>.Write(ao_OutputStream, m_Costumes);
            DravatroSerializerClass<Dictionary<string, CostumeInfo>, string, CostumeInfo>.Write(ao_OutputStream, m_Equipments);
        }
        public void LoadGame(BinaryReader ao_InputStream)
        {
            DravatroSerializerClass<Dictionary<string, Costume>, string, Costume>.Read(ao_InputStream, out m_Costumes);
            // Both dictionaries are replaced by what the stream holds.
            DravatroSerializerClass<Dictionary<string, CostumeInfo>, string, CostumeInfo>.Read(ao_InputStream, out m_Equipments);

            foreach (var item in m_Equipments.Values)
            {
                // Adds slots for CostumeType values absent from the saved tables, so indexing any
                // slot afterwards doesn't throw.
                item.UpdateCostumeInfo();
            }

            // Listed assets absent from the save get a new Costume, and saved ones are re-linked
            // to the current asset; saved costumes no longer listed stay in the catalogue.
            for (int i = 0; i < m_Data.m_CostumeDataInfos.Count; i++)
            {
                if (!m_Costumes.ContainsKey(m_Data.m_CostumeDataInfos[i].GetObjectName()))
                {
                    m_Costumes.Add(m_Data.m_CostumeDataInfos[i].GetObjectName(), new Costume(m_Data.m_CostumeDataInfos[i]));
                }
                else
                {
                    m_Costumes[m_Data.m_CostumeDataInfos[i].GetObjectName()].LinkedAsset = m_Data.m_CostumeDataInfos[i];
                }
            }

            // LoadGame itself doesn't call the characters; their slots are applied when
            // AddCharacter runs.
            if (OnSaveLoaded != null)
            {
                OnSaveLoaded();
            }
        }

        #endregion
        #region Hack
        //Hack to replace the buoy costume by a rubber duck
        private void ReplaceRubberDuckBuoy()
        {
            // Acts only when that character has a slot table and its Body slot holds a name
            // containing InflatableDuck; that costume is moved to Accessory.
            if (m_Equipments.ContainsKey("ScoobyDoo"))
            {
                var bodyCostume = m_Equipments["ScoobyDoo"].m_Costumes[(int)CostumeType.Body];

                if (!string.IsNullOrEmpty(bodyCostume) && bodyCostume.Contains("InflatableDuck"))
                {
                    Unequip("ScoobyDoo", CostumeType.Body);
                    // Equip still clears any All set first; if Accessory already holds this name
                    // it toggles off, and a name outside the catalogue passes null, which just
                    // empties Accessory.
                    Equip("ScoobyDoo", CostumeType.Accessory, GetCostume(bodyCostume));
                }
            }
        }
        #endregion
    }
}
