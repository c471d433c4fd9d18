/*
 * A Setupable that records a drag ball's starting local position on Awake and can put the ball
 * back under this object and turn gravity back on for the drag point.
 */
using UnityEngine;

namespace DraroNor.Common {
    public class Draggingable : Setupable {
        public GameObject draggingBall;
        public Rigidbody draggingPoint;
        public int draggingPowerAdjust;

        public float draggingBoundsExtension;

        protected Vector3 draggingBallOriginPosition;

        void Awake() {
            if (draggingBall != null) {
                draggingBallOriginPosition = draggingBall.transform.localPosition;
            }
        }

    
        public virtual void ResetDraggingStuff() {
            // Does nothing unless both the ball and the point are assigned.
            if(draggingBall != null && draggingPoint != null) {

                draggingBall.transform.parent = gameObject.transform;
                draggingBall.transform.localPosition = this.draggingBallOriginPosition;
                draggingBall.transform.localEulerAngles = Vector3.zero;
                draggingPoint.useGravity = true;
            } 
        }
    }
}
