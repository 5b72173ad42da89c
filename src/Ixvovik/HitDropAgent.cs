/*
 * When hit, optionally plays a slow-motion effect at the hit point and then, after a delay, spawns
 * a physics piece at this object's position and pushes it with an impulse.
 */
using System.Collections;
using UnityEngine;

namespace Ixvovik
{
    public class HitDropAgent : MonoBehaviour
    {
        public GameObject DropPrefab;
        public float DropDelay;
        public float Force=200;

        [Header("慢动作")]
        public bool slowMotion=false;

        [ConditionalHide("slowMotion",true)]
        public GameObject slowParticle = null;
        [ConditionalHide("slowMotion", true)]
        public float SlowDuration = 0.0f;

        public void Drop(Vector3 hitPosition)
        {
            if (slowMotion)
            {
                PlayDropEffect(hitPosition);
            }
            // The spawn is delayed by DropDelay seconds through a coroutine, and the slow-motion
            // effect plays at once.
            StartCoroutine(DropLimbToFlood(hitPosition,DropDelay));
        }

        IEnumerator DropLimbToFlood(Vector3 hitPosition,float delay)
        {
            yield return new WaitForSeconds(delay);

            if (DropPrefab==null)
            {
                Debug.LogError("Drop Limb Prefab  not Found!!!");
                yield break;
            }
                
            GameObject Limb = (GameObject)Instantiate(DropPrefab);
            Limb.transform.position = transform.position;
			Limb.transform.rotation = transform.rotation;

			((MeshRenderer)Limb.GetComponentInChildren(typeof(MeshRenderer))).enabled = true;
			((Rigidbody)Limb.GetComponentInChildren(typeof(Rigidbody))).isKinematic = false;
			((Rigidbody)Limb.GetComponentInChildren(typeof(Rigidbody))).useGravity = true;

            // The direction runs from the world origin through this object, not from the hit
            // point. For example, position (3, 0, 4) gives (0.6, 0, 0.8), and z then becomes 0.48.
            Vector3 direction = Vector3.Normalize(transform.position);

            direction.z *= 0.6f;
			((Rigidbody)Limb.GetComponentInChildren(typeof(Rigidbody))).AddForceAtPosition(direction * Force, Limb.transform.position, ForceMode.Impulse);
        }

        private void PlayDropEffect(Vector3 hitPosition)
        {
           // The particle is taken from the effect pool, placed under this object's parent, and
           // handed back to the pool with a delay of 3.
           GameObject particle= PoolUtils.Spawn(slowParticle,hitPosition, Quaternion.identity, EPoolType.Effect);
            particle.transform.SetParent(transform.parent);
            PoolUtils.Despawn(particle, 3,EPoolType.Effect);

            // Broadcasts "SlowTime" with 0.3 and SlowDuration as arguments to listeners.
            EventDispatcher.SendEvent("SlowTime", 0.3f, SlowDuration);
        }

    }
}
