using TMPro;
using UnityEngine;

namespace DRAVATRO
{
    /// <summary>
    /// A popup with a title and a text; its close button closes it and calls callbackEnd.
    /// </summary>
    public class MessagePopup : BaseWindow
    {
        public delegate void m_CallbackEnd();

        [SerializeField]
        private TextMeshProUGUI m_TitleLabel;
        [SerializeField]
        private TextMeshProUGUI m_TextLabel;

        public m_CallbackEnd callbackEnd;

        public void SetInfoPopup(string i_Title, string i_Text)
        {
            m_TitleLabel.text = i_Title;
            m_TextLabel.text = i_Text;
        }

        public void OnClick_Close()
        {
            Close(true);
            if (callbackEnd != null)
            {
                callbackEnd();
            }
        }
    }
}
