/*
 * Draws editor gizmo lines in the assigned Path's colour, linking this object's descendant
 * transforms in hierarchy order.
 */
using UnityEngine;

public class PathDrawer : MonoBehaviour
{
	public Path myPath;

	[ExecuteInEditMode]
	private void OnDrawGizmos()
	{
		Gizmos.color = myPath.GetColor();
		Transform[] transformChildren = GetComponentsInChildren<Transform>();
		// Index 0 is this object's own transform, so lines start from the first child.
		for (int i = 1; i < transformChildren.Length - 1; i++)
		{
			Gizmos.DrawLine(transformChildren[i].position, transformChildren[i + 1].position);
		}
	}

}
