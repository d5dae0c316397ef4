using System;
using TMPro;
using UnityEngine;

namespace DRAVATRO
{
    /// <summary>
    /// The parental gate: three random digits shown as words, which the player taps in order. The
    /// right three close it and raise callback_Success; a wrong one starts over with new digits.
    /// </summary>
    public class AgeGatePopup : BaseWindow
    {
        [SerializeField]
        private TextMeshProUGUI m_DigitsLabel;

        private int[] m_Digits = new int[3];
        private int m_DigitsEntered;

        public Action callback_Success;

        protected override void WindowOpened()
        {
            base.WindowOpened();
            NewDigits();
        }

        public void OnClick_Digit(int i_Digit)
        {
            if (i_Digit != m_Digits[m_DigitsEntered])
            {
                NewDigits();
                return;
            }
            m_DigitsEntered++;
            if (m_DigitsEntered == m_Digits.Length)
            {
                Close(true);
                if (callback_Success != null)
                {
                    callback_Success();
                }
            }
        }

        private void NewDigits()
        {
            m_DigitsEntered = 0;
            string[] words = new string[m_Digits.Length];
            for (int i = 0; i < m_Digits.Length; i++)
            {
                m_Digits[i] = UnityEngine.Random.Range(0, 10);
                words[i] = LocalizationManager.Instance.GetString(LocID.id_External_Number0 + m_Digits[i]);
            }
            m_DigitsLabel.text = string.Join(" ", words);
        }
    }
}
