using System;
using System.Collections;
using UnityEngine;

public class Tower : MonoBehaviour
{

	[SerializeField] private TowerData data;

	// Cooldown timer
	private float cooldown;

	// Target
	private GameObject target;
	private LayerMask targetLayer;

	// Reusable collision buffer for OverlapSphereNonAlloc
	private static Collider[] _hits = new Collider[2048];

	// Cached values
	private Vector3 position;

	// Animations.
	[SerializeField] private bool hasAnimator;
	private Animator animator;
	private static readonly int ATTACK_TRIGGER = Animator.StringToHash("Attack");

	public TowerData Data {
		get => data;
		set => data = value;
	}

	public int Level => level;
	public float Range => data.AttackRange;
	public float AttackCooldown => data.AttackCooldown;
	public float Damage => data.AttackDamage;

	private int level = 1;

	private void Awake () {
		targetLayer = LayerMask.GetMask("Target");
		// The position is cached once here, so all range checks and target searches use where the
		// tower stood at Awake.
		position = transform.position;
	}

	private void Start () {
		animator = GetComponentInChildren<Animator>();
		// This overrides the serialized value, so only an Animator actually present enables the
		// trigger.
		hasAnimator = animator != null;
	}

	// Called once per fixed timestep
	private void FixedUpdate () {
		// Update cooldown
		if (cooldown > 0f) {
			cooldown -= Time.fixedDeltaTime;
		}

		// With no target found, the cooldown stays at or below zero, so a search runs every fixed
		// step until an enemy enters range.
		if (cooldown <= 0f) {
			TryAttack();
		}
	}

	private void TryAttack () {
		// A destroyed target compares equal to null through Unity's operator, so it is replaced
		// here.
		if (target == null || Vector3.Distance(target.transform.position, position) > data.AttackRange) {
			// Find a new target
			if (!FindTargetClosest(out target)) {
				// Did not find any enemies to target.
				return;
			}
		}

		// Attack the current target
		LaunchAttack();
	}

	// Finds the closest enemy in the target layer within the tower's range.
	private bool FindTargetClosest (out GameObject closestTarget) {
		// Check for enemies in range
		int hitCount = Physics.OverlapSphereNonAlloc(
			position, data.AttackRange, _hits, targetLayer.value);

		// Find the closest
		float closestDist = float.MaxValue;
		int closestIdx = -1;
		for (int i = 0; i < hitCount; i ++) {
			float dist = Vector3.Distance(position, _hits[i].transform.position);
			if (dist < closestDist) {
				closestIdx = i;
				closestDist = dist;
			}
		}

		if (closestIdx == -1) {
			closestTarget = null;
			return false;
		}

		// Found the closest enemy!
		closestTarget = _hits[closestIdx].gameObject;
		return true;
	}

	private void LaunchAttack () {
		// Start cooldown
		cooldown = data.AttackCooldown;

		// Animate attack.
		if (hasAnimator) {
			animator.SetTrigger(ATTACK_TRIGGER);
		}

		// Choose to immediately spawn a projectile, or wait until the "launch" frame of the animation.
		if (data.ProjectileSpawnDelay > 0) {
			// Delay projectile spawn
			StartCoroutine(DelayedProjectile(target));
		} else {
			// Spawn immediately
			LaunchProjectile(target);
		}
	}

	private IEnumerator DelayedProjectile (GameObject projectileTarget) {
		// Wait for the cast time
		yield return new WaitForSeconds(data.ProjectileSpawnDelay);
		// If there is no target specified
		if (projectileTarget == null) {
			// Attempt to find a new target
			if (!FindTargetClosest(out projectileTarget)) {
				// Didn't find any enemies in range.
				yield break;
			}
		}

		// Launch the delayed projectile at the chosen target.
		LaunchProjectile(projectileTarget);
	}

	private void LaunchProjectile (GameObject projectileTarget) {
		// Spawn the projectile
		GameObject proj = Instantiate(data.Projectile);
		// Offset the source.
		proj.transform.localPosition = transform.position + data.ProjectileOffset;

		// Get Projectile component
		var projectile = proj.GetComponent<Projectile.IProjectile>();
		// Apply tower data to projectile
		projectile.ApplyTowerData(gameObject, data);
		// Set target
		projectile.SetTarget(projectileTarget);
	}

}
