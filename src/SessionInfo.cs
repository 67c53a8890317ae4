/*
 * Static counters that persist across scenes: game counts and the session count.
 */
using UnityEngine;

public static class SessionInfo {
	public static int GameCounter = 0;
	public static int GameCounterForAd;
	public static int Session{ get { return Global.SessionsCount; }}
}
