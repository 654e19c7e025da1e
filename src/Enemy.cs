using Enemies.Damage;
using UnityEngine;

[RequireComponent(typeof(EnemyMover))]
public class Enemy : MonoBehaviour, IDamageReceiver
{
	public EnemyData enemyData;

	private float _pathProgress;
	private int _wave = -1;
	private int _health;

	public int Health => _health;
	public float PathProgress => _pathProgress;
	public int Wave
	{
		get => _wave;
		set => _wave = value;
	}
	public Path Path
	{
		set
		{
			_mover.path = value;
		}
	}

	private EnemyMover _mover;

	private GameState _gameState;

	private void Awake()
	{
		_mover = GetComponent<EnemyMover>();
	}

	private void Start()
	{
		// Armor is simply added to health, so both scale with the wave.
		_health = enemyData.GetHealth(Wave) + enemyData.GetArmor(Wave);
		_gameState = GameState.Instance;
	}

	/// <summary>
	/// Cached every frame so others can read progress without recomputing.
	/// </summary>
	private void Update()
	{
		_pathProgress = _mover.GetPathProgress();
	}

	/**
     * Invoked when this enemy reaches the end of its path or dies. This either destroys this object or produces
     * a game over if it reached the journey's end.
     * @params reachedGoal Flag that indicates whether this enemy reached the end of its path
     **/
	public void Kill(bool reachedGoal)
	{
		if (reachedGoal)
		{
			// The LifePoints setter clamps at zero, so the check below catches overshoot.
			_gameState.LifePoints -= enemyData.damageOnGoal;
			if (_gameState.LifePoints <= 0)
			{
				Debug.Log($"GAME OVER! Reached Wave: {_gameState.WaveCount}");
				Util.CloseGame();
			}
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Money is granted once, when health first reaches zero or below.
	/// </summary>
	public void Attack(DamageData damage)
	{
		_health -= damage.amount;
		if (_health <= 0 && _health + damage.amount > 0)
		{
			_gameState.Money += enemyData.moneyRewardOnKill;
			Kill(false);
		}
	}
}
