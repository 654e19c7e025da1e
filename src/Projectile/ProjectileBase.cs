/*
 * Defines a projectile's tunable stats and the behaviour that flies it. While currentTarget
 * exists, Update homes toward it, moves at most the remaining distance, and hits once within the
 * impact threshold. When the target is gone, the projectile turns toward the ground and keeps
 * moving. A hit either sends DamageData to an IDamageReceiver on the target's parent or destroys
 * the target, and it spends one of remainingHits. When hits or damage reach zero or the projectile
 * falls below y -5, the next Update destroys it.
 */
using UnityEngine;
using JetBrains.Annotations;
using Enemies.Damage;
using System;

namespace Projectile
{
    [Serializable]
    public class ProjectileData
    {
        // just for referencing what towers have shot projectiles
        [CanBeNull]
        public GameObject shooter;
        /// <summary>
        /// Multiplies speed to get world units per second, so speed 1 moves 10 units per second.
        /// </summary>
        public const float DEFAULT_SPEED_FACTOR = 10f;
        public float speed = 1f;
        public float rotationSpeed = 3f;
        /// <summary>
        /// Mathf.Epsilon effectively needs the gap closed to zero. This is reachable because Seek
        /// clamps the step to the distance.
        /// </summary>
        public float impactDistanceThreshold = Mathf.Epsilon;
        public int damage = 1;
        public int remainingHits = 1;
    }
    
    public class ProjectileBase : MonoBehaviour, IProjectile
    {
        [SerializeField] private ProjectileData data;
        [SerializeField] private GameObject currentTarget;

        public void SetTarget(GameObject target)
        {
            currentTarget = target;
            // Faces the target at once, so the first step already heads toward it.
            transform.rotation = Quaternion.LookRotation(target.transform.position - transform.position, Vector3.up);
        }

        public ProjectileData GetData()
        {
            return data;
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public void ApplyTowerData(GameObject tower, TowerData towerData)
        {
            data.shooter = tower;
            data.damage = towerData.AttackDamage;
            // Always resets to a single hit, overriding the serialized value.
            data.remainingHits = 1;
        }

        private void Update()
        {
            // Destroy is deferred, so the rest of this Update must not run this frame.
            if (data.remainingHits <= 0 || data.damage <= 0 || transform.position.y < -5)
            {
                Destroy(gameObject);
                return;
            }
            if (currentTarget)
            {
                float distance = Vector3.Distance(currentTarget.transform.position, transform.position);
                float shift = Seek(distance);
                // Estimates the gap after this frame's move without reading positions again.
                // Example: at distance 0.3 with speed 1 and deltaTime 0.02, the step is 0.2 and
                // 0.1 is left. Next frame the step is clamped to 0.1, leaving 0, so the projectile
                // hits.
                distance -= shift;
                if (distance < data.impactDistanceThreshold)
                {
                    HitTarget();
                }
            }
            else
            {
                // Without a target it bends toward straight down at rotationSpeed while moving
                // forward, so it sinks until the y -5 check removes it.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Vector3.down), Time.deltaTime * data.rotationSpeed);
                transform.Translate(Vector3.forward * (data.speed * ProjectileData.DEFAULT_SPEED_FACTOR * Time.deltaTime));
            }
        }

        private float Seek(float distance)
        {
            if (currentTarget)
            {
                var position = currentTarget.transform.position;
                
                var lookRotation = Quaternion.LookRotation(position - transform.position, Vector3.up);
                
                transform.rotation = lookRotation;
            }
            float shift = Mathf.Min(
                data.speed * ProjectileData.DEFAULT_SPEED_FACTOR * Time.deltaTime,
                distance
            );
            transform.Translate(Vector3.forward * shift);
            return shift;
        }

        private void HitTarget()
        {
            // The receiver is looked up on the target's parent, not on the target object that was
            // aimed at.
            if (currentTarget.transform.parent.TryGetComponent(out IDamageReceiver receiver))
            {
                receiver.Attack(new DamageData()
                {
                    amount = data.damage,
                    source = gameObject,
                    indirectSource = data.shooter
                });
            } else
            {
                // Without a receiver, the target object itself is destroyed.
                Destroy(currentTarget.gameObject);
            }
            // With the single hit that ApplyTowerData sets, this reaches zero, and the next Update
            // destroys the projectile.
            data.remainingHits--;
        }
    }
}
