/*
 * Trigger hit box for melee weapons: touching a Hurtable attacks it for playerCode with damage,
 * while touching another box on the same layer counts as a weapon clash. A clash starts a 0.8
 * second cooldown on both boxes, and FixedUpdate counts it down.
 */
using UnityEngine;
using DraroNor;
using DraroNor.Core;
using DraroNor.Core.Character;

public class MeleeCBox : MonoBehaviour
{
    public byte playerCode;
    public float damage;
    public Object hitCharacterParticlePrefab;
    public Object hitOtherParticlePrefab;
    public AudioSource sound;
    public AudioClip sound_1_player;
    public AudioClip sound_2_unMetal;
    public AudioClip sound_3_Metal;
    public bool isMetal;
    protected float timeCount;

    // Use this for initialization
    private void Start()
    {
        // Runs once per component, so the damage set in the inspector is cut to 80%: 50 becomes
        // 40.
        damage *= 0.8f;
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void FixedUpdate()
    {
        if (timeCount <= 0)
        {
            return;
        }

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts down in
        // seconds.
        timeCount -= Time.deltaTime;
    }

    // 处理碰撞
    private void OnTriggerEnter(Collider collision)
    {
        OnTriggerEnterInner(collision);
    }

    protected virtual void OnTriggerEnterInner(Collider collision)
    {
        if (collision == null)
        {
            return;
        }

        Hurtable hurtable = collision.GetComponent<Hurtable>();
        if (hurtable != null)
        {
            // Particle, sound and body flash happen only when BeAttack reports a hit and a
            // character particle prefab is set.
            bool beAttack = hurtable.BeAttack(playerCode, true, damage);
            if (beAttack)
            {
                // fly hitparticle
                if (hitCharacterParticlePrefab != null)
                {
                    Vector3 hitpoint = collision.ClosestPointOnBounds(transform.position);
                    GameObject particle = Instantiate(hitCharacterParticlePrefab) as GameObject;
                    particle.transform.localPosition = hitpoint;

                    sound.Stop();
                    sound.clip = sound_1_player;
                    PlayerSetting settings = PlayerSetting.GetSettings();
                    // effectSound is a 0 to 100 setting; a value of 75 gives a volume of 0.75.
                    sound.volume = settings.effectSound / 100f;
                    sound.Play();

                    MixedCharacter character = collision.gameObject.GetComponent<MixedCharacter>();
                    if (character != null)
                    {
                        character.FlashingBody(); // 如果被打到了，闪烁角色身体

                        if(character.emojis!=null)
                        {
                            character.emojis.OnHit();
                        }
                    }
                }
            }
        }
        else if (collision.gameObject.layer == gameObject.layer)
        {
            // Both boxes get the cooldown, so the other box's own trigger call for the same
            // contact returns here, and the pair makes one clash effect, not two.
            if (timeCount > 0)
            {
                return;
            }

            timeCount = 0.8f;
            Vector3 hitpoint = collision.ClosestPointOnBounds(transform.position);
            GameObject particle = Instantiate(hitOtherParticlePrefab) as GameObject;
            particle.transform.localPosition = hitpoint;
            // The other collider is expected to carry a MeleeCBox; its isMetal flag picks the
            // clash clip.
            MeleeCBox item = collision.gameObject.GetComponent<MeleeCBox>();
            item.timeCount = 0.8f;

            PlayerSetting settings = PlayerSetting.GetSettings();
            sound.volume = settings.effectSound / 100f;
            if (item.isMetal)
            {
                sound.Stop();
                sound.clip = sound_3_Metal;
                sound.Play();
            }
            else
            {
                sound.Stop();
                sound.clip = sound_2_unMetal;
                sound.Play();
            }
        }
    }
}
