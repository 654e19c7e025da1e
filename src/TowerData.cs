/*
 * Tower asset holding combat values, price and visuals, and building towers in the scene.
 * CreateTowerObject makes a GameObject on the "Building" layer, the layer that
 * BuildingGridDetector's occupancy ray looks for, with a capsule collider. It parents the model
 * under it when one is set and attaches a Tower whose Data is this asset. CreateTowerModel
 * instantiates the model and sets the preview flag on its TowerModel, if it has one.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "TowerData", menuName = "Assets/Tower Data")]
public class TowerData : ScriptableObject
{
	[Header("Combat Data")]
	[SerializeField] private float attackCooldown = 1f;
	[SerializeField] private float attackRange = 5f;
	[SerializeField] private int attackDamage;
	[SerializeField] private int price = 100;

	[Header("Visual")]
	[SerializeField] private GameObject model;
	[SerializeField] private RectTransform icon;
	[SerializeField] private GameObject projectile;
	[SerializeField] private Vector3 projectileOffset;
	[SerializeField] private float projectileSpawnDelay;

	[Header("Other")]
	[SerializeField] private string displayName;

	public float AttackCooldown => attackCooldown;
	public float AttackRange => attackRange;
	public int AttackDamage => attackDamage;
	public int Price => price;

	public RectTransform Icon => icon;
	public GameObject Projectile => projectile;
	public Vector3 ProjectileOffset => projectileOffset;
	public float ProjectileSpawnDelay => projectileSpawnDelay;

	public string Name => string.IsNullOrEmpty(displayName) ? name : displayName;

	public GameObject CreateTowerObject(Vector3 pos)
	{
		GameObject g = new GameObject(name);
		g.layer = LayerMask.NameToLayer("Building");
		g.transform.position = pos;

		CapsuleCollider c = g.AddComponent<CapsuleCollider>();
		// With GRIDSIZE 1 the radius is 0.4, so the capsule's 0.8 diameter fits inside one cell.
		c.radius = BuildingGridDetector.GRIDSIZE * 0.4f;
		c.center = Vector3.up * 0.4f;

		if (model != null)
		{
			CreateTowerModel(false, g.transform);
		}

		g.AddComponent<Tower>().Data = this;

		return g;
	}

	public GameObject CreateTowerModel(bool isPreview = false, Transform parent = null)
	{
		// model must be set here; CreateTowerObject checks for that, but direct callers have to
		// ensure it themselves.
		GameObject m = Instantiate(model, parent);

		var tm = m.GetComponent<TowerModel>();
		if (tm != null)
		{
			tm.IsPreview = isPreview;
		}
		return m;
	}
}
