/*
 * Asset pairing enemy types with integer modifiers that WaveSpawner adds to each type's spawn
 * count. OnEnable and Reset rebuild the modifiers as zeros, one per enemy. Increment and Decrement
 * change a single entry, and Decrement stops at zero.
 */
using UnityEngine;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "WaveModificationData", menuName = "Assets/Wave Modification Data")]
public class WaveModificationData : ScriptableObject
{
	[SerializeField] private float timeBetweenWaves;
	[SerializeField] private EnemyData[] enemies;

	/// <summary>
	/// Not serialized, so the modifiers exist only at runtime; indices must lie within the enemies
	/// array.
	/// </summary>
	private int[] modifiers;

	public EnemyData[] Enemies
	{
		get => enemies;
		private set => enemies = value;
	}

	public float TimeBetweenWaves
	{
		get => timeBetweenWaves;
		set => timeBetweenWaves = value;
	}

	public int this[int key] { get => modifiers[key]; }

	private void OnEnable()
	{
		Reset();
	}

	public void Reset()
	{
		modifiers = new int[enemies.Length];
	}

	public int Increment(int i)
	{
		modifiers[i]++;
		return modifiers[i];
	}

	public int Decrement(int i)
	{
		if (modifiers[i] > 0)
		{
			modifiers[i]--;
		}
		return modifiers[i];
	}
}
