/*
 * Represents one door of the shuffle: it takes taps, plays its open and close animations, and
 * lists the characters standing at it. Init must run before ShowTapPointer, since it sets the
 * door's side and creates the tap pointer effect under m_FXTransform. Open and Close raise
 * OnOpened or OnClosed, either from the animation's callback or at once when the door is already
 * in that state. CupsShuffleCharacter.SetDoor fills m_Characters, which ShowCharacters reveals,
 * and pausing freezes the Animator.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CupsShuffleDoor : MonoBehaviour
{
    [SerializeField]
    private Animator m_Animator = null;
    [SerializeField]
    private FingerInput m_Input = null;

    [SerializeField]
    private Transform m_CharacterGoalTransform = null;
    [SerializeField]
    private Transform m_AppearGoal = null;

    [SerializeField]
    private ResourcesAsset m_TapPointerFX = null;
    [SerializeField]
    private Transform m_FXTransform = null;
    
    #region Properties
    public List<CupsShuffleCharacter> Characters => m_Characters;
    public Transform CharacterGoalTransform => m_CharacterGoalTransform;
    public Transform AppearGoal => m_AppearGoal;
    /// <summary>
    /// Side value that CupsShuffleCharacter casts to int for its goal offset, facing and mirroring.
    /// </summary>
    public SideType Side => m_Side;
    #endregion

    private List<CupsShuffleCharacter> m_Characters = new List<CupsShuffleCharacter>();

    /// <summary>
    /// Updated only by OnDoor_Opened and OnDoor_Closed, so it shows the finished state and not a
    /// requested one.
    /// </summary>
    private bool m_Opened = false;
    private SideType m_Side = SideType.Left;
    private GameObject m_TapPointer = null;

    #region Outer Events
    public System.Action<CupsShuffleDoor> OnClick = null;
    public System.Action<CupsShuffleDoor> OnOpened = null;
    public System.Action<CupsShuffleDoor> OnClosed = null;
    #endregion

    #region Unity Methods
    private void Awake()
    {
        // Subscribed for the lifetime of the object; every press on the finger input raises
        // OnClick.
        m_Input.Down_Evt += OnTap;
    }
    #endregion

    #region Public Methods
    public void Init(SideType i_Side)
    {
        m_Side = i_Side;
        
        // Creates one pointer per Init call under m_FXTransform, reset to a local identity
        // transform and hidden.
        m_TapPointer = m_TapPointerFX.Instantiate<GameObject>(m_FXTransform, true);
        m_TapPointer.transform.localPosition = Vector3.zero;
        m_TapPointer.transform.localEulerAngles = Vector3.zero;
        m_TapPointer.transform.localScale = Vector3.one;

        this.ShowTapPointer(false);
    }

    /// <summary>
    /// An already open door skips the animation and fires the opened callback at once, so callers
    /// get OnOpened either way.
    /// </summary>
    public void Open()
    {
        if(m_Opened == false)
        {
            m_Animator.SetTrigger("Open");
        }
        else
        {
            this.OnDoor_Opened();
        }
    }

    /// <summary>
    /// Mirrors Open: a door that is already closed raises OnClosed right away instead of waiting
    /// for the animation.
    /// </summary>
    public void Close()
    {
        if(m_Opened == true)
        {
            m_Animator.SetTrigger("Close");
        }
        else
        {
            this.OnDoor_Closed();
        }
    }

    public void ShowCharacters()
    {
        for(int i = 0; i < m_Characters.Count; ++i)
        {
            m_Characters[i].Show();
        }
    }

    public void ShowTapPointer(bool i_Show = true)
    {
        m_TapPointer.SetActive(i_Show);
    }
    #endregion

    #region Private Methods

    private void OnTap(PointerEventData i_Data)
    {
        this.OnClick?.Invoke(this);
    }
    #endregion

    #region Animation Events
    public void OnDoor_Opened()
    {
        m_Opened = true;

        this.OnOpened?.Invoke(this);
    }

    public void OnDoor_Closed()
    {
        m_Opened = false;

        this.OnClosed?.Invoke(this);
    }
    #endregion

    public void OnPause()
    {
        // An Animator speed of 0 holds the door animation, which also delays its open and close
        // events until OnResume sets it back to 1.
        m_Animator.speed = 0.0f;
    }

    public void OnResume()
    {
        m_Animator.speed = 1.0f;
    }
}
