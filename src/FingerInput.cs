using System;
using DRAVATRO;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns the pointer on its object into finger events: down, up, and a swipe when a drag goes
/// farther sideways than the threshold. Nothing is raised while input is off.
/// </summary>
public class FingerInput : MonoBehaviour
{
    public enum SwipeType
    {
        Left,
        Right
    }

    [SerializeField]
    private float m_SwipeThreshold = 50f;

    private Vector2 m_DownPosition;

    public event Action<PointerEventData> Down_Evt;
    public event Action<PointerEventData> Up_Evt;
    public event Action<PointerEventData, SwipeType> Swipe_Evt;

    public void OnPointerDown(PointerEventData i_Data)
    {
        if (WindowManager.Instance.InputActive)
        {
            m_DownPosition = i_Data.position;
            if (Down_Evt != null)
            {
                Down_Evt(i_Data);
            }
        }
    }

    public void OnDrag(PointerEventData i_Data)
    {
        float distance = i_Data.position.x - m_DownPosition.x;
        if (WindowManager.Instance.InputActive && Math.Abs(distance) > m_SwipeThreshold && Swipe_Evt != null)
        {
            Swipe_Evt(i_Data, distance < 0 ? SwipeType.Left : SwipeType.Right);
        }
    }

    public void OnPointerUp(PointerEventData i_Data)
    {
        if (WindowManager.Instance.InputActive && Up_Evt != null)
        {
            Up_Evt(i_Data);
        }
    }
}
