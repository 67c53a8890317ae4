// A stand-in for the Fabric audio middleware runtime (its EventManager), as src/Fabric/SoundPack/Engine.cs calls it.
// It plays no sound: it keeps, per event name, whether the event is playing and the last volume, pitch and
// parameter values (such as the engine "rpm" and "load") that were posted, so a caller's effect can be seen.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
	public enum EventAction
	{
		PlaySound,
		StopSound,
		SetVolume,
		SetPitch,
		StopAll
	}

	public class EventManager
	{
		/// <summary>
		/// State of one event, as the posts so far have left it.
		/// </summary>
		public class EventState
		{
			public bool IsPlaying;
			public float Volume = 1f;
			public float Pitch = 1f;
			public GameObject GameObject;
			public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
		}

		private static EventManager instance;

		public static EventManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new EventManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// Every event posted so far, by event name.
		/// </summary>
		public readonly Dictionary<string, EventState> Events = new Dictionary<string, EventState>();

		public bool PostEvent(string eventName, EventAction eventAction)
		{
			return PostEvent(eventName, eventAction, null, null);
		}

		public bool PostEvent(string eventName, EventAction eventAction, GameObject parentGameObject)
		{
			return PostEvent(eventName, eventAction, null, parentGameObject);
		}

		public bool PostEvent(string eventName, EventAction eventAction, object parameter, GameObject parentGameObject)
		{
			EventState state = GetState(eventName);
			if (parentGameObject != null)
			{
				state.GameObject = parentGameObject;
			}
			switch (eventAction)
			{
				case EventAction.PlaySound:
					state.IsPlaying = true;
					break;
				case EventAction.StopSound:
				case EventAction.StopAll:
					state.IsPlaying = false;
					break;
				case EventAction.SetVolume:
					state.Volume = System.Convert.ToSingle(parameter);
					break;
				case EventAction.SetPitch:
					state.Pitch = System.Convert.ToSingle(parameter);
					break;
			}
			return true;
		}

		public bool SetParameter(string eventName, string parameterName, float value, GameObject parentGameObject)
		{
			EventState state = GetState(eventName);
			if (parentGameObject != null)
			{
				state.GameObject = parentGameObject;
			}
			state.Parameters[parameterName] = value;
			return true;
		}

		private EventState GetState(string eventName)
		{
			EventState state;
			if (!Events.TryGetValue(eventName, out state))
			{
				state = new EventState();
				Events[eventName] = state;
			}
			return state;
		}
	}
}
