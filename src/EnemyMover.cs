using UnityEngine;

public class EnemyMover : MonoBehaviour
{
	public Path path;
	private int _currentTargetPoint;
	private float _moveSpeed;
	private Vector3 _startingPosition;
	private float _pathLength;

	private void Start()
	{
		_startingPosition = transform.position;
		_moveSpeed = GetComponent<Enemy>().enemyData.moveSpeed;
		_currentTargetPoint = 0;
	}

	private void Update()
	{
		if (path != null)
		{
			//Bewegt Mob auf das Ziel
			float step = _moveSpeed * Time.deltaTime;
			// Moves toward the current waypoint at moveSpeed units per second.
			Vector3 newPos = Vector3.MoveTowards(transform.position, path.positions[_currentTargetPoint], step);

			//Checks if we are close to current target point
			if (Vector3.Distance(transform.position, newPos) < step * 0.9f)
			{
				NextTarget();
			}
			else
			{
				transform.position = newPos;
			}
		}
	}

	private bool CheckIfReachedTarget()
	{
		return Vector3.Distance(this.transform.position, path.positions[_currentTargetPoint]) < 0.001f;
	}

	private void NextTarget()
	{
		_currentTargetPoint++;
		// Past the last waypoint the enemy counts as reaching the goal.
		if (_currentTargetPoint > path.positions.Length - 1)
		{
			/**
             * Enemies will vanish after they reached the end of the target point list
             */
			_currentTargetPoint = path.positions.Length - 1;
			GetComponent<Enemy>().Kill(true);
		}
	}

	#region Path Progress

	/// <summary>
	/// Fraction from 0 to 1 of the route travelled, counting the stretch from the spawn point to
	/// the first waypoint.
	/// </summary>
	public float GetPathProgress()
	{
		float distanceToFirstWaypoint = Vector3.Distance(_startingPosition, path.positions[0]);

		float fullPathLength = path.GetPathLength() + distanceToFirstWaypoint;

		// Relies on the stored distances matching positions; the value at i - 1 is the leg ending
		// at waypoint i.
		float[] waypointDistances = path.GetPathDistances(); // distance between waypoints (not to first)

		float distance = distanceToFirstWaypoint; // distance from startpos to first waypoint

		for (int i = 1; i < _currentTargetPoint + 1; i++) // don't count first waypoint
		{
			distance += waypointDistances[i - 1];
		}

		float targetDistance = Vector3.Distance(transform.position, path.positions[_currentTargetPoint]); // Distance from current to target position

		// Total distance to the current target, minus what is still left to it.
		distance -= targetDistance;

		return distance / fullPathLength; // final result
	}
	#endregion
}
