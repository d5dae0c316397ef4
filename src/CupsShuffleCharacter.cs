/*
 * Drives one character of the cups shuffle: it places the character at a door, runs it to another
 * door each frame, and reports back through callbacks. Init puts it at its starting door, hidden
 * and unscaled, and loads its running clip and effect. StartRun then plays audio and voice, sets
 * the goal and facing, and turns on the movement that Update performs. When the character comes
 * near the goal, OnRunEnded stops it and raises OnRunEnd. SetDoor keeps the door's Characters list
 * in step with m_CurrentDoor, and Pause and Resume forward only to the running audio.
 */
using UnityEngine;
using DRAVATRO;

public class CupsShuffleCharacter : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Visual = null;
    [SerializeField]
    private Animator m_Animator = null;
    [SerializeField]
    private Sprite m_FaceSprite = null;

    [SerializeField]
    private float m_ForwardPursuitDistance = 2.0f;
    [SerializeField]
    private float m_BehindPursuitDistance = 0.5f;

    [SerializeField]
    private AudioSource m_RunningAudio = null;

    [SerializeField]
    private ResourcesAsset m_RunningAudioAsset = null;
    [SerializeField]
    private string m_RunningVoId = null;

    [SerializeField]
    private float m_MoveAdd = 0.0f;


    /// <summary>
    /// Path inside the "generic" asset bundle of the effect attached under rootNODE in
    /// InitRunningVFX.
    /// </summary>
    private readonly string RUNNING_VFX_PATH = "Assets/Art/FX/Resources/fxShuffleRunning.prefab";
    /// <summary>
    /// Base scale for the object named CrimsonCloak, which Init and OnRunEnded restore after
    /// StartRun may mirror it.
    /// </summary>
    private readonly Vector3 CRIMSON_CLOAK_SCALE = new Vector3(0.75f, 0.75f, 0.75f);
    #region Properties
    public Animator Animator => m_Animator;
    public Sprite FaceSprite => m_FaceSprite;
    public bool Running => m_Running;
    public CupsShuffleDoor CurrentDoor => m_CurrentDoor;
    public bool HasRan => m_HasRan;
    public GameObject Visual => m_Visual;
    public float ForwardPursuitDistance => m_ForwardPursuitDistance;
    public float BehindPursuitDistance => m_BehindPursuitDistance;
    #endregion

    private bool m_Running = false;
    private CupsShuffleDoor m_CurrentDoor = null;
    private bool m_HasRan = false;

    private Vector3 m_Goal = Vector3.zero;
    private float m_Speed = 1.0f;

    #region Outer Events
    public System.Action<CupsShuffleCharacter> OnRunEnd = null;
    public System.Action<CupsShuffleCharacter> OnRevealIN = null;
    public System.Action<CupsShuffleCharacter> OnRevealOUT = null;
    #endregion


    /// <summary>
    /// Moves only while m_Running is set; FlowTime scales the step, so a FlowTime of 0 freezes the
    /// run without ending it.
    /// </summary>
    private void Update()
    {
        if(m_Running == true) // Running
        {
            this.transform.position = Vector3.MoveTowards(this.transform.position, m_Goal, m_Speed * Time.deltaTime * FlowManager.Instance.FlowTime);
            
            // Arrival checks only x and y against the goal with a 0.2 tolerance through InRange,
            // so z never blocks the run from ending.
            if(this.transform.position.x.InRange(m_Goal.x, 0.2f) == true && this.transform.position.y.InRange(m_Goal.y, 0.2f) == true) // GOAL
            {
                this.OnRunEnded();
            }
        }
    }

    #region Public Methods
    /// <summary>
    /// Resets the character for a new round at its starting door; it stays hidden until Show is
    /// called.
    /// </summary>
    public void Init(CupsShuffleDoor i_StartingDoor)
    {
        this.transform.position = i_StartingDoor.CharacterGoalTransform.position;
        this.SetDoor(i_StartingDoor);

        m_Visual.SetActive(false);
        m_HasRan = false;

        m_Visual.transform.localScale = Vector3.one;

        if(this.gameObject.name == "CrimsonCloak")
        {
            Visual.transform.localScale = CRIMSON_CLOAK_SCALE;
        }
        
        this.InitRunningVFX();

        if(m_RunningAudio != null)
        {
            m_RunningAudio.clip = m_RunningAudioAsset.Load<AudioClip>();
        }
    }

    /// <summary>
    /// Begins a run to i_DoorGoal; the door is reassigned at the start, so CurrentDoor points at
    /// the target while the character is still moving.
    /// </summary>
    public void StartRun(CupsShuffleDoor i_DoorGoal, float i_Speed)
    {
        if(m_RunningAudio != null)
        {
            m_RunningAudio.Play();
        }

        // The id must name a member of AudioID_Global, because Enum.Parse throws for any other
        // non-empty string.
        if(string.IsNullOrEmpty(m_RunningVoId) == false)
        {
            RenneVan.AudioID_Global runningVoID = (RenneVan.AudioID_Global)System.Enum.Parse(typeof(RenneVan.AudioID_Global), m_RunningVoId);
            VOManager.Instance.Play(runningVoID, VOManager.PlayMode.Ignorable);    
        }

        this.SetDoor(i_DoorGoal);

        Vector3 run_pos = i_DoorGoal.CharacterGoalTransform.position;
        // m_MoveAdd shifts the goal along x by the int value of the door's Side, for example 1
        // adds m_MoveAdd and 0 adds nothing.
        run_pos.x += m_MoveAdd * (int)i_DoorGoal.Side;

        this.StartMove(run_pos, i_Speed);
        // Yaw is -90 times the int value of Side, so a Side of 1 faces -90 degrees and a Side of 0
        // faces 0.
        this.transform.localEulerAngles = new Vector3(0.0f, -90.0f * (int)i_DoorGoal.Side, 0.0f);

        if(this.gameObject.name == "CrimsonCloak")
        {
            Vector3 scale = Visual.transform.localScale;
            // Mirrors the visual on x by the negated int value of Side, so a Side of 1 flips 0.75
            // to -0.75.
            Visual.transform.localScale = new Vector3(-(int)i_DoorGoal.Side * scale.x, scale.y, scale.z);
        }

        m_Animator.SetTrigger("Run");
        m_HasRan = true;
    }

    /// <summary>
    /// Lower-level move that only sets goal and speed, with no audio, animation or door change.
    /// </summary>
    public void StartMove(Vector3 i_Goal, float i_Speed)
    {
        m_Goal = i_Goal;
        m_Speed = i_Speed;
        m_Running = true;
    }

    public void Show(bool i_Show = true)
    {
        m_Visual.SetActive(i_Show);
    }

    /// <summary>
    /// Keeps each character in at most one door's Characters list, taking it from the old door
    /// before adding it to the new one; null only detaches it.
    /// </summary>
    public void SetDoor(CupsShuffleDoor i_Door)
    {
        if(m_CurrentDoor != null)
        {
            m_CurrentDoor.Characters.Remove(this);
        }

        m_CurrentDoor = i_Door;

        if(m_CurrentDoor != null)
        {
            m_CurrentDoor.Characters.Add(this);
        }
    }

    /// <summary>
    /// Scans the Animator's parameters by name so callers can check that a trigger exists before
    /// setting it.
    /// </summary>
    public bool HasParameter(string paramName)
    {
        foreach (AnimatorControllerParameter param in m_Animator.parameters)
        {
            if (param.name == paramName)
                return true;
        }
        return false;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Clears the run state before OnRunEnd is raised, so a listener may call StartRun again at
    /// once without its values being overwritten.
    /// </summary>
    private void OnRunEnded()
    {
        if(m_RunningAudio != null)
        {
            m_RunningAudio.Stop();
        }
        
        m_Goal = Vector3.zero;
        
        if(this.gameObject.name == "CrimsonCloak")
        {
            Visual.transform.localScale = CRIMSON_CLOAK_SCALE;
        }
        
        m_Speed = 1.0f;
        m_Running = false;

        this.OnRunEnd?.Invoke(this);
    }
    #endregion

    #region Animation Events
    /// <summary>
    /// Named as an animation event that forwards the reveal start to OnRevealIN.
    /// </summary>
    public void OnReveal_IN()
    {
        this.OnRevealIN?.Invoke(this);
    }

    public void OnReveal_OUT()
    {
        this.OnRevealOUT?.Invoke(this);
    }
    #endregion

    public void OnPause()
    {
        if(m_RunningAudio != null)
        {
            m_RunningAudio.Pause();
        }
    }

    public void OnResume()
    {
        if(m_RunningAudio != null)
        {
            m_RunningAudio.UnPause();
        }
    }

    #region VFX
    private void InitRunningVFX()
    {
        // The effect is parented under rootNODE and zeroed there, so it follows the character as
        // it runs.
        Transform root = this.transform.FindNode("rootNODE");

        GameObject prefab = AssetbundleManager.Instance.GetAssetBundle("generic").LoadAsset<GameObject>(this.RUNNING_VFX_PATH);
        prefab = GameObject.Instantiate<GameObject>(prefab);

        prefab.transform.SetParent(root);
        prefab.transform.localPosition = Vector3.zero;

        prefab.SetLayerRecursively("Cutscene");
    }
    #endregion
}
