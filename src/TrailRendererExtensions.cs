using System.Collections;
using UnityEngine;

public static class TrailRendererExtensions
{
	public static void Reset(this TrailRenderer trail, MonoBehaviour instance)
	{
		instance.StartCoroutine(ResetTrail(trail));
	}

	// this coroutine gets run by whatever calls Reset
	static IEnumerator ResetTrail(TrailRenderer trail)
	{
		float trailTime = trail.time;

		// A zero time clears the drawn trail. Restoring it after the frame ends resumes trailing
		// from the current position.
		trail.time = 0;

		// wait for a frame end
		yield return new WaitForEndOfFrame();

		// restore our time
		trail.time = trailTime;
	}
}
