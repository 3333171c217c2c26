/*
 * Serializable holder for a single device ID string, empty by default.
 */
using System;

[Serializable]
public class CloudKey
{
	public string deviceID = string.Empty;
}
