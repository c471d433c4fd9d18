/*
 * Draggable fist whose reset puts the drag ball back under the fist at its stored local position,
 * restores gravity on the drag point, and disables the hit box collider.
 */
using DraroNor.Common;
using UnityEngine;

namespace DraroNor.Core.Character
{
    public class MixedCharacterFist : Draggingable
    {
        public FistCBox cbox;

        public override void  ResetDraggingStuff()
        {
            if (draggingBall != null && draggingPoint != null)
            {
                draggingBall.transform.parent = gameObject.transform;
                draggingBall.transform.localPosition = draggingBallOriginPosition;
                draggingBall.transform.localEulerAngles = Vector3.zero;
                draggingPoint.useGravity = true;
            }

            Collider collider = cbox.GetComponent<Collider>();
            collider.enabled = false;
        }
    }
}
