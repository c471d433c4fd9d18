/*
 * Holds one arm anchor and a list of right-arm pose sets, of which only the first entry is ever
 * read. Right-side getters return that data as is or as a new copy, and left-side getters mirror
 * it: the anchor's x is negated, and the pose set is copied through CopyDataAsMirror. Pose getters
 * return null when the list is null or empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class SingleArmPoseWrapper
{
    public byte poseDirection;
	public float pose_horzental_y;
	public float pose_v_x;

	Vector3 rightAnchorStart;
	public List<SingleRightArmPoseSet> poses;

	public SingleArmPoseWrapper(Vector3 anchor ,
	                            List<SingleRightArmPoseSet> poses , 
	                            byte poseDirect ,
	                            float hy , 
	                            float vx) 
    {
		rightAnchorStart = anchor;
		this.poses = poses;
		poseDirection = poseDirect;
		this.pose_horzental_y = hy;
		this.pose_v_x = vx;
	}

	public Vector3 GetRightAnchorStart()
	{
		return rightAnchorStart;
	}

	public Vector3 GetLeftAnchorStart()
	{
		// Example: right anchor (0.3, 1, 0) gives left anchor (-0.3, 1, 0).
		return new Vector3(-rightAnchorStart.x , rightAnchorStart.y , rightAnchorStart.z);
	}

    public SingleRightArmPoseSet GetSingleLeftArmPoseSet()
    {
        var poseSet = GetSingleRightArmPoseSet_inner();
        if(poseSet == null)
        {
            return null;
        }

        var copy = new SingleRightArmPoseSet();
        copy.CopyDataAsMirror(poseSet);
        return copy;
    }

	public SingleRightArmPoseSet GetSingleRightArmPoseSet(bool isPw)
	{
		var poseSet = GetSingleRightArmPoseSet_inner();
		if(poseSet == null)
		{
			return null;
		}

		// isPw chooses whether the new copy is a SingleRightArmPoseSet_PW or a plain
		// SingleRightArmPoseSet.
		if(isPw)
		{
			var copy = new SingleRightArmPoseSet_PW();
			copy.CopyData(poseSet);
			return copy;
		}
		else
		{
			var copy = new SingleRightArmPoseSet();
			copy.CopyData(poseSet);
			return copy;
		}
	}

	SingleRightArmPoseSet GetSingleRightArmPoseSet_inner()
	{
		if(poses == null || poses.Count ==0)
		{
			return null;
		}

		return poses[0];
	}
}
