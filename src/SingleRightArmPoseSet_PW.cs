/*
 * Extends the right-arm pose with a middle angle set, a second time value, and a full start,
 * middle and end angle set for the left side. It copies all of them on top of the base copy. The
 * source passed to CopyData must be this same subclass, and the base fields are filled before the
 * added ones.
 */
using UnityEngine;


public class SingleRightArmPoseSet_PW : SingleRightArmPoseSet
{
    /// <summary>
    /// Middle angles for the same four joints as the inherited start and end sets.
    /// </summary>
    public Vector3 shoulderAnglesMid;
    public Vector3 upperArmAnglesMid;
    public Vector3 elbowAnglesMid;
    public Vector3 lowerArmAnglesMid;

    /// <summary>
    /// The _left sets follow the layout of the right-side fields but have no timing or progress of
    /// their own. CopyDataAsMirror flips only the inherited right-side fields, so it copies these
    /// and the middle set unchanged.
    /// </summary>
    public Vector3 shoulderAnglesStart_left;
    public Vector3 upperArmAnglesStart_left;
    public Vector3 elbowAnglesStart_left;
    public Vector3 lowerArmAnglesStart_left;

    public Vector3 shoulderAnglesMid_left;
    public Vector3 upperArmAnglesMid_left;
    public Vector3 elbowAnglesMid_left;
    public Vector3 lowerArmAnglesMid_left;

    public Vector3 shoulderAnglesEnd_left;
    public Vector3 upperArmAnglesEnd_left;
    public Vector3 elbowAnglesEnd_left;
    public Vector3 lowerArmAnglesEnd_left;


    /// <summary>
    /// Copied next to the middle angles. Unlike currentAnimTime, nothing here resets it.
    /// </summary>
    public float animTime2;



    public override void CopyData(SingleRightArmPoseSet source)
    {
        // Runs first, which also resets currentAnimTime to 0 for this copy.
        base.CopyData(source);
        // The cast throws InvalidCastException if source is a plain SingleRightArmPoseSet, and
        // the base fields are already overwritten by then.
        SingleRightArmPoseSet_PW other = (SingleRightArmPoseSet_PW)source;


        // Each new Vector3 copies by value, so later changes to either pose leave the other
        // untouched.
        shoulderAnglesMid = new Vector3(other.shoulderAnglesMid.x, other.shoulderAnglesMid.y, other.shoulderAnglesMid.z);
        upperArmAnglesMid = new Vector3(other.upperArmAnglesMid.x, other.upperArmAnglesMid.y, other.upperArmAnglesMid.z);
        elbowAnglesMid = new Vector3(other.elbowAnglesMid.x, other.elbowAnglesMid.y, other.elbowAnglesMid.z);
        lowerArmAnglesMid = new Vector3(other.lowerArmAnglesMid.x, other.lowerArmAnglesMid.y, other.lowerArmAnglesMid.z);
        animTime2 = other.animTime2;


        shoulderAnglesStart_left = new Vector3(other.shoulderAnglesStart_left.x, other.shoulderAnglesStart_left.y, other.shoulderAnglesStart_left.z);
        upperArmAnglesStart_left = new Vector3(other.upperArmAnglesStart_left.x, other.upperArmAnglesStart_left.y, other.upperArmAnglesStart_left.z);
        elbowAnglesStart_left = new Vector3(other.elbowAnglesStart_left.x, other.elbowAnglesStart_left.y, other.elbowAnglesStart_left.z);
        lowerArmAnglesStart_left = new Vector3(other.lowerArmAnglesStart_left.x, other.lowerArmAnglesStart_left.y, other.lowerArmAnglesStart_left.z);

        shoulderAnglesMid_left = new Vector3(other.shoulderAnglesMid_left.x, other.shoulderAnglesMid_left.y, other.shoulderAnglesMid_left.z);
        upperArmAnglesMid_left = new Vector3(other.upperArmAnglesMid_left.x, other.upperArmAnglesMid_left.y, other.upperArmAnglesMid_left.z);
        elbowAnglesMid_left = new Vector3(other.elbowAnglesMid_left.x, other.elbowAnglesMid_left.y, other.elbowAnglesMid_left.z);
        lowerArmAnglesMid_left = new Vector3(other.lowerArmAnglesMid_left.x, other.lowerArmAnglesMid_left.y, other.lowerArmAnglesMid_left.z);

        // End set for the left side. With the two blocks above, this makes twelve left-side
        // vectors copied.
        shoulderAnglesEnd_left = new Vector3(other.shoulderAnglesEnd_left.x, other.shoulderAnglesEnd_left.y, other.shoulderAnglesEnd_left.z);
        upperArmAnglesEnd_left = new Vector3(other.upperArmAnglesEnd_left.x, other.upperArmAnglesEnd_left.y, other.upperArmAnglesEnd_left.z);
        elbowAnglesEnd_left = new Vector3(other.elbowAnglesEnd_left.x, other.elbowAnglesEnd_left.y, other.elbowAnglesEnd_left.z);
        lowerArmAnglesEnd_left = new Vector3(other.lowerArmAnglesEnd_left.x, other.lowerArmAnglesEnd_left.y, other.lowerArmAnglesEnd_left.z);


    }
}
