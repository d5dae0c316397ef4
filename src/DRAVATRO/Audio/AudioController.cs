/*
 * Finds audio events among this object's children by name and forwards play, stop, pause and state
 * queries to them. Awake builds the table, then disables the component; an unknown ID does nothing
 * or returns false.
 */
using RenneVan;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRAVATRO.Audio
{
	public class AudioController : MonoBehaviour
	{
		public Dictionary<AudioID_Global, AudioEventBase> m_AudioEvents;

		public string m_BankName = string.Empty;

		private void Awake()
		{
			BuildEventsDic();
			// The public methods still work on the built table while disabled.
			this.enabled = false;
		}

		public void Play(AudioID_Global i_ID, Transform i_Transform = null)
		{
			AudioEventBase ae;
			if (m_AudioEvents.TryGetValue(i_ID, out ae))
			{
				ae.Play(i_Transform);
			}
		}

		public void PlayAtTime(AudioID_Global i_ID, Transform i_Transform = null, float i_StartTime = 0)
		{
			AudioEventBase ae;
			if (m_AudioEvents.TryGetValue(i_ID, out ae))
			{
				ae.PlayAtTime(i_Transform,i_StartTime);
			}
		}

		public void Stop(AudioID_Global i_ID)
		{
			AudioEventBase ae;
			if (m_AudioEvents.TryGetValue(i_ID, out ae))
			{
				ae.Stop();
			}
		}

		public void Pause(AudioID_Global i_ID)
		{
			AudioEventBase ae;
			if (m_AudioEvents.TryGetValue(i_ID, out ae))
			{
				ae.Pause();
			}
		}

		public bool IsPlaying(AudioID_Global i_ID)
		{
			AudioEventBase ae;
			if (m_AudioEvents.TryGetValue(i_ID, out ae))
			{
				return ae.IsPlaying();
			}
			return false;
		}

		public bool IsLooping(AudioID_Global i_ID)
		{
			AudioEventBase ae;
			if (m_AudioEvents.TryGetValue(i_ID, out ae))
			{
				return ae.IsLooping();
			}
			return false;
		}

		private void BuildEventsDic()
		{
			if (m_AudioEvents != null)
			{
				m_AudioEvents.Clear();
			}
			else
			{
				m_AudioEvents = new Dictionary<AudioID_Global, AudioEventBase>();
			}

			AudioEventBase[] aeArray = GetComponentsInChildren<AudioEventBase>();

			foreach (AudioEventBase ae in aeArray)
			{
				try
				{
					// Names that are not AudioID_Global members, and repeats of an ID already
					// added, fall into the empty catch, so the first child per ID wins.
					AudioID_Global parsedValue = (AudioID_Global)Enum.Parse(typeof(AudioID_Global), ae.m_EventName);
					m_AudioEvents.Add(parsedValue, ae);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Clears and refills the same dictionary instance.
		/// </summary>
		public void ValueChangeInInspector()
		{
			BuildEventsDic();
		}
	}
}
