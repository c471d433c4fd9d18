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
		// Mirrors across the YZ plane by negating x only, so a right anchor at (0.3, 1.2, 0) gives
		// a left anchor at (-0.3, 1.2, 0).
		var v = new Vector3(-rightAnchorStart.x , rightAnchorStart.y , rightAnchorStart.z);
		return v;
	}

    public SingleRightArmPoseSet GetSingleLeftArmPoseSet()
    {
        var poseSet = GetSingleRightArmPoseSet_inner();
        if(poseSet == null)
        {
            return null;
        }

        // Returns a fresh mirrored copy, so callers never edit the stored pose set in place.
        var pe = new SingleRightArmPoseSet();
        pe.CopyDataAsMirror(poseSet);
        return pe;
    }

	public SingleRightArmPoseSet GetSingleRightArmPoseSet(bool isPw)
	{
		var poseSet = GetSingleRightArmPoseSet_inner();
		if(poseSet == null)
		{
			return null;
		}

		// The PW variant is built from the same source data; only the returned type differs.
		if(isPw)
		{
			var pe = new SingleRightArmPoseSet_PW();
			pe.CopyData(poseSet);
			return pe;
		}
		else
		{
			var pe = new SingleRightArmPoseSet();
			pe.CopyData(poseSet);
			return pe;
		}
	}

	SingleRightArmPoseSet GetSingleRightArmPoseSet_inner()
	{
		// A null or empty list yields null; only the first pose set is ever used.
		if(poses == null || poses.Count ==0)
		{
			return null;
		}

		return poses[0];
	}
}
