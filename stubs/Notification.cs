// Stand-in for the phone's notification service: there is none here, so starting it prints one line.
using UnityEngine;

public static class Notification
{
	public static void StartService() { Debug.Log("Notification: service started"); }
}
