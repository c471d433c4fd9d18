/*
 * Drives a pickable weapon's physics and collision setup from a numeric status inherited from
 * Draggingable. Each ToBe method stores a status and calls ReflectStatus, which switches this
 * object's colliders, the melee hit box, the optional shell collider and the mixedPhysicalPart,
 * adjusts the draggingPoint body and its joints and the object's layer, and then notifies the
 * callback. Subclasses hook into SetupOnCharacter, RemoveFromCharacter and GetOffhandWeapon when a
 * character equips or drops the weapon.
 */
using DraroNor.Common;
using DraroNor.Core.Character;
using DraroNor.Core.Other;
using System;
using UnityEngine;

namespace DraroNor.Core.Weapon
{
    public class BaseWeapon : Draggingable
    {
        /// <summary>
        /// Unity layer indices assigned by ReflectStatus; they must match the project's layer
        /// settings.
        /// </summary>
        public const int LAYER_DEFAULT = 0;
        public const int LAYER_NO_COLLISION_PROPS = 21;
        public const int LAYER_WEAPONS = 23;
        public const int LAYER_THROWABLE = 24;

        public byte code;
        public WeaponCallback callback;

        public GameObject mixedPhysicalPart;
        public float damage;
        public Collider shell;
        public MeleeCBox cbox;

        public float pickRange;

        public float scaleSupport = 0.01f; // 模型的尺寸是0.01时才是我们需要的，因此要修正

        private void Start()
        {

        }

        /// <summary>
        /// Forces the loose state (1) with notice and then places the weapon at the stored crash
        /// position and rotation in world space. It returns true in every case.
        /// </summary>
        public override bool StatusChangedWhenGroupCrashed()
        {
            status = 1;
            ReflectStatus(false, 0);

            base.transform.position = crashPosition;
            base.transform.eulerAngles = crashRotation;

            return true;
        }

