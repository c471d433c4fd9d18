using UnityEngine;
using DraroNor.Core;

/// <summary>
/// A trigger volume that knocks out whatever Hurtable enters it.
/// </summary>
public class KillBlock : MonoBehaviour
{

    public KillBlock()
    {
    }

    void OnTriggerEnter(Collider collision)
    {
        OntE_inner(collision);
    }

    protected virtual void OntE_inner(Collider collision)
    {
        if (collision == null) { return; }
        Hurtable mf = collision.GetComponent<Hurtable>();
        if (mf != null)
        {
            // A damage of 99999 is meant to exceed any health, so a touch is a knockout.
            mf.BeAttack(0, false, 99999f);
        }
    }

}
