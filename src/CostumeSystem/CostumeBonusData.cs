/*
 * Pairs a bonus type name with the sprite shown for it.
 */
using UnityEngine;

namespace CostumeSystem
{
    public class CostumeBonusData : MonoBehaviour
    {
        [Enum(typeof(CostumeBonusType))]
        public string m_BonusType;
        public Sprite m_Sprite;
    }
}
