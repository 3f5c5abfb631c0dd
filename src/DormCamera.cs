/*
 * Sets the camera's field of view and height from screen height at start.
 */
using UnityEngine;

public class DormCamera : MonoBehaviour
{
	void Start ()
	{
		GetComponent<Camera> ().fieldOfView = 12 * MyMonoBehaviour.ScreenHeight * 16 / 18432;
		transform.localPosition = new Vector3 (0, 0.3f * (MyMonoBehaviour.ScreenHeight - 1152) / 384, 0);
	}

}
