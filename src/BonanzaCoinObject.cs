/*
 * Shows its object at start only while the bonanza event runs.
 */
using UnityEngine;

public class BonanzaCoinObject : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(CostumeBonanzaManager.IsDuringBonanzaEvent());
    }
}
