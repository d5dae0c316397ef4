/*
 * Blends child audio events by one power value from 0 to m_MaxPower: each child owns a power
 * range, starts when the power enters it, stops when it leaves, and may fade by curves inside it.
 * Play, Update, Mute and ResumeSound all go through SetPower, which runs every child through
 * UpdateBlendAudioEventVolume. CheckForAudioSource, called first from Awake, latches whether any
 * group holds children.
 */
using RenneVan;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRAVATRO.Audio
{
	[Serializable]
	public class AudioBlendContainer : AudioEventBase
	{
		// Private members

		bool m_ContainAudioSource = false;
		bool m_IsPlaying = false;
		float m_Volume = 1.0f;

		// Serialized fields
		public float m_BlendPower;

		[Serializable]
		public class AudioEventGroup
		{
			public string m_GroupName;

			public List<BlendAudioEvent> m_BlendAudioEvents = new List<BlendAudioEvent>();

			/// <summary>
			/// The maximum power of the blend container (Power is usually use as a percentage, thus the max power is 100)
			/// </summary>
			public static float m_MaxPower = 100.0f;


			/// <summary>
			/// Splits 0..m_MaxPower evenly in list order: four events at 100 give 0–25, 25–50,
			/// 50–75 and 75–100. Neighbours share a boundary and IsInRange is inclusive, so at
			/// exactly 25 both of the first two events play.
			/// </summary>
			public void AjustBlendAudioEvents()
			{
				for (int blendAudioEventIndex = 0; blendAudioEventIndex < m_BlendAudioEvents.Count; blendAudioEventIndex++)
				{
					m_BlendAudioEvents[blendAudioEventIndex].m_StartPower = Mathf.Clamp((float)blendAudioEventIndex / m_BlendAudioEvents.Count * m_MaxPower, 0, m_MaxPower);
					m_BlendAudioEvents[blendAudioEventIndex].m_EndPower = Mathf.Clamp((float)(blendAudioEventIndex + 1) / m_BlendAudioEvents.Count * m_MaxPower, 0, m_MaxPower);
				}
			}
		}
		
		[SerializeField]
		public List<AudioEventGroup> m_AudioEventGroupList = new List<AudioEventGroup>();

		[Serializable]
		public class BlendAudioEvent
		{
			public AudioEventBase m_AudioEvent;
			public float m_StartPower;
			public float m_EndPower;
			public AnimationCurve m_StartCurve = new AnimationCurve();
			public AnimationCurve m_EndCurve = new AnimationCurve();
		}

		// Setup
		protected override void Awake()
		{
			base.Awake();
			m_IsPlaying = false;
			CheckForAudioSource();
		}
		/// <summary>
		/// Left empty so the base class's OnDestroy does not run for this container.
		/// </summary>
		protected override void OnDestroy() { }

		// Methods
		public override void Play(Transform i_Transform = null)
		{
			// Resuming skips base.Play: ResumeSound restarts every child and the blend then stops
			// those outside the current power range.
			if (Paused)
			{
				Paused = false;
				ResumeSound();
				return;
			}
			else
			{
				if (!IsPlaying())
				{
					if(!m_IsPlaying)
					{
						m_IsPlaying = true;
					}
					// m_IsPlaying is already true here, so SetPower passes its IsPlaying check and
					// starts the children in range.
					SetPower(m_BlendPower);
				}
			}
			base.Play();
		}

		public void Update()
		{
			// Reapplying every frame makes any change to m_BlendPower take effect while playing.
			if (IsPlaying())
			{
				SetPower(m_BlendPower);
			}
		}

		public override void Stop()
		{
			m_IsPlaying = false;
			base.Stop();
			for(int groupIndex = 0; groupIndex < m_AudioEventGroupList.Count; groupIndex++)
			{
				for (int eventIndex = 0; eventIndex < m_AudioEventGroupList[groupIndex].m_BlendAudioEvents.Count; eventIndex++)
				{
					if (m_AudioEventGroupList[groupIndex].m_BlendAudioEvents[eventIndex].m_AudioEvent != null)
					{
						if(m_AudioEventGroupList[groupIndex].m_BlendAudioEvents[eventIndex].m_AudioEvent.IsPlaying())
						{
							m_AudioEventGroupList[groupIndex].m_BlendAudioEvents[eventIndex].m_AudioEvent.Stop();
						}
					}
				}
			}
		}

		public override void Pause()
		{
			// Without child events Paused stays unset, so a later Play does not take the resume
			// path.
			if (m_ContainAudioSource)
			{
				for (int groupIndex = 0; groupIndex < m_AudioEventGroupList.Count; groupIndex++)
				{
					for (int eventIndex = 0; eventIndex < m_AudioEventGroupList[groupIndex].m_BlendAudioEvents.Count; eventIndex++)
					{
						if (m_AudioEventGroupList[groupIndex].m_BlendAudioEvents[eventIndex].m_AudioEvent != null)
						{
							m_AudioEventGroupList[groupIndex].m_BlendAudioEvents[eventIndex].m_AudioEvent.Pause();
						}
					}
				}

				Paused = true;
			}
		}

		public override bool IsPlaying()
		{
			// Until a child event has been found, the answer comes from that scan, which also sets
			// the flag for later calls.
			if (m_ContainAudioSource)
			{
				return !Paused && m_IsPlaying;
			}
			else
			{
				return CheckForAudioSource();
			}
		}

		public override void SetVolume(float i_Volume)
		{
			// Kept to scale the blend volumes that SetPower applies every frame.
			m_Volume = i_Volume;
			base.SetVolume(i_Volume);
			// Children get the raw volume at once; while playing, the next SetPower replaces it
			// with the curve-scaled value.
			for (int groupIndex = 0; groupIndex < m_AudioEventGroupList.Count; groupIndex++)
			{
				for (int eventIndex = 0; eventIndex < m_AudioEventGroupList[groupIndex].m_BlendAudioEvents.Count; eventIndex++)
				{
					if (m_AudioEventGroupList[groupIndex].m_BlendAudioEvents[eventIndex].m_AudioEvent != null)
					{
						m_AudioEventGroupList[groupIndex].m_BlendAudioEvents[eventIndex].m_AudioEvent.SetVolume(i_Volume);
					}
				}
			}
		}

		public void SetPower(float i_Power)
		{
			// Requests are stored clamped, so SetPower(150) leaves m_BlendPower at 100 even when
			// muted or stopped.
			m_BlendPower = Mathf.Clamp(i_Power, 0, AudioEventGroup.m_MaxPower);

			if (!m_Mute && IsPlaying())
			{
				for (int groupIndex = 0; groupIndex < m_AudioEventGroupList.Count; groupIndex++)
				{
					for (int eventIndex = 0; eventIndex < m_AudioEventGroupList[groupIndex].m_BlendAudioEvents.Count; eventIndex++)
					{
						if (m_AudioEventGroupList[groupIndex].m_BlendAudioEvents[eventIndex].m_AudioEvent != null)
						{
							UpdateBlendAudioEventVolume(m_AudioEventGroupList[groupIndex].m_BlendAudioEvents[eventIndex]);
						}
					}
				}
			}
		}

		public override void Mute(bool i_Enable)
		{
			base.Mute(i_Enable);
			if (m_ContainAudioSource)
			{
				// Muting writes zero straight to the children; unmuting goes through SetPower so
				// each returns to its blended volume.
				if (i_Enable)
				{
					for (int groupIndex = 0; groupIndex < m_AudioEventGroupList.Count; groupIndex++)
					{
						for (int eventIndex = 0; eventIndex < m_AudioEventGroupList[groupIndex].m_BlendAudioEvents.Count; eventIndex++)
						{
							if (m_AudioEventGroupList[groupIndex].m_BlendAudioEvents[eventIndex].m_AudioEvent != null)
							{
								m_AudioEventGroupList[groupIndex].m_BlendAudioEvents[eventIndex].m_AudioEvent.SetVolume(0);
							}
						}
					}
				}
				else
				{
					SetPower(m_BlendPower);
				}
			}
		}

		/// <summary>
		/// True if any group has at least one slot, even one holding a null event; only this method
		/// sets the flag, and only to true.
		/// </summary>
		private bool CheckForAudioSource()
		{
			for (int groupIndex = 0; groupIndex < m_AudioEventGroupList.Count; groupIndex++)
			{
				if (m_AudioEventGroupList[groupIndex].m_BlendAudioEvents.Count > 0)
				{
					m_ContainAudioSource = true;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Inside the start–end range the end curve wins over the start curve, and a curve counts
		/// only with exactly two keys, whose times are power values. Example: range 25–50, end
		/// curve keyed at 40 and 50, power 45, volume 0.8 gives the end curve's value at 45 times
		/// 0.8. Outside the range the child is silenced and stopped.
		/// </summary>
		private void UpdateBlendAudioEventVolume(BlendAudioEvent i_AudioEvent)
		{
			if (IsInRange(m_BlendPower, i_AudioEvent.m_StartPower, i_AudioEvent.m_EndPower))
			{
				if (!i_AudioEvent.m_AudioEvent.IsPlaying())
				{
					i_AudioEvent.m_AudioEvent.Play();
				}

				if (i_AudioEvent.m_EndCurve.keys.Length == 2)
				{
					if (IsInRange(m_BlendPower, i_AudioEvent.m_EndCurve.keys[0].time, i_AudioEvent.m_EndCurve.keys[1].time))
					{
						i_AudioEvent.m_AudioEvent.SetVolume(i_AudioEvent.m_EndCurve.Evaluate(m_BlendPower) * m_Volume);
						return;
					}
				}

				if (i_AudioEvent.m_StartCurve.keys.Length == 2)
				{
					if (IsInRange(m_BlendPower, i_AudioEvent.m_StartCurve.keys[0].time, i_AudioEvent.m_StartCurve.keys[1].time))
					{
						i_AudioEvent.m_AudioEvent.SetVolume(i_AudioEvent.m_StartCurve.Evaluate(m_BlendPower) * m_Volume);
						return;
					}
				}

				// All preconditions fail, volume is at 100% of the container's
				i_AudioEvent.m_AudioEvent.SetVolume(m_Volume);
				return;
			}

			// Power not in range, volume is at 0%
			i_AudioEvent.m_AudioEvent.SetVolume(0);
			if (i_AudioEvent.m_AudioEvent.IsPlaying())
			{
				i_AudioEvent.m_AudioEvent.Stop();
			}
		}

		private bool IsInRange(float i_Value, float i_Min, float i_Max)
		{
			return (i_Value >= i_Min && i_Value <= i_Max);
		}

		private void ResumeSound()
		{
			if(m_ContainAudioSource)
			{
				for (int groupIndex = 0; groupIndex < m_AudioEventGroupList.Count; groupIndex++)
				{
					for (int eventIndex = 0; eventIndex < m_AudioEventGroupList[groupIndex].m_BlendAudioEvents.Count; eventIndex++)
					{
						if (m_AudioEventGroupList[groupIndex].m_BlendAudioEvents[eventIndex].m_AudioEvent != null)
						{
							m_AudioEventGroupList[groupIndex].m_BlendAudioEvents[eventIndex].m_AudioEvent.Play();
						}
					}
				}
			}
			SetPower(m_BlendPower);
		}
	}
}
