/*
 * When a collider with a Hurtable enters this trigger, calls its BeAttack with a value of 99999.
 */
using UnityEngine;
using DraroNor.Core;

public class KillBlock : MonoBehaviour
{

    public KillBlock()
    {
    }

    void OnTriggerEnter(Collider collision)
    {
        OnTriggerEnterInner(collision);
    }

    /// <summary>
    /// This is virtual, so subclasses can replace the reaction while OnTriggerEnter keeps
    /// forwarding to it.
    /// </summary>
    protected virtual void OnTriggerEnterInner(Collider collision)
    {
        if (collision == null) { return; }
        Hurtable hurtable = collision.GetComponent<Hurtable>();
        if (hurtable != null)
        {
            hurtable.BeAttack(0, false, 99999f);
        }
    }

}
