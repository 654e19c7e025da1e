/*
 * Spawns the assigned Wave's prefabs in list order at this object's position, starting wave 1 from
 * Start. Each SpawnEnemy run waits a random delay between minWait and maxWait, instantiates the
 * next prefab, and starts another run until the list ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
	public float
		minWait = 0.1f,
		maxWait = 0.4f;

	public Wave wave;

	private int _nextSpawn;
	public bool drawPaths = true;
	private List<Path> _differentPaths;

	private GameState _gameState;

	private void Start()
	{
		_gameState = GameState.Instance;
		StartWave(1);
	}

	public void StartWave(int waveIndex)
	{
		_nextSpawn = 0;
		StartCoroutine(SpawnEnemy());
	}

	/// <summary>
	/// Enemy-Instantiantor
	/// </summary>
	private IEnumerator SpawnEnemy()
	{
		yield return new WaitForSeconds(Random.Range(minWait, maxWait));
		Instantiate(wave.enemies[_nextSpawn], transform.position, Quaternion.identity);
		_nextSpawn++;
		if (_nextSpawn < wave.enemies.Count)
		{
			StartCoroutine(SpawnEnemy());
		}
	}
}
