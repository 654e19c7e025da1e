/*
 * Tracks the grid cell of "BuildingGround" that the mouse points at, and shows a preview snapped
 * to that cell when no "Building" collider occupies it. Each Update casts a ray from the camera
 * through the mouse. It re-evaluates only when the hit leaves the stored cell or the ray has just
 * started hitting again. It then stores the cell, probes it for buildings, and either hides the
 * preview or moves it onto the ground point found by a downward ray. IsValidBuildingPlacement and
 * CurrentBuildingPlacementPosition expose the result.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BuildingGridDetector : MonoBehaviour
{
	private Camera camera;
	private LayerMask groundLayer;
	private LayerMask buildingMask;

	/// <summary>
	/// Starting far outside any real coordinate makes Gridchange report a change for the first hit.
	/// </summary>
	private int gridX = int.MaxValue, gridY = int.MaxValue;

	public static readonly int GRIDSIZE = 1;

	[SerializeField] private GameObject preview;
	[SerializeField] private bool debugVisuals;

	private InputActions inputs;

	public GameObject Preview
	{
		get => preview;
		private set => preview = value;
	}

	public bool IsValidBuildingPlacement { get; private set; }
	public Vector3 CurrentBuildingPlacementPosition => preview.transform.position;

	private bool displaying;
	private bool hasHitPrevious;

	private void Awake()
	{
		camera = Camera.main;
		inputs = new InputActions();
		groundLayer = LayerMask.GetMask("BuildingGround");
		buildingMask = LayerMask.GetMask("Building");
	}

	private void OnEnable()
	{
		inputs.Enable();
		displaying = false;
		hasHitPrevious = false;
	}

	private void OnDisable()
	{
		inputs.Disable();
		StopPreviewDisplay();
	}

	private void Update()
	{
		if (enabled == false)
		{
			return;
		}

		//Raycasting
		// This is where the ray's have to be based on, i.e. the mouse.y is the z-axis
		Ray r = camera.ScreenPointToRay(inputs.Building.MousePosition.ReadValue<Vector2>());
		bool hit = Physics.Raycast(r, out RaycastHit hitInfo, 100, groundLayer.value);

		if (hit == false)
		{
			StopPreviewDisplay();
			hasHitPrevious = hit;
			return;
		}

		float x = hitInfo.point.x, y = hitInfo.point.z;

		if (debugVisuals)
		{
			Debug.DrawLine(camera.transform.position, hitInfo.point, Color.red);
			Debug.DrawRay(camera.transform.position, r.direction, Color.blue);
			Debug.DrawLine(hitInfo.point, BuildingRayOrigin(x, y, hitInfo.point.y), Color.green);
			ClampToGrid(x, true);
		}

		// Needed because a miss hides the preview but keeps gridX/gridY; without this, returning
		// to the same cell would leave the preview hidden.
		bool justHit = hit && !hasHitPrevious;
		hasHitPrevious = hit;

		if (!justHit && !Gridchange(x, y))
		{
			return;
		}
		gridX = ClampToGrid(x);
		gridY = ClampToGrid(y);

		if (DetectBuilding(x, y))
		{
			StopPreviewDisplay();
			return;
		}

		StartPreviewDisplay(x, y);
	}

	private bool Gridchange(float x, float y)
	{
		// A point counts as inside the stored cell while it lies between gridX and gridX +
		// GRIDSIZE, with Epsilon slack at both edges.
		if (x > (gridX + GRIDSIZE + Mathf.Epsilon) || x < (gridX - Mathf.Epsilon))
		{
			return true;
		}
		if ((y > gridY + GRIDSIZE + Mathf.Epsilon || y < gridY - Mathf.Epsilon))
		{
			return true;
		}
		return false;
	}

	private static int ClampToGrid(float f, bool log = false)
	{
		// Returns the cell's lower corner; C# % keeps the sign, so negative input is shifted up.
		// With GRIDSIZE 1, 2.3 gives i = 0.3 and the result is 2, while -2.3 gives i = -0.3 + 1 =
		// 0.7 and the result is -3.
		float i = f % GRIDSIZE;
		if (f < 0)
		{
			i += GRIDSIZE;
		}

		if(log)
		{
			Debug.Log($"{f.ToString("0.00")} | {i.ToString("0.00")} | {Mathf.RoundToInt(f - i)}");
		}

		return Mathf.RoundToInt(f - i);
	}


	private bool DetectBuilding(float gx, float gy)
	{
		// Casts upward from y = -10 below the cell centre for 100 units, so any Building collider
		// over that centre within that span marks the cell occupied.
		return Physics.Raycast(BuildingRayOrigin(gx, gy, -10), Vector3.up, out _, 100, buildingMask.value);
	}

	public void StopPreviewDisplay()
	{
		// Cleared even when nothing was shown, so callers never see a stale valid placement after
		// a miss.
		IsValidBuildingPlacement = false;
		if (displaying == false)
		{
			return;
		}

		displaying = false;
		Preview.SetActive(false);
	}

	private void StartPreviewDisplay(float gx, float gy)
	{
		if (displaying == false)
		{
			displaying = true;
			Preview.SetActive(true);
		}

		IsValidBuildingPlacement = true;
		MovePreviewDisplay(gx, gy);
	}

	private void MovePreviewDisplay(float gx, float gy)
	{
		Preview.transform.position = GetBuildingOrigin(gx, gy);
	}

	private static Vector3 BuildingRayOrigin(float gx, float gy, float height = -10)
	{
		gx = ClampToGrid(gx);
		gy = ClampToGrid(gy);

		// Half a cell is added on both axes to reach the cell centre from its corner.
		return new Vector3(gx + GRIDSIZE / 2f, height, gy + GRIDSIZE / 2f);
	}

	public Vector3 GetBuildingOrigin(float gx, float gy)
	{
		// The downward ray runs from y = 20 for 30 units, so ground must lie between y = 20 and y
		// = -10 or this throws.
		Vector3 pos = BuildingRayOrigin(gx, gy, 20);

		// Raycast the coordinates and return the hit position.
		bool hit = Physics.Raycast(pos, Vector3.down, out RaycastHit info, 30, groundLayer.value);
		if (hit == false)
		{
			Debug.DrawRay(pos, Vector3.down * 30, Color.red, 300f);
			throw new Exception($"Err in Grid at {gx} {gy}.");
		}

		return info.point;
	}

	public void SwitchPreview(GameObject newPreview)
	{
		// The new preview inherits the old preview's position and visibility; the old one is
		// destroyed, so the caller hands the new object over.
		if(displaying)
		{
			newPreview.transform.position = Preview.transform.position;
			newPreview.SetActive(true);
		}
		else
		{
			newPreview.SetActive(false);
		}

		if (Preview != null)
		{
			Destroy(Preview);
		}
		Preview = newPreview;
	}
}
