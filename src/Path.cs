using UnityEngine;


/// <summary>
/// Path container, created as a ScriptableObject
/// </summary>
[CreateAssetMenu(menuName = "Assets/Path")]
public class Path : ScriptableObject
{
	[SerializeField] private Color _color = Color.red;
	public Vector3[] positions;

	public bool edit = false; // If true a editor will pop up
	public int editorHolderID;

	/// <summary>
	/// Stored values are not recalculated here, so they must match positions.
	/// </summary>
	[SerializeField] private float _pathLength;
	[SerializeField] private float[] _pathDistances;


	public float[] GetPathDistances()
	{
		return _pathDistances;
	}

	public float GetPathLength()
	{
		return _pathLength;
	}

	public Color GetColor()
	{
		return _color;
	}
}
