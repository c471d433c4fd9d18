/*
 * Hit box for a fist. When its trigger touches a collider with a Hurtable component, it attacks
 * using this box's player code and damage. On a successful hit it spawns a particle at the nearest
 * contact point, plays the hit sound at the effect volume, and makes the struck character flash
 * and react with its emoji.
 */
using DraroNor;
using DraroNor.Core;
using DraroNor.Core.Character;
using UnityEngine;

/*原本武器沒有BOX COLLIDER所以沒有TRIGGER ENTER，要為拳套增加新的TRIGGER ENTER*/
public class FistCBox : MonoBehaviour 
{
    public byte playerCode = 0;
    public float damage;
    public AudioSource sound;
    public Object hitCharacterParticlePrefab;

    void Start ()
    {
		
	}

    void Update()
    {
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision == null) return;

        Hurtable hurtable = collision.GetComponent<Hurtable>();
        if (hurtable != null)
        {
            bool result = hurtable.BeAttack(playerCode, true, damage);
            if (result)
            {
                //創建打擊粒子效果
                if (hitCharacterParticlePrefab != null)
                {
                    // ClosestPointOnBounds uses the struck collider's bounding box, so the
                    // particle appears on that box's surface nearest the fist.
                    Vector3 contactPoint = collision.ClosestPointOnBounds(transform.position);
                    GameObject particle = Instantiate(hitCharacterParticlePrefab) as GameObject;
                    particle.transform.localPosition = contactPoint;

                    // The sound and the flash run only when a particle prefab is set, because they
                    // sit inside the same check.
                    var settings = PlayerSetting.GetSettings();
                    sound.volume = settings.effectSound / 100f;
                    sound.Play();

                    var character = hurtable.gameObject.GetComponent<MixedCharacter>();

                    if (character != null)
                    {
                        character.FlashingBody();

                        if (character.emojis != null)
                        {
                            character.emojis.OnHit();
                        }
                    }

                }
            }
        }
    }
}
