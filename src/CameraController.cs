/*
 * Pans this rig over the XZ plane while the mouse touches a screen edge, and zooms a child
 * transform with the mouse wheel; both are smoothed with SmoothDamp in LateUpdate. Position is
 * clamped to boundsMin/boundsMax, where the vectors' x maps to world x and y to world z;
 * OnDrawGizmosSelected draws that rectangle. Zoom distance is clamped to zoomLimit, with x as the
 * minimum and y as the maximum. Nothing moves while Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class CameraController : MonoBehaviour
{
	[Header("Move")]
	[SerializeField] private float camSpeed = 1;
	[SerializeField] private Vector2 boundsMin, boundsMax;
	[SerializeField] private float smoothtime;

	[Header("Zoom")]
	[SerializeField] private float zoomDistStep;
	[SerializeField] private Vector2 zoomLimit;
	[SerializeField] private float zoomSmoothTime;
	[SerializeField] private Transform zoomTransform;

	private InputActions inputs;

	private Vector2 pos, posVel;

	/// <summary>
	/// Both start at 0 and are clamped into zoomLimit on the first frame, after which zoomDist
	/// eases toward the limit.
	/// </summary>
	float zoomDist, zoomDistVel, zoomDistDesired;

	private void Awake()
	{
		inputs = new InputActions();
	}

	private void OnEnable()
	{
		inputs.Enable();
	}

	private void OnDisable()
	{
		inputs.Disable();
	}

	private void LateUpdate()
	{
		if (Time.timeScale == 0)
		{
			return;
		}

		Vector2 mousePos = inputs.Building.MousePosition.ReadValue<Vector2>();

		// mousePos is reused as this frame's target offset: -camSpeed·dt at the left or bottom
		// edge, +camSpeed·dt at the right or top edge, otherwise 0. With camSpeed 10 at 60 fps
		// that is about 0.167 units per frame.
		if (mousePos.x <= 0)
		{
			mousePos.x = -camSpeed * Time.deltaTime;
		}
		else if (mousePos.x >= Screen.width - 1)
		{
			mousePos.x = camSpeed * Time.deltaTime;
		}
		else
		{
			mousePos.x = 0;
		}
		if (mousePos.y <= 0)
		{
			mousePos.y = -camSpeed * Time.deltaTime;
		}
		else if (mousePos.y >= Screen.height - 1)
		{
			mousePos.y = camSpeed * Time.deltaTime;
		}
		else
		{
			mousePos.y = 0;
		}

		// Calculate velocity from mouse position
		pos = Vector2.SmoothDamp(pos, mousePos, ref posVel, smoothtime);

		Vector3 transformPosition = transform.position;
		// The smoothed offset is added each frame and the result clamped, so pushing into a bound
		// simply stops at it.
		transformPosition.x = Mathf.Clamp(transformPosition.x + pos.x, boundsMin.x, boundsMax.x);
		transformPosition.z = Mathf.Clamp(transformPosition.z + pos.y, boundsMin.y, boundsMax.y);
		transform.position = transformPosition;

		// Zoom

		float scrollwheelInput = inputs.Building.MouseWheel.ReadValue<float>();
		// Only the sign of the wheel value matters, so each nonzero reading moves the desired
		// distance by exactly one zoomDistStep.
		if (scrollwheelInput > 0)
		{
			zoomDistDesired += zoomDistStep;
		}
		else if (scrollwheelInput < 0)
		{
			zoomDistDesired -= zoomDistStep;
		}

		zoomDistDesired = Mathf.Clamp(zoomDistDesired, zoomLimit.x, zoomLimit.y);

		zoomDist = Mathf.SmoothDamp(zoomDist, zoomDistDesired, ref zoomDistVel, zoomSmoothTime);

		// Offset along zoomTransform's own forward, in its parent's space, so a positive distance
		// moves it the way it faces.
		zoomTransform.localPosition = zoomTransform.localRotation * Vector3.forward * zoomDist;
	}


	private void OnDrawGizmosSelected()
	{
		float y = transform.position.y;
		Gizmos.color = Color.red;
		Gizmos.DrawLine(new Vector3(boundsMin.x, y, boundsMin.y), new Vector3(boundsMax.x, y, boundsMin.y));
		Gizmos.DrawLine(new Vector3(boundsMax.x, y, boundsMin.y), new Vector3(boundsMax.x, y, boundsMax.y));
		Gizmos.DrawLine(new Vector3(boundsMax.x, y, boundsMax.y), new Vector3(boundsMin.x, y, boundsMax.y));
		Gizmos.DrawLine(new Vector3(boundsMin.x, y, boundsMax.y), new Vector3(boundsMin.x, y, boundsMin.y));
	}
}