        /// <summary>
        /// Only statuses 1, 3, 4 and 5 change anything; 0 and any other value go straight to the
        /// notice at the end. mixedLayer is read only by status 3, and the other statuses ignore
        /// it.
        /// </summary>
        public void ReflectStatus(bool ignoreNotice, int mixedLayer)
        {
            if (status == 0)
            {
                // 数据为空，不应该发生
            }
            else if (status == 1)
            {
                // Status 1, loose: the weapon collides again as a prop, the hit box is off and the
                // body falls freely.
                Collider[] colliders = base.GetComponents<Collider>();

                base.gameObject.layer = LAYER_NO_COLLISION_PROPS;
                foreach (Collider clider in colliders)
                {
                    clider.enabled = true;
                }

                if (cbox != null)
                {
                    cbox.gameObject.SetActive(false);
                }

                draggingPoint.useGravity = true;
                draggingPoint.isKinematic = false;
                {
                    // Removing every joint on draggingPoint frees it from whatever held it;
                    // Destroy takes effect at the end of the frame, not at once.
                    Joint[] joints = draggingPoint.GetComponents<Joint>();
                    if (joints != null)
                    {
                        for (int k = 0; k < joints.Length; k++)
                        {
                            UnityEngine.Object.Destroy(joints[k]);
                        }
                    }

                    // The part merged into the character goes back to layer 0 with its colliders
                    // off.
                    if (mixedPhysicalPart != null)
                    {
                        mixedPhysicalPart.gameObject.layer = LAYER_DEFAULT;
                        colliders = mixedPhysicalPart.GetComponents<Collider>();
                        foreach (Collider clider in colliders)
                        {
                            clider.enabled = false;
                        }
                    }

                    base.gameObject.transform.parent = null;
                    // Scale is reset to 1 after unparenting, which undoes a local scale such as
                    // the scaleSupport value DualWeapon gives its clone.
                    base.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
            }
            else if (status == 3)
            {
                // Status 3, worn: a FixedJoint on this object ties it to draggingPoint. An
                // existing FixedJoint is reused as it is, without updating its connectedBody.
                FixedJoint joint;
                joint = base.GetComponent<FixedJoint>();
                if (joint == null)
                {
                    joint = base.gameObject.AddComponent<FixedJoint>();
                    joint.connectedBody = draggingPoint;
                }

                if (cbox != null)
                {
                    cbox.gameObject.SetActive(true);
                }

                // The weapon's own colliders go off while the hit box is on, so contact in this
                // state goes through cbox and the mixedPhysicalPart, which takes the caller's
                // layer.
                Collider[] colliders = base.GetComponents<Collider>();
                foreach (Collider clider in colliders)
                {
                    clider.enabled = false;
                }

                base.gameObject.layer = LAYER_NO_COLLISION_PROPS;
                draggingPoint.useGravity = true;
                draggingPoint.isKinematic = false;

                if (mixedPhysicalPart != null)
                {
                    mixedPhysicalPart.gameObject.layer = mixedLayer;
                    colliders = mixedPhysicalPart.GetComponents<Collider>();
                    foreach (Collider clider in colliders)
                    {
                        clider.enabled = true;
                    }
                }
            }
            else if (status == 4)
            {
                // Status 4 is like worn, but the shell collider is off and draggingPoint becomes
                // kinematic, so physics no longer moves it; joints and parent are left as they
                // are.
                if (shell != null)
                {
                    shell.enabled = false;
                }

                if (cbox != null)
                {
                    cbox.gameObject.SetActive(true);
                }

                Collider[] colliders = base.GetComponents<Collider>();
                foreach (Collider clider in colliders)
                {
                    clider.enabled = false;
                }

                base.gameObject.layer = LAYER_NO_COLLISION_PROPS;
                draggingPoint.useGravity = true;
                draggingPoint.isKinematic = true;
            }
            else if (status == 5)
            {
                // Status 5: the weapon goes loose on the throwable layer with its colliders, shell
                // and hit box all on, joints removed and parent cleared; unlike status 1, the
                // scale is not reset.
                if (shell != null)
                {
                    shell.enabled = true;
                }

                if (cbox != null)
                {
                    cbox.gameObject.SetActive(true);
                }

                Collider[] colliders = base.GetComponents<Collider>();
                base.gameObject.layer = LAYER_THROWABLE;
                foreach (Collider clider in colliders)
                {
                    clider.enabled = true;
                }

                draggingPoint.useGravity = true;
                draggingPoint.isKinematic = false;
                {
                    Joint[] joints = draggingPoint.GetComponents<Joint>();
                    if (joints != null)
                    {
                        for (int k = 0; k < joints.Length; k++)
                        {
                            UnityEngine.Object.Destroy(joints[k]);
                        }
                    }

                    base.gameObject.transform.parent = null;
                }
            }

            // Every caller in this file passes false, so these changes always reach the callback;
            // true lets a caller apply a status without notice.
            if (!ignoreNotice && callback != null)
            {
                callback.OnWeaponStatusChanged(this);
            }
        }

        public void ToBeWeared(int mixedLayer)
        {
            status = 3;
            ReflectStatus(false, mixedLayer);
        }

        public void ToBeUnWeared()
        {
            status = 1;
            ReflectStatus(false, 0);
        }

        public void ToBeRised(int mixedLayer)
        {
            status = 4;
            ReflectStatus(false, mixedLayer);
        }

        public void ToBeUnRised()
        {
            status = 5;
            ReflectStatus(false, 0);
        }

        /// <summary>
        /// Empty here; overrides add their own setup for the character.
        /// </summary>
        public virtual void SetupOnCharacter(MixedCharacterUpperPart character)
        {

        }

        /// <summary>
        /// By default, removal just returns the weapon to the loose state.
        /// </summary>
        public virtual void RemoveFromCharacter(MixedCharacterUpperPart character)
        {
            ToBeUnWeared();
        }

        /// <summary>
        /// Null unless a subclass, such as DualWeapon, holds a second weapon.
        /// </summary>
        public virtual BaseWeapon GetOffhandWeapon()
        {
            return null;
        }
    }
}
