/*
 * Asset holding the ordered enemy prefabs that EnemySpawner instantiates.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Assets/Wave")]
public class Wave : ScriptableObject
{
	public List<GameObject> enemies;
}
