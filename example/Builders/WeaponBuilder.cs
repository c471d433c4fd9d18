using UnityEngine;
using DraroNor.Core.Weapon;

namespace DraroNor.Example
{
    /// <summary>
    /// Weapon placeholders for the arenas.
    /// </summary>
    public static class WeaponBuilder
    {
        /// <summary>A weapon of type T under parent (an arena being built), at a local position,
        /// lying loose (status 1). Its own body is the drag point (what a throw pushes); the hit box
        /// is off until the weapon is held or thrown.</summary>
        public static T Add<T>(Transform parent, int identifier, Vector3 localPosition) where T : BaseWeapon
        {
            GameObject go = World.Child(parent, typeof(T).Name + identifier, localPosition);
            go.layer = BaseWeapon.LAYER_NO_COLLISION_PROPS;
            T w = go.AddComponent<T>();
            w.identifier = identifier;
            w.status = 1;
            w.damage = 200;
            w.pickRange = 2f;
            w.draggingPoint = go.AddComponent<Rigidbody>();
            w.shell = go.AddComponent<BoxCollider>();
            w.draggingBall = World.Child(go.transform, "Ball", new Vector3(0, 0.3f, 0));
            w.mixedPhysicalPart = World.Child(go.transform, "Physical", Vector3.zero);
            w.mixedPhysicalPart.AddComponent<BoxCollider>().enabled = false;

            GameObject box = World.Child(go.transform, "CBox", new Vector3(0, 0.5f, 0));
            box.AddComponent<BoxCollider>();
            // A throw weapon is carried over the head; the others sit in the right hand.
            if (w is ThrowWeapon)
            {
                ThrowCBox tc = box.AddComponent<ThrowCBox>();
                tc.rig = w.draggingPoint;
                w.cbox = tc;
                w.setupPosition = new Vector3(0, 1.1f, 0.2f);
            }
            else
            {
                w.cbox = box.AddComponent<MeleeCBox>();
                w.setupPosition = new Vector3(0, -0.55f, 0);
            }
            w.cbox.damage = w.damage;
            w.cbox.sound = box.AddComponent<AudioSource>();
            w.cbox.sound_1_player = new AudioClip();
            w.cbox.sound_2_unMetal = new AudioClip();
            w.cbox.sound_3_Metal = new AudioClip();
            w.cbox.hitCharacterParticlePrefab = FighterBuilder.HitParticlePrefab;
            w.cbox.hitOtherParticlePrefab = FighterBuilder.HitParticlePrefab;
            box.SetActive(false);

            if (w is DualWeapon dual)
            {
                dual.offhandSetupPosition = w.setupPosition;
            }
            if (w is LaserSword sword)
            {
                sword.swordpart = World.Child(go.transform, "Blade", new Vector3(0, 1f, 0));
                sword.swordpart.SetActive(false);
            }
            return w;
        }
    }
}
