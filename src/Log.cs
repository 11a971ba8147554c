/*
 * Sends debug messages to the Unity console through Debug.Log.
 */
using UnityEngine;

public static class Log
{
	public static void LogDebug(string msg)
	{
		Debug.Log(msg);
	}
}
