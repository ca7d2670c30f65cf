/*
 * Acts as a one-shot mine: the first collider whose object or parents carry an IDamageable sets it
 * off, spawning a timed explosion effect and removing the mine. Damage is applied only if the tank
 * root's child named Ball is inactive. Colliders without an IDamageable are ignored, and the mine
 * stays armed.
 */
using UnityEngine;

namespace Core.PowerUps
{
    /// <summary>
    /// Бомба-мина, которая взрывает танк
    /// </summary>
    public class Bomb : MonoBehaviour
    {
        /// <summary>
        /// префаб взрыва
        /// </summary>
        [SerializeField]
        private GameObject _explPref;
        /// <summary>
        /// Наносимый урон;
        /// </summary>
        [SerializeField]
        private float _damage = 40;
        /// <summary>
        /// Время жизни взрыва
        /// </summary>
        [SerializeField]
        private float _explLifeTime = 3f;

        /// <summary>
        /// Наносим урон
        /// </summary>
        /// <param name="c">collider</param>
        private void OnTriggerEnter(Collider c)
        {
            IDamageable dmgb = c.GetComponentInParent<IDamageable>();
            // Colliders with no IDamageable on them or their parents leave the mine untouched.
            if (dmgb == null)
                return;

            var expl = Instantiate(_explPref, transform.position, transform.rotation);
            Destroy(expl, _explLifeTime);

            // The hit object's root must have a child named Ball; while that child is active the
            // explosion still happens but no damage is dealt.
            if (!c.transform.root.FindChild("Ball").gameObject.activeSelf)
                dmgb.Damage(_damage);
            // Deactivating first stops further triggers right away, since Destroy only removes the
            // object at the end of the frame.
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}
