// Stand-in for the Unity engine, which cannot be had here: components and assets that only hold
// state for the scripts and the host to read. Nothing is drawn, played or animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
    }

    /// <summary>
    /// Keeps every trigger set until it is reset, so the host can read what was asked.
    /// </summary>
    public class Animator : Behaviour
    {
        [SerializeField]
        private float m_Speed = 1f;
        [SerializeField]
        private AnimatorControllerParameter[] m_Parameters = new AnimatorControllerParameter[0];
        private readonly HashSet<string> m_Triggers = new HashSet<string>();

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public AnimatorControllerParameter[] parameters
        {
            get { return m_Parameters; }
            set { m_Parameters = value; }
        }

        public void SetTrigger(string i_Name)
        {
            m_Triggers.Add(i_Name);
        }

        public void ResetTrigger(string i_Name)
        {
            m_Triggers.Remove(i_Name);
        }

        /// <summary>
        /// Stand-in only: whether the trigger is set.
        /// </summary>
        public bool IsTriggerSet(string i_Name)
        {
            return m_Triggers.Contains(i_Name);
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private float m_Volume = 1f;
        [SerializeField]
        private bool m_Mute;
        [SerializeField]
        private bool m_Loop;
        private bool m_Playing;
        private bool m_Paused;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public float time { get; set; }

        /// <summary>
        /// Nothing plays or advances time in this stub, so isPlaying stays true until Stop or
        /// Pause, whereas in Unity it turns false once a clip that does not loop ends.
        /// </summary>
        public bool isPlaying
        {
            get { return m_Playing && !m_Paused; }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            time = 0f;
        }

        public void Pause()
        {
            m_Paused = m_Playing;
        }

        public void UnPause()
        {
            m_Paused = false;
        }
    }

    /// <summary>
    /// Derives straight from Component in this stub, so it lacks enabled and the other members
    /// Unity's SpriteRenderer gets from Renderer.
    /// </summary>
    public class SpriteRenderer : Component
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Vector2 m_Size;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField]
        private int m_CullingMask = -1;
        [SerializeField]
        private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>
        /// The first enabled camera of the scene.
        /// </summary>
        public static Camera main
        {
            get
            {
                // No tag is checked in this stub, whereas Unity's Camera.main only takes a camera
                // tagged MainCamera.
                foreach (GameObject gameObject in Engine.SceneObjects())
                {
                    Camera camera = gameObject.GetComponent<Camera>();
                    if (camera != null && camera.enabled && gameObject.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }
    }
}
