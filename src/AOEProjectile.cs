/*
 * Applies area damage as soon as it receives a target: SetTarget moves the object to the target's
 * position, Damage hits each collider on the "Target" layer inside the splash radius, and the
 * object is then destroyed after destroyDelay. ApplyTowerData has to run before SetTarget, because
 * Damage reads the damage value from the stored tower data.
 */
using Enemies.Damage;
using UnityEngine;

public class AOEProjectile : MonoBehaviour, Projectile.IProjectile
{
	/// <summary>
	/// One static buffer shared by all instances; if more than 512 colliders overlap, the rest are
	/// not damaged.
	/// </summary>
	private static readonly Collider[] _cache = new Collider[512];

	[SerializeField] private float destroyDelay, splash;

	private Vector3 targetPosition;
	private GameObject tower;
	private TowerData data;

	public void ApplyTowerData(GameObject tower, TowerData towerData)
	{
		this.tower = tower;
		data = towerData;
	}

	public GameObject GetGameObject()
	{
		return gameObject;
	}

	public void SetTarget(GameObject target)
	{
		targetPosition = target.transform.position;

		transform.position = targetPosition;

		Damage();

		Destroy(this.gameObject, destroyDelay);
	}

	private void Damage()
	{
		int size = Physics.OverlapSphereNonAlloc(targetPosition, splash, _cache, LayerMask.GetMask("Target"));
		for (int i = 0; i < size; i++)
		{
			_cache[i].GetComponentInParent<IDamageReceiver>().Attack(new DamageData { amount = data.AttackDamage, indirectSource = tower, source = gameObject });
		}
	}
}
