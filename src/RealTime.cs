/*
 * Exposes time readings that ignore Time.timeScale, so pausing or slow motion does not affect
 * them.
 */
using UnityEngine;

public class RealTime : MonoBehaviour
{
	public static float time
	{
		get
		{
			return Time.unscaledTime;
		}
	}

	public static float deltaTime
	{
		get
		{
			return Time.unscaledDeltaTime;
		}
	}
}
