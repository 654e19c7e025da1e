/*
 * Each LateUpdate turns the object toward the main camera but keeps only the new X angle, so its
 * own Y and Z rotation are preserved.
 */
using UnityEngine;

public class SpriteAlign : MonoBehaviour
{
	new private Camera camera;


	private void Awake()
	{
		camera = Camera.main;
	}

	private void LateUpdate()
	{
		Vector3 v = transform.rotation.eulerAngles;
		transform.LookAt(camera.transform, Vector3.up);
		v.x = transform.rotation.eulerAngles.x;
		transform.rotation = Quaternion.Euler(v);
	}
}
