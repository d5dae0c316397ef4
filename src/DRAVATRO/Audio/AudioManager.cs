/*
 * Forwards each call for an AudioID_Global to every AudioController on this object and its
 * children, found again on each call.
 */
using RenneVan;
using UnityEngine;

namespace DRAVATRO.Audio
{
    /// <summary>
    /// Routes each sound to the AudioControllers under it.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        public void Play(AudioID_Global i_ID, Transform i_Transform = null)
        {
            // GetComponentsInChildren skips inactive children by default.
            foreach (AudioController controller in GetComponentsInChildren<AudioController>())
            {
                controller.Play(i_ID, i_Transform);
            }
        }

        public void Stop(AudioID_Global i_ID)
        {
            foreach (AudioController controller in GetComponentsInChildren<AudioController>())
            {
                controller.Stop(i_ID);
            }
        }

        public bool IsPlaying(AudioID_Global i_ID)
        {
            foreach (AudioController controller in GetComponentsInChildren<AudioController>())
            {
                // True at the first controller that reports the sound playing; with no controllers
                // the answer is false.
                if (controller.IsPlaying(i_ID))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
