/*
 * Scene-wide store for money, life points, wave count and round, reached through the static
 * Instance that Awake assigns, so the last one to awaken wins. LifePoints is clamped to
 * 0..MaxLifePoints, and MaxLifePoints to 0..1000. Setting the maximum reassigns LifePoints, so
 * lowering the max from 100 to 60 while holding 80 life leaves 60.
 */
using UnityEngine;

public class GameState : MonoBehaviour
{
	public const string MONEY_SYMBOL = "$";
	private const int MAX_LIFE = 1000;

	[SerializeField] private int money = 120;
	[Range(1, MAX_LIFE)]
	[SerializeField] private int lifePoints = 100;
	[SerializeField] private int maxLifePoints = 100;

	public static GameState Instance { get; private set; }
	public int Round { get; private set; }

	private int currentWave;

	public int Money
	{
		get => money;
		set
		{
			money = value;
		}
	}

	public int LifePoints
	{
		get => lifePoints;
		set
		{
			lifePoints = Mathf.Clamp(value, 0, MaxLifePoints);
		}
	}

	public int MaxLifePoints
	{
		get => maxLifePoints;
		set
		{
			maxLifePoints = Mathf.Clamp(value, 0, MAX_LIFE);
			LifePoints = LifePoints; // Recalculate
		}
	}

	public int WaveCount
	{
		get => currentWave;
		set
		{
			currentWave = value;
		}
	}


	private void Awake()
	{
		Instance = this;
	}

	public void NextRound()
	{
		Round++;
	}

	public void EnableTowerSelection()
	{
		TowerSelection.Instance.enabled = true;
	}

	public void DisableTowerSelection()
	{
		TowerSelection.Instance.Unselect();
		TowerSelection.Instance.enabled = false;
	}
}
