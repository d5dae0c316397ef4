/*
 * Drives the AudioSource found on its own object at Awake; each call checks that source for null,
 * so an event without one only keeps its Paused and m_Mute values. Play and Stop clear Paused,
 * Pause sets it, and destruction stops playback.
 */
using UnityEngine;

namespace DRAVATRO.Audio
{
    /// <summary>
    /// A sound of the game, named by m_EventName after its AudioID_Global, played on the
    /// AudioSource of its object.
    /// </summary>
    public class AudioEventBase : MonoBehaviour
    {
        public string m_EventName = string.Empty;
        public bool m_Mute = false;

        private AudioSource m_Source;

        public bool Paused { get; set; }

        protected virtual void Awake()
        {
            // Subclasses that override Awake must call this one, or m_Source stays null and every
            // call changes no sound.
            m_Source = GetComponent<AudioSource>();
        }

        protected virtual void OnDestroy()
        {
            Stop();
        }

        public virtual void Play(Transform i_Transform = null)
        {
            Paused = false;
            if (m_Source != null)
            {
                m_Source.Play();
            }
        }

        public virtual void PlayAtTime(Transform i_Transform, float i_StartTime)
        {
            if (m_Source != null)
            {
                // The start time is set before Play, so playback begins from it.
                m_Source.time = i_StartTime;
            }
            Play(i_Transform);
        }

        public virtual void Stop()
        {
            Paused = false;
            if (m_Source != null)
            {
                m_Source.Stop();
            }
        }

        public virtual void Pause()
        {
            Paused = true;
            if (m_Source != null)
            {
                m_Source.Pause();
            }
        }

        public virtual bool IsPlaying()
        {
            // False when the object has no AudioSource.
            return m_Source != null && m_Source.isPlaying;
        }

        public virtual bool IsLooping()
        {
            return m_Source != null && m_Source.loop;
        }

        public virtual void SetVolume(float i_Volume)
        {
            if (m_Source != null)
            {
                m_Source.volume = i_Volume;
            }
        }

        public virtual void Mute(bool i_Enable)
        {
            // m_Mute is kept even when there is no source to mute.
            m_Mute = i_Enable;
            if (m_Source != null)
            {
                m_Source.mute = i_Enable;
            }
        }
    }
}
