using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds back an operation the player asks for again too soon (a second tap on the login button).
/// </summary>
public class OpLimit : MonoSingleton<OpLimit>
{
	public enum OpCode
	{
		Login
	}

	// seconds before the same operation may be asked again
	[SerializeField]
	private float interval = 3f;

	private Dictionary<OpCode, float> lastTimes = new Dictionary<OpCode, float> ();

	public static OpLimit GetInstance
	{
		get { return Instance; }
	}

	public bool IsLimit(OpCode code)
	{
		float last;
		if (lastTimes.TryGetValue (code, out last) && Time.time - last < interval)
		{
			Debug.Log ("OpLimit: " + code + " asked again too soon");
			return true;
		}
		lastTimes [code] = Time.time;
		return false;
	}
}
