/*
 * Keeps at most one worn visual per costume type: Equip removes the old one of that type, copies
 * the costume's visual under the bone its CharacterInfo names for this character, and applies the
 * stored position, rotation and scale. Each character registers itself with CostumeManager in
 * Start.
 */
using System.Collections.Generic;
using DRAVATRO;
using UnityEngine;

namespace CostumeSystem
{
    /// <summary>
    /// A character that wears costumes: a copy of each worn costume's visual sits on the bone that
    /// the costume's CharacterInfo for this character names.
    /// </summary>
    public class CostumeCharacter : MonoBehaviour
    {
        [SerializeField]
        private string m_CharacterName = string.Empty;

        private Dictionary<CostumeType, GameObject> m_WornVisuals = new Dictionary<CostumeType, GameObject>();

        public string CharacterName
        {
            get { return m_CharacterName; }
        }

        private void Start()
        {
            CostumeManager.Instance.AddCharacter(this);
        }

        public CostumeData Equip(CostumeType i_Type, Costume i_Costume)
        {
            Unequip(i_Type);
            CostumeData data = i_Costume.Data;
            // A costume with no entry for this character's name throws KeyNotFoundException here,
            // after the previous visual of that type has already been removed.
            CostumeData.CharacterInfo info = data.m_CharactersInfos[m_CharacterName];
            GameObject visual = Instantiate(data.m_Visual, transform.FindNode(info.m_BoneName));
            visual.transform.localPosition = info.m_Position;
            visual.transform.localEulerAngles = info.m_Rotation;
            visual.transform.localScale = info.m_Scale;
            m_WornVisuals[i_Type] = visual;
            return data;
        }

        public void Unequip(CostumeType i_Type)
        {
            GameObject visual;
            if (m_WornVisuals.TryGetValue(i_Type, out visual))
            {
                Destroy(visual);
                // Removing the key makes a later Unequip of that type do nothing.
                m_WornVisuals.Remove(i_Type);
            }
        }
    }
}
