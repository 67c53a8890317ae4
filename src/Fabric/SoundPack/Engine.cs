/*
 * Static facade over the Fabric EventManager singleton for engine sounds. Start, Stop, SetVolume,
 * SetPitch and StopAll post event actions, while SetRPM and SetLoad set the rpm and load
 * parameters by name. The optional GameObject, null by default, is passed through by every method
 * except StopAll, which takes none.
 */
using UnityEngine;

namespace Fabric.SoundPack
{
	internal static class Engine
	{
		public static void Start(string eventName, GameObject gameObject = null)
		{
			EventManager.Instance.PostEvent(eventName, EventAction.PlaySound, gameObject);
		}

		public static void Stop(string eventName, GameObject gameObject = null)
		{
			EventManager.Instance.PostEvent(eventName, EventAction.StopSound, gameObject);
		}

		public static void SetVolume(string eventName, float volume, GameObject gameObject = null)
		{
			EventManager.Instance.PostEvent(eventName, EventAction.SetVolume, volume, gameObject);
		}

		public static void SetPitch(string eventName, float pitch, GameObject gameObject = null)
		{
			EventManager.Instance.PostEvent(eventName, EventAction.SetPitch, pitch, gameObject);
		}

		public static void StopAll(string eventName)
		{
			EventManager.Instance.PostEvent(eventName, EventAction.StopAll);
		}

		public static void SetRPM(string eventName, float rpm, GameObject gameObject = null)
		{
			EventManager.Instance.SetParameter(eventName, "rpm", rpm, gameObject);
		}

		public static void SetLoad(string eventName, float load, GameObject gameObject = null)
		{
			EventManager.Instance.SetParameter(eventName, "load", load, gameObject);
		}
	}
}
