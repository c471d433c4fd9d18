/*
 * Holds start and end angle vectors for the shoulder, upper arm, elbow and lower arm, plus timing
 * and byte tags. It copies them from another pose either as they are or mirrored. CopyData is the
 * shared copy step, and CopyDataAsMirror runs it and then flips the copied angles.
 */
using UnityEngine;

public class SingleRightArmPoseSet
{
    public Vector3 shoulderAnglesStart;
    public Vector3 upperArmAnglesStart;
    public Vector3 elbowAnglesStart;
    public Vector3 lowerArmAnglesStart;
    public float animTime;


    public byte code;
    public Vector3 shoulderAnglesEnd;
    public Vector3 upperArmAnglesEnd;
    public Vector3 elbowAnglesEnd;
    public Vector3 lowerArmAnglesEnd;
    public byte directionType;
    public byte subDirectionType;

    /// <summary>
    /// Playback progress. Each copy resets it to 0 instead of taking the source's value, so a copy
    /// does not inherit the source's progress.
    /// </summary>
    public float currentAnimTime;


    /// <summary>
    /// Virtual, so a subclass override also runs when CopyDataAsMirror calls it. Vector3 is a
    /// struct, so each field becomes an independent copy.
    /// </summary>
    public virtual void CopyData(SingleRightArmPoseSet other)
    {
        shoulderAnglesStart = new Vector3(other.shoulderAnglesStart.x, other.shoulderAnglesStart.y, other.shoulderAnglesStart.z);
        upperArmAnglesStart = new Vector3(other.upperArmAnglesStart.x, other.upperArmAnglesStart.y, other.upperArmAnglesStart.z);
        elbowAnglesStart = new Vector3(other.elbowAnglesStart.x, other.elbowAnglesStart.y, other.elbowAnglesStart.z);
        lowerArmAnglesStart = new Vector3(other.lowerArmAnglesStart.x, other.lowerArmAnglesStart.y, other.lowerArmAnglesStart.z);
        animTime = other.animTime;

        shoulderAnglesEnd = new Vector3(other.shoulderAnglesEnd.x, other.shoulderAnglesEnd.y, other.shoulderAnglesEnd.z);
        upperArmAnglesEnd = new Vector3(other.upperArmAnglesEnd.x, other.upperArmAnglesEnd.y, other.upperArmAnglesEnd.z);
        elbowAnglesEnd = new Vector3(other.elbowAnglesEnd.x, other.elbowAnglesEnd.y, other.elbowAnglesEnd.z);
        lowerArmAnglesEnd = new Vector3(other.lowerArmAnglesEnd.x, other.lowerArmAnglesEnd.y, other.lowerArmAnglesEnd.z);
        directionType = other.directionType;
        subDirectionType = other.subDirectionType;

        code = other.code;

        currentAnimTime = 0;

    }

    public void CopyDataAsMirror(SingleRightArmPoseSet other)
    {
        CopyData(other);

        // Mirroring negates y and z of the upper arm, elbow and lower arm, at both start and end.
        // The x values and the shoulder vectors stay as copied, so (10, 30, -5) becomes (10, -30,
        // 5). Fields added by a subclass are copied but not flipped.
        upperArmAnglesStart.y = -upperArmAnglesStart.y;
        upperArmAnglesStart.z = -upperArmAnglesStart.z;
        elbowAnglesStart.y = -elbowAnglesStart.y;
        elbowAnglesStart.z = -elbowAnglesStart.z;
        lowerArmAnglesStart.y = -lowerArmAnglesStart.y;
        lowerArmAnglesStart.z = -lowerArmAnglesStart.z;

        upperArmAnglesEnd.y = -upperArmAnglesEnd.y;
        upperArmAnglesEnd.z = -upperArmAnglesEnd.z;
        elbowAnglesEnd.y = -elbowAnglesEnd.y;
        elbowAnglesEnd.z = -elbowAnglesEnd.z;
        lowerArmAnglesEnd.y = -lowerArmAnglesEnd.y;
        lowerArmAnglesEnd.z = -lowerArmAnglesEnd.z;

    }

}
