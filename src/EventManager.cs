using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide events by name: listeners added by EventType (or a TCP message type), triggered with a sender
/// and one datum. Each network peer has its own listeners, as each is its own program (one process plays
/// them all: see the networking stand-in): an event reaches those the running peer added.
/// </summary>
public static class EventManager
{
	private static Dictionary<string, List<Action<object, InfoEventArgs>>> listeners =
		new Dictionary<string, List<Action<object, InfoEventArgs>>> ();

	public static void AddEventListener(EventType type, Action<object, InfoEventArgs> handler)
	{
		AddEventListener (type.ToString (), handler);
	}

	public static void AddEventListener(string type, Action<object, InfoEventArgs> handler)
	{
		type = UnityEngine.Network.player + type;
		List<Action<object, InfoEventArgs>> list;
		if (!listeners.TryGetValue (type, out list))
		{
			list = new List<Action<object, InfoEventArgs>> ();
			listeners [type] = list;
		}
		list.Add (handler);
	}

	public static void TriggerEvent(EventType type, object sender, object data)
	{
		TriggerEvent (type.ToString (), sender, data);
	}

	public static void TriggerEvent(string type, object sender, object data)
	{
		type = UnityEngine.Network.player + type;
		List<Action<object, InfoEventArgs>> list;
		if (!listeners.TryGetValue (type, out list))
		{
			return;
		}
		foreach (Action<object, InfoEventArgs> handler in list.ToArray ())
		{
			// a listener whose object has been destroyed is dropped
			UnityEngine.Object target = handler.Target as UnityEngine.Object;
			if (handler.Target is UnityEngine.Object && target == null)
			{
				list.Remove (handler);
				continue;
			}
			handler (sender, new InfoEventArgs (data));
		}
	}
}
