using System.Collections;
using DRAVATRO;
using TMPro;
using UnityEngine;

public class BonanzaCoinsPanel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_BonanzaCoinsCount;
    [SerializeField] private TextMeshProUGUI m_ScoobySnackCount;
    private Animator m_BonanzaPanelAnimator;

    private void Start()
    {
        //Initialize amount of BonanzaCoins
        m_BonanzaCoinsCount.text = ProgressionManager.Instance.BonanzaCoins.ToString();

        //If Bonanza Event is over, play transfer feedback and put BonanzaCoin in Scooby Coins
        if (!CostumeBonanzaManager.IsDuringBonanzaEvent())
        {
            // With no coins left after the event, the panel is hidden and no transfer runs.
            if (ProgressionManager.Instance.BonanzaCoins == 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                StartCoroutine(TransferBonanzaCoins());
            }
        }
    }

    private void Update()
    {
    }

    private IEnumerator TransferBonanzaCoins()
    {
        yield return new WaitForSeconds(1.5f);

        m_BonanzaPanelAnimator = GetComponent<Animator>();
        m_BonanzaPanelAnimator.SetTrigger("Transfer");
        // The coins are moved to the snacks before the delay, so the same coins can be neither
        // transferred twice nor lost when the panel goes away. The new count shows after 0.8 s to
        // match the animation.
        int transferredCurrency = ProgressionManager.Instance.BonanzaCoins;

        ProgressionManager.Instance.BonanzaCoins = 0;
        ProgressionManager.Instance.ScoobySnacks += transferredCurrency;
        yield return new WaitForSeconds(0.8f);
        m_ScoobySnackCount.text = ProgressionManager.Instance.ScoobySnacks.ToString();
    }
}
