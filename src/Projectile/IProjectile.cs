/*
 * Contract for projectiles: take a target, copy stats from a tower, and expose the projectile's
 * GameObject.
 */
using UnityEngine;

namespace Projectile
{
    public interface IProjectile
    {
        public void SetTarget(GameObject target);
        public void ApplyTowerData(GameObject tower, TowerData towerData);
        public GameObject GetGameObject();
    }
}
