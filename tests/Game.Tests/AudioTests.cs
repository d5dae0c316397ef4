/*
 * Checks the audio layer, and each test starts from a fresh scene built in the constructor. The
 * pieces tested are a test controller made of named event nodes, the global audio manager and VO
 * manager that route ids to that controller, a blend container whose four layers each cover a band
 * of a power value, and the window audio player that sounds as windows open and close. The blend
 * tests share m_Container and m_Blended, which NewBlendContainer fills, and Playing and Volume
 * read layers by the index at which they were added. A change to the blend power after Play shows
 * only after an Engine.Step, so the tests step before checking.
 */
using System.Collections.Generic;
using DRAVATRO;
using DRAVATRO.Audio;
using Example;
using RenneVan;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AudioTests
    {
        /// <summary>
        /// Set by NewBlendContainer and null before it; the blend tests read bands and set power
        /// through it.
        /// </summary>
        private AudioBlendContainer m_Container;
        /// <summary>
        /// Layers in creation order, so index i is both "Layer" + i and the i-th BlendAudioEvent of
        /// the group.
        /// </summary>
        private readonly List<AudioEventBase> m_Blended = new List<AudioEventBase>();

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts on an empty scene.
        /// </summary>
        public AudioTests()
        {
            SceneBuilder.NewScene();
        }

        /// <summary>
        /// Finds the child node named after the event under the controller and returns its
        /// AudioSource, so a test can set loop or read the play position of one event directly.
        /// </summary>
        private static AudioSource Source(AudioController i_Controller, string i_Event)
        {
            return i_Controller.transform.FindNode(i_Event).GetComponent<AudioSource>();
        }

        /// <summary>
        /// A blend container of four events, each given an equal band of power.
        /// </summary>
        private void NewBlendContainer(float i_Power)
        {
            m_Container = SceneBuilder.NewObject<AudioBlendContainer>("Blend");
            AudioBlendContainer.AudioEventGroup group = new AudioBlendContainer.AudioEventGroup();
            // Four layers split the 0 to 100 range into 0–25, 25–50, 50–75 and 75–100; the test
            // reads layer 1 as 25 to 50.
            for (int i = 0; i < 4; i++)
            {
                GameObject child = SceneBuilder.AddChild(m_Container, "Layer" + i);
                child.AddComponent<AudioSource>();
                m_Blended.Add(child.AddComponent<AudioEventBase>());
                group.m_BlendAudioEvents.Add(new AudioBlendContainer.BlendAudioEvent { m_AudioEvent = m_Blended[i] });
            }
            // Runs after all four events are added, because the equal bands depend on how many
            // events the group holds.
            group.AjustBlendAudioEvents();
            m_Container.m_AudioEventGroupList.Add(group);
            m_Container.m_BlendPower = i_Power;
            // Activated last, so the container wakes with its group and power already set.
            m_Container.gameObject.SetActive(true);
        }

        /// <summary>
        /// Snapshot of IsPlaying for each layer in index order, compared against bool arrays in the
        /// tests.
        /// </summary>
        private bool[] Playing()
        {
            return m_Blended.ConvertAll(audioEvent => audioEvent.IsPlaying()).ToArray();
        }

        private float Volume(int i_Layer)
        {
            return m_Blended[i_Layer].GetComponent<AudioSource>().volume;
        }

        [Fact]
        public void Controller_RoutesEachIdToItsEvent_SkippingNamesThatAreNoId()
        {
            // "not_an_id" matches no AudioID_Global name, so the controller keeps only the other
            // two events, hence a count of 2.
            AudioController controller = TestAudio.NewController("mus_menu", "ui_item_locked", "not_an_id");
            // Setting loop on the source is enough for IsLooping to report true, even though that
            // event is not playing.
            Source(controller, "ui_item_locked").loop = true;
            Assert.Equal(2, controller.m_AudioEvents.Count);

            // A play through the global manager reaches the controller's event, so the controller
            // reports it as playing.
            AudioManager.Instance.Play(AudioID_Global.mus_menu);
            Assert.True(controller.IsPlaying(AudioID_Global.mus_menu));
            Assert.False(controller.IsPlaying(AudioID_Global.ui_item_locked));
            Assert.True(controller.IsLooping(AudioID_Global.ui_item_locked));
            // A pause made on the controller shows through the manager, which then reports the
            // event as not playing.
            controller.Pause(AudioID_Global.mus_menu);
            Assert.False(AudioManager.Instance.IsPlaying(AudioID_Global.mus_menu));
            AudioManager.Instance.Stop(AudioID_Global.mus_menu);

            // PlayAtTime starts the event from the given position, so the source's time reads 2.5
            // and the manager sees it playing.
            controller.PlayAtTime(AudioID_Global.ui_item_locked, null, 2.5f);
            Assert.Equal(2.5f, Source(controller, "ui_item_locked").time);
            Assert.True(AudioManager.Instance.IsPlaying(AudioID_Global.ui_item_locked));
        }

        [Fact]
        public void VOManager_SkipsAnIgnorableLineWhileAnotherPlays()
        {
            AudioController controller = TestAudio.NewController("vo_daphne_mysteryselector_idle", "ui_item_locked");
            // The first Ignorable line starts because nothing else is playing.
            VOManager.Instance.Play(AudioID_Global.vo_daphne_mysteryselector_idle, VOManager.PlayMode.Ignorable);

            // A second Ignorable request is dropped while the first line still plays.
            VOManager.Instance.Play(AudioID_Global.ui_item_locked, VOManager.PlayMode.Ignorable);
            Assert.False(controller.IsPlaying(AudioID_Global.ui_item_locked));

            // Once the first line is stopped, the same Ignorable request does play.
            controller.Stop(AudioID_Global.vo_daphne_mysteryselector_idle);
            VOManager.Instance.Play(AudioID_Global.ui_item_locked, VOManager.PlayMode.Ignorable);
            Assert.True(controller.IsPlaying(AudioID_Global.ui_item_locked));
        }

        [Fact]
        public void BlendContainer_PlaysTheEventsWhoseBandHoldsThePower_AndFollowsItEveryFrame()
        {
            // A power of 30 lies in layer 1's band of 25 to 50.
            NewBlendContainer(30f);
            Assert.Equal(25f, m_Container.m_AudioEventGroupList[0].m_BlendAudioEvents[1].m_StartPower);
            Assert.Equal(50f, m_Container.m_AudioEventGroupList[0].m_BlendAudioEvents[1].m_EndPower);

            // Only layer 1 plays, at full volume 1; layer 0 sits at volume 0.
            m_Container.Play();
            Assert.Equal(new[] { false, true, false, false }, Playing());
            Assert.Equal(1f, Volume(1));
            Assert.Equal(0f, Volume(0));

            // 25 is the shared edge of layers 0 and 1, and both play, so a band includes its
            // edges.
            m_Container.m_BlendPower = 25f;
            Engine.Step(0.05f);
            Assert.Equal(new[] { true, true, false, false }, Playing());

            // 80 lies in layer 3's band of 75 to 100, so only layer 3 plays, and layer 1 drops to
            // volume 0.
            m_Container.m_BlendPower = 80f;
            Engine.Step(0.05f);
            Assert.Equal(new[] { false, false, false, true }, Playing());
            Assert.Equal(0f, Volume(1));
        }

        [Fact]
        public void BlendContainer_UsesACurveOnlyWithTwoKeys()
        {
            // A power of 55 puts layer 2, with band 50 to 75, in play.
            NewBlendContainer(55f);
            // A two-key start curve is used: at 55, midway between keys 50 (volume 0) and 60
            // (volume 1), layer 2's volume is 0.5.
            m_Container.m_AudioEventGroupList[0].m_BlendAudioEvents[2].m_StartCurve = new AnimationCurve(new Keyframe(50f, 0f), new Keyframe(60f, 1f));
            // A three-key end curve is ignored, so at 85 layer 3 plays at full volume 1 rather
            // than at a curve value.
            m_Container.m_AudioEventGroupList[0].m_BlendAudioEvents[3].m_EndCurve = new AnimationCurve(new Keyframe(50f, 0f), new Keyframe(90f, 1f), new Keyframe(100f, 0f));

            m_Container.Play();
            Assert.Equal(0.5f, Volume(2), 3);

            m_Container.m_BlendPower = 85f;
            Engine.Step(0.05f);
            Assert.Equal(1f, Volume(3));

            // SetVolume scales the layers; after a step, layer 3 reads 0.5.
            m_Container.SetVolume(0.5f);
            Engine.Step(0.05f);
            Assert.Equal(0.5f, Volume(3));
        }

        [Fact]
        public void BlendContainer_PausesResumesMutesAndStopsItsEvents()
        {
            NewBlendContainer(30f);
            m_Container.Play();

            // Pause leaves no layer playing and the container reports not playing.
            m_Container.Pause();
            Assert.False(m_Container.IsPlaying());
            Assert.Equal(new[] { false, false, false, false }, Playing());
            // Play after a pause brings back only the layer whose band holds the power, here layer
            // 1.
            m_Container.Play();
            Assert.True(m_Container.IsPlaying());
            Assert.Equal(new[] { false, true, false, false }, Playing());

            // Mute sets the playing layer's volume to 0, and unmuting restores it to 1.
            m_Container.Mute(true);
            Assert.Equal(0f, Volume(1));
            m_Container.Mute(false);
            Assert.Equal(1f, Volume(1));

            // Stop ends every layer, as Pause does, and the container reports not playing.
            m_Container.Stop();
            Assert.False(m_Container.IsPlaying());
            Assert.Equal(new[] { false, false, false, false }, Playing());
        }

        /// <summary>
        /// Builds a window prefab named after its id and adds a BaseWindowAudioPlayer that holds
        /// the in and out sound ids.
        /// </summary>
        private static BaseWindow NewWindowPrefab(WindowID.ID i_ID, AudioID_Global i_In, AudioID_Global i_Out)
        {
            BaseWindow window = SceneBuilder.NewPrefab<BaseWindow>(i_ID.ToString());
            window.m_ID = i_ID;
            BaseWindowAudioPlayer player = window.gameObject.AddComponent<BaseWindowAudioPlayer>();
            player.m_AudioIn = i_In;
            player.m_AudioOut = i_Out;
            return window;
        }

        [Fact]
        public void WindowAudioPlayer_PlaysTheWindowsInAndOutSounds_AndNoneForAudioIDNone()
        {
            AudioController controller = TestAudio.NewController("mus_menu", "ui_item_locked");
            WindowManager windows = SceneBuilder.NewObject<WindowManager>("WindowManager");
            // SettingsPopup sounds mus_menu on opening and nothing on closing; TitleWindow sounds
            // nothing on opening and ui_item_locked on closing.
            Engine.Set(windows, "m_WindowPrefabs", new List<BaseWindow>
            {
                NewWindowPrefab(WindowID.ID.SettingsPopup, AudioID_Global.mus_menu, AudioID_Global.AudioID_None),
                NewWindowPrefab(WindowID.ID.TitleWindow, AudioID_Global.AudioID_None, AudioID_Global.ui_item_locked)
            });
            windows.gameObject.SetActive(true);

            // Adding the window plays its in sound.
            windows.AddWindow(WindowID.ID.SettingsPopup);
            Assert.True(controller.IsPlaying(AudioID_Global.mus_menu));
            controller.Stop(AudioID_Global.mus_menu);
            windows.RemoveWindow(WindowID.ID.SettingsPopup, false);
            // Closing SettingsPopup, whose out id is AudioID_None, and opening TitleWindow, whose
            // in id is AudioID_None, leave both sounds silent.
            windows.AddWindow(WindowID.ID.TitleWindow);
            Assert.False(controller.IsPlaying(AudioID_Global.mus_menu) || controller.IsPlaying(AudioID_Global.ui_item_locked));

            // Removing TitleWindow plays its out sound.
            windows.RemoveWindow(WindowID.ID.TitleWindow, false);
            Assert.True(controller.IsPlaying(AudioID_Global.ui_item_locked));
        }
    }
}
