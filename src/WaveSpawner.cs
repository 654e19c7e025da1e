/*
 * Spawns waves along one Path. LaunchWave, run as a coroutine, goes through the
 * WaveModificationData enemy types in order and spawns each type's wave-scaled count plus its
 * modifier before moving to the next type. Each spawn first waits the current cooldown, which is
 * re-rolled between the min and max bounds at intervals set by recalculateCooldown. SpawnMob
 * places the model at the path's first point and adds an EnemyMover and an Enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class WaveSpawner : MonoBehaviour
{
	[SerializeField] private float mobSpawnCooldownMin = 0.4f;
	[SerializeField] private float mobSpawnCooldownMax = 1.4f;
	[SerializeField] private int recalculateCooldown = 10;
	[SerializeField] private float mobSpawnCooldownCurrent;

	[SerializeField] private Path path;

	private void Awake()
	{
		// Min and Max let the two bounds be entered in either order.
		mobSpawnCooldownCurrent = Random.Range(Mathf.Min(mobSpawnCooldownMin, mobSpawnCooldownMax), Mathf.Max(mobSpawnCooldownMin, mobSpawnCooldownMax));
	}

	public IEnumerator LaunchWave(int waveIndex, WaveModificationData waveModification)
	{
		for (int enemyTypeI = 0; enemyTypeI < waveModification.Enemies.Length; enemyTypeI++)
		{
			EnemyData data = waveModification.Enemies[enemyTypeI];
			int count = data.GetSpawnCount(waveIndex);
			count += waveModification[enemyTypeI];

			// After the decrement, count holds how many remain. For a count of 25 and
			// recalculateCooldown 10, it re-rolls when 20, 10 and 0 remain, which is before spawns
			// 5, 15 and 25. A zero or negative total spawns nothing.
			while (count-- > 0)
			{
				if (count % recalculateCooldown == 0)
				{
					mobSpawnCooldownCurrent = Random.Range(Mathf.Min(mobSpawnCooldownMin, mobSpawnCooldownMax), Mathf.Max(mobSpawnCooldownMin, mobSpawnCooldownMax));
				}
				yield return new WaitForSeconds(mobSpawnCooldownCurrent);
				SpawnMob(data, waveIndex);
			}



		}
	}

	private void SpawnMob(EnemyData data, int waveIndex)
	{
		GameObject g = Instantiate(data.Model, path.positions[0], Quaternion.identity);

		// Adding the mover first satisfies Enemy's RequireComponent, so Enemy's Awake finds this
		// mover with its path set. enemyData and Wave are assigned before Enemy's Start and
		// EnemyMover's Start read them.
		var mover = g.AddComponent<EnemyMover>();
		mover.path = path;

		Enemy e = g.AddComponent<Enemy>();
		e.enemyData = data;
		e.Wave = waveIndex;

	}
}
