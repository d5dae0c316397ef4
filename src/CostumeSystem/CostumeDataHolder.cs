/*
 * Lists the costume assets from which CostumeManager builds its catalogue.
 */
using System.Collections.Generic;
using DRAVATRO;
using UnityEngine;

namespace CostumeSystem
{
    public class CostumeDataHolder : MonoBehaviour
    {
        public List<ResourcesAsset> m_CostumeDataInfos = new List<ResourcesAsset>();
    }
}
