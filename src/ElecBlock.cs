/*
 * On trigger entry, calls BeAttack(0, false, 99999) on the entering collider's Hurtable. On a
 * successful hit, it spawns the particle at the collider's closest point to this block, optionally
 * pinned to particleY, and restarts the sound.
 */
using UnityEngine;
using MyCustomize;
using DraroNor;
using DraroNor.Core;

public class ElecBlock : MonoBehaviour {
	public GameObject hitCharacterParticlePrefab;
	public AudioSource sound;
	public bool lockParticleY;
	public float particleY;
	void OnTriggerEnter(Collider collision) {
		OnTriggerEnterInner(collision);
	}
	protected virtual void OnTriggerEnterInner(Collider collision) {
		if (collision == null) {
			return;
		}

		Hurtable hurtable = collision.GetComponent<Hurtable>();
		if (hurtable != null) {
			
			bool hitSuccess = hurtable.BeAttack (0, false, 99999.0F); 
			if (hitSuccess) {
			}
			if (hitSuccess) {
				if (hitCharacterParticlePrefab != null) {
					Vector3 pos = collision.ClosestPointOnBounds (base.transform.position);
					GameObject obj = Instantiate (hitCharacterParticlePrefab);
					if (lockParticleY) {
						pos.y = particleY;
					}
					obj.transform.localPosition = pos;
					sound.Stop ();
					PlayerSetting settings = PlayerSetting.GetSettings ();
					// effectSound is a percentage, so 80 gives volume 0.8; the sound plays only
					// when a particle prefab is set.
					sound.volume = (float)settings.effectSound / 100.0F;
					sound.Play ();
				}
			}
		}
	}
}
