/*
 * Hit box for thrown objects. When a collider enters, it damages a Hurtable only if the box is off
 * cooldown and its rigidbody is moving fast enough, then plays hit effects after a successful hit.
 */
using UnityEngine;

public class ThrowCBox : MeleeCBox
{
    public Rigidbody rig;
    override protected void OnTriggerEnterInner(Collider collision)
    {
        if (collision == null)
        {
            return;
        }
        // A positive timeCount blocks hits; it is set to 1.5 only after a hit when a particle
        // prefab is present.
        if (this.timeCount > 0)
        {
            return;
        }
        DraroNor.Core.Hurtable ch = collision.GetComponent<DraroNor.Core.Hurtable>();
        if (ch != null)
        {
            // A speed below 3 deals no damage; for example, a box sliding at 2 units per second
            // does nothing.
            if (Vector3.Distance(rig.velocity, Vector3.zero) < 3)
            {
                return;
            }
            bool hitted = ch.BeAttack(playerCode, false, damage);
            if (hitted)
            {
                // Cooldown, particles, sound and flashing all sit inside this check, so without a
                // particle prefab a hit still deals damage but starts no cooldown.
                if (hitCharacterParticlePrefab != null)
                {
                    timeCount = 1.5f;
                    // 人撞人粒子特效
                    Vector3 pointOnBound = collision.ClosestPointOnBounds(transform.position);
                    GameObject go = Instantiate(hitCharacterParticlePrefab) as GameObject;
                    go.transform.localPosition = pointOnBound;

                    sound.Stop();
                    sound.clip = sound_1_player;
                    // Volume is recomputed from the effect setting on every hit.
                    sound.volume = DraroNor.PlayerSetting.GetSettings().effectSound / 100f;
                    sound.Play();

                    // Flashing and emoji reactions apply only when the target is a MixedCharacter.
                    DraroNor.Core.Character.MixedCharacter character = ch.gameObject.GetComponent<DraroNor.Core.Character.MixedCharacter>();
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
