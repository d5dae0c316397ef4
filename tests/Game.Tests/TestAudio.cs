/*
 * Builds a test audio controller under the `AudioManager`, with one child event per name, and lets
 * tests ask the manager whether a given audio ID is playing.
 */
using DRAVATRO.Audio;
using Example;
using RenneVan;
using UnityEngine;

namespace Game.Tests
{
    internal static class TestAudio
    {
        /// <summary>
        /// An AudioController under the AudioManager, with a child event on its own AudioSource for
        /// each name.
        /// </summary>
        public static AudioController NewController(params string[] i_EventNames)
        {
            // The `AudioController` is parented under `AudioManager.Instance`, so the manager's
            // singleton must exist before this is called.
            AudioController controller = SceneBuilder.NewObject<AudioController>("AudioController");
            controller.transform.SetParent(AudioManager.Instance.transform);
            foreach (string eventName in i_EventNames)
            {
                // Each event gets its own child object, with an `AudioSource` and an
                // `AudioEventBase` whose `m_EventName` is set to the event name.
                GameObject audioEvent = SceneBuilder.AddChild(controller, eventName);
                audioEvent.AddComponent<AudioSource>();
                audioEvent.AddComponent<AudioEventBase>().m_EventName = eventName;
            }
            // The controller is activated only after all its events have been added.
            controller.gameObject.SetActive(true);
            return controller;
        }

        public static bool IsPlaying(AudioID_Global i_ID)
        {
            // Asks the manager directly, so it reflects whatever the selector started or stopped
            // through `AudioManager`.
            return AudioManager.Instance.IsPlaying(i_ID);
        }
    }
}
