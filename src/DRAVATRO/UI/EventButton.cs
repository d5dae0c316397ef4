using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace DRAVATRO.UI
{
    /// <summary>
    /// A button whose click runs its event, unless it is disabled or input is off.
    /// </summary>
    public class EventButton : MonoBehaviour
    {
        public bool disabled = false;

        public UnityEvent m_OnClick = new UnityEvent();

        public void OnPointerClick(PointerEventData i_Data)
        {
            if (!disabled && WindowManager.Instance.InputActive)
            {
                m_OnClick.Invoke();
            }
        }
    }
}
