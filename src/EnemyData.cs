/*
 * Enemy asset holding speed, price, goal damage, kill reward and visuals, and computing stats
 * scaled by wave. Health, spawn count and armor are each their base value plus the scale factor
 * times the wave, truncated to int; for example, baseHealth 50 with healthScaleFactor 5 at wave 3
 * gives 65.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyData", menuName = "Assets/Enemy Data")]
public class EnemyData : ScriptableObject
{
	[Header("Attributes")]
	[Range(1, 5)]
	public float moveSpeed = 2f;
	public int price = 100;
	public int damageOnGoal = 10;
	public int moneyRewardOnKill = 10;

	[SerializeField] private int baseHealth = 50;
	[SerializeField] private float healthScaleFactor = 5;
	[SerializeField] private int baseSpawnCount = 50;
	[SerializeField] private float spawnCountScaleFactor = 5;
	[SerializeField] private int baseArmor = 0;
	[SerializeField] private float armorScaleFactor;

	[Header("Visual")]
	[SerializeField] private RectTransform icon;
	[SerializeField] private GameObject model;

	[Header("Other")]
	[SerializeField] private string displayName;

	public RectTransform Icon
	{
		get => icon;
		set => icon = value;
	}

	/// <summary>
	/// Falls back to the asset's own name when no display name is set.
	/// </summary>
	public string Name => string.IsNullOrEmpty(displayName) ? name : displayName;
	public GameObject Model => model;

	public int GetHealth(int wave) => baseHealth + (int)(healthScaleFactor * wave);
	public int GetSpawnCount(int wave) => baseSpawnCount + (int)(spawnCountScaleFactor * wave);
	public int GetArmor(int wave) => baseArmor + (int)(armorScaleFactor * wave);
}
