/*
 * Scales the object uniformly to its camera's orthographic size every frame, edit mode included,
 * skipping a zero size.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OrthographicSizeFollower : MonoBehaviour
{
	public Camera camera;

	void LateUpdate()
	{
		if (camera != null && camera.orthographicSize != 0)
		{
			transform.localScale = Vector3.one * camera.orthographicSize;
		}
	}
}
