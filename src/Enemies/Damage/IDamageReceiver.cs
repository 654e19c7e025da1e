using UnityEngine;

namespace Enemies.Damage
{
    public struct DamageData
    {
        public int amount;
        // source is the projectile gameobject
        public GameObject source;
        // indirect source is the tower gameobject
        public GameObject indirectSource;
    }
    
    /// <summary>
    /// ProjectileBase looks for this on the parent of its target to deliver damage.
    /// </summary>
    public interface IDamageReceiver
    {
        public void Attack(DamageData damage);
    }
}
