/*
 * Holds a fixed, lazily built table of single-arm pose sets and picks one either by its numeric
 * code or by how close a hand position lies to each entry. Init fills two static lists: Init_pw
 * puts the special entries, codes 100 to 104, into wrappers_pw, then Init puts codes 1 to 20 into
 * wrappers. Every entry is a SingleArmPoseWrapper that holds exactly one pose set and a direction
 * number. Each public lookup runs Init on first use, while its list is still null. Code lookups
 * search the PW list first and hand back a new copy of the stored set, mirrored on request, while
 * wrapper lookups filter by direction and keep the nearest entry by a direction-specific distance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// All data and lookups are static, so instances carry no state and every caller sees the same two
/// lists.
/// </summary>
public class SingleArmPoseWrapperGroup
{
    /// <summary>
    /// Holds codes 1 to 20 and is filled by Init; staying null until the first lookup is what tells
    /// the lookups that Init still has to run.
    /// </summary>
    private static List<SingleArmPoseWrapper> wrappers;
    /// <summary>
    /// Holds codes 100 to 104 and is filled by Init_pw; its sets are SingleRightArmPoseSet_PW
    /// objects with data for both arms, which GetPWPoseByCode relies on when it tests the runtime
    /// type.
    /// </summary>
    private static List<SingleArmPoseWrapper> wrappers_pw;

    /// <summary>
    /// Does nothing, because the tables are static and the lookups build them lazily rather than
    /// the constructor.
    /// </summary>
    public SingleArmPoseWrapperGroup()
    {

        
    }

    /// <summary>
    /// Rebuilds wrappers_pw with five one-entry wrappers. Unlike the plain sets, each PW set fills
    /// Start, Mid and End angles for the right arm and for the matching _left fields, plus a second
    /// time value, animTime2. Only Init calls this, so the PW list is always rebuilt together with
    /// the plain list.
    /// </summary>
    private static void Init_pw() {
        // A new list is assigned rather than the old one cleared, so a repeated Init never leaves
        // earlier entries behind.
        wrappers_pw = new List<SingleArmPoseWrapper>();

        List<SingleRightArmPoseSet> poses = new List<SingleRightArmPoseSet>();
        // Each block creates a new set object before filling it; the list stores the reference, so
        // refilling one shared object would make every entry show the last block's values.
        SingleRightArmPoseSet_PW a = new SingleRightArmPoseSet_PW();
        a.shoulderAnglesStart = new Vector3(-78.252f, 0f, 0f);
        a.upperArmAnglesStart = new Vector3(-78.252f, 0f, -58.69f);
        a.elbowAnglesStart = new Vector3(0f, 87.106f, 0f);
        a.lowerArmAnglesStart = new Vector3(0f, 87.106f, -23.212f);

        a.shoulderAnglesStart_left = new Vector3(-77.721f, 0f, 0f);
        a.upperArmAnglesStart_left = new Vector3(-77.721f, 0f, -16.332f);
        a.elbowAnglesStart_left = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesStart_left = new Vector3(0f, 0f, 23.519f);

        a.shoulderAnglesMid = new Vector3(-18.183f, 0f, 0f);
        a.upperArmAnglesMid = new Vector3(-18.183f, 0f, 24.205f);
        a.elbowAnglesMid = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesMid = new Vector3(0f, 0f, 0f);

        a.shoulderAnglesMid_left = new Vector3(-77.721f, 0f, 0f);
        a.upperArmAnglesMid_left = new Vector3(-77.721f, 0f, 0f);
        a.elbowAnglesMid_left = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesMid_left = new Vector3(0f, 0f, 0f);

        a.shoulderAnglesEnd = new Vector3(-78.25201f, 0f, 0f);
        a.upperArmAnglesEnd = new Vector3(-78.25201f, 0f, -21.983f);
        a.elbowAnglesEnd = new Vector3(14.141f, 66.87901f, -0.54f);
        a.lowerArmAnglesEnd = new Vector3(14.141f, 66.87901f, -25.368f);

        a.shoulderAnglesEnd_left = new Vector3(-68.288f, 0f, 0f);
        a.upperArmAnglesEnd_left = new Vector3(-68.288f, 0f, 14.111f);
        a.elbowAnglesEnd_left = new Vector3(-36.332f, 99.257f, -12.379f);
        a.lowerArmAnglesEnd_left = new Vector3(-58.299f, 108.34f, -19.187f);

        // In every block of this file the directionType equals the third argument of the wrapper
        // constructor below it; the wrapper lookup filters on the wrapper's poseDirection, so
        // edits should change both together.
        a.directionType = 2;
        a.subDirectionType = 0;
        // PW sets carry two times, 0.28 and 0.42 in all five entries, where plain sets carry only
        // animTime.
        a.animTime = 0.28f;
        a.animTime2 = 0.42f;

        // PW codes start at 100, so they never collide with the plain codes 1 to 20. This matters
        // because GetSinglePoseByCode searches the PW list first, and a shared code would hide the
        // plain set.
        a.code = 100;

        poses.Add(a);

        // Direction 2 entries are compared on hand.y alone in GetSinglePoseWrapper_inner. Here the
        // fourth argument is the only nonzero number, as in every direction 1 and 2 block in this
        // file.
        SingleArmPoseWrapper wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 2, 1.405547f, 0f);
        wrappers_pw.Add(wrapper);


        poses = new List<SingleRightArmPoseSet>();
        //PW动作 手放在胸前,启动动作是手臂上抬,双手在胸前
        a = new SingleRightArmPoseSet_PW();
        a.shoulderAnglesStart = new Vector3(13.237f, 0f, 0f);
        a.upperArmAnglesStart = new Vector3(11.159f, -9.274f, -85.254f);
        a.elbowAnglesStart = new Vector3(0f, -20.892f, 0f);
        a.lowerArmAnglesStart = new Vector3(0f, -20.892f, -34.237f);

        a.shoulderAnglesStart_left = new Vector3(-61.602f, 0f, 0f);
        a.upperArmAnglesStart_left = new Vector3(-61.602f, 0f, -16.332f);
        a.elbowAnglesStart_left = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesStart_left = new Vector3(0f, 0f, 57.987f);

        a.shoulderAnglesMid = new Vector3(7.096f, 0f, 0f);
        a.upperArmAnglesMid = new Vector3(7.096f, 0f, 23.423f);
        a.elbowAnglesMid = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesMid = new Vector3(0f, 0f, 0f);

        a.shoulderAnglesMid_left = new Vector3(-65.932f, 0f, 0f);
        a.upperArmAnglesMid_left = new Vector3(-65.932f, 0f, -15.683f);
        a.elbowAnglesMid_left = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesMid_left = new Vector3(0f, 0f, 0f);

        // These End angles, right and left, appear again unchanged in code 103. Codes 100, 102 and
        // 104 likewise share one identical set of End angles.
        a.shoulderAnglesEnd = new Vector3(69.481f, 29.067f, 31.024f);
        a.upperArmAnglesEnd = new Vector3(63.836f, 57.86f, -33.406f);
        a.elbowAnglesEnd = new Vector3(-0.599f, -84.343f, 21.508f);
        a.lowerArmAnglesEnd = new Vector3(-0.972f, -84.923f, -29.28f);

        a.shoulderAnglesEnd_left = new Vector3(-81.608f, 94.076f, -89.306f);
        a.upperArmAnglesEnd_left = new Vector3(-75.61f, 75.292f, -11.033f);
        a.elbowAnglesEnd_left = new Vector3(-55.075f, 93.438f, -78.675f);
        a.lowerArmAnglesEnd_left = new Vector3(-55.126f, 94.3f, -8.709f);

        a.directionType = 2;
        a.subDirectionType = 0;
        a.animTime = 0.28f;
        a.animTime2 = 0.42f;
        a.code = 101;
        poses.Add(a);

        // Codes 100 and 101 are the only direction 2 PW entries, so a PW wrapper lookup with
        // direction 2 chooses between just these two.
        wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 2, 1.830352f, 0f);
        wrappers_pw.Add(wrapper);

        //PW姿势 抬起右臂
        poses = new List<SingleRightArmPoseSet>();
        a = new SingleRightArmPoseSet_PW();
        a.shoulderAnglesStart = new Vector3(-81.772f, 0f, 0f);
        a.upperArmAnglesStart = new Vector3(-91.884f, 35.499f, -172.065f);
        a.elbowAnglesStart = new Vector3(0f, -3.325f, 0f);
        a.lowerArmAnglesStart = new Vector3(0f, -3.325f, -13.978f);

        a.shoulderAnglesStart_left = new Vector3(-77.721f, 0f, 0f);
        a.upperArmAnglesStart_left = new Vector3(-77.721f, 0f, -16.332f);
        a.elbowAnglesStart_left = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesStart_left = new Vector3(0f, 0f, 23.519f);

        a.shoulderAnglesMid = new Vector3(-81.772f, 0f, 0f);
        a.upperArmAnglesMid = new Vector3(-81.772f, 0f, 12.178f);
        a.elbowAnglesMid = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesMid = new Vector3(0f, 0f, 0f);

        a.shoulderAnglesMid_left = new Vector3(-77.721f, 0f, 0f);
        a.upperArmAnglesMid_left = new Vector3(-77.721f, 0f, 0f);
        a.elbowAnglesMid_left = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesMid_left = new Vector3(0f, 0f, 0f);

        a.shoulderAnglesEnd = new Vector3(-78.25201f, 0f, 0f);
        a.upperArmAnglesEnd = new Vector3(-78.25201f, 0f, -21.983f);
        a.elbowAnglesEnd = new Vector3(14.141f, 66.87901f, -0.54f);
        a.lowerArmAnglesEnd = new Vector3(14.141f, 66.87901f, -25.368f);

        a.shoulderAnglesEnd_left = new Vector3(-68.288f, 0f, 0f);
        a.upperArmAnglesEnd_left = new Vector3(-68.288f, 0f, 14.111f);
        a.elbowAnglesEnd_left = new Vector3(-36.332f, 99.257f, -12.379f);
        a.lowerArmAnglesEnd_left = new Vector3(-58.299f, 108.34f, -19.187f);

        // Direction 4 entries are compared on the magnitude of hand.x, and this set's Start angles
        // differ from code 100's while its End angles match.
        a.directionType = 4;
        a.subDirectionType = 0;
        a.animTime = 0.28f;
        a.animTime2 = 0.42f;

        a.code = 102;

        poses.Add(a);

        // This is the only direction 4 PW entry, so a PW lookup for direction 4 returns this
        // wrapper whatever the hand position is.
        wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 4, 0f, 0.6594802f);
        wrappers_pw.Add(wrapper);

        //PW姿势 左臂平伸到右边
        poses = new List<SingleRightArmPoseSet>();
        a = new SingleRightArmPoseSet_PW();
        a.shoulderAnglesStart = new Vector3(8.568f, 0f, 0f);
        a.upperArmAnglesStart = new Vector3(12.225f, 0.398f, -83.858f);
        a.elbowAnglesStart = new Vector3(1.487f, 9.704f, 0f);
        a.lowerArmAnglesStart = new Vector3(1.487f, 9.704f, -28.627f);

        a.shoulderAnglesStart_left = new Vector3(-77.721f, 0f, 0f);
        a.upperArmAnglesStart_left = new Vector3(-77.721f, 0f, -16.332f);
        a.elbowAnglesStart_left = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesStart_left = new Vector3(0f, 0f, 23.519f);

        a.shoulderAnglesMid = new Vector3(39.538f, 0f, 0f);
        a.upperArmAnglesMid = new Vector3(39.538f, 0f, 37.539f);
        a.elbowAnglesMid = new Vector3(0f, -24.175f, 0f);
        a.lowerArmAnglesMid = new Vector3(0f, -24.175f, 0f);

        a.shoulderAnglesMid_left = new Vector3(-77.721f, 0f, 0f);
        a.upperArmAnglesMid_left = new Vector3(-77.721f, 0f, 0f);
        a.elbowAnglesMid_left = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesMid_left = new Vector3(0f, 0f, 0f);

        a.shoulderAnglesEnd = new Vector3(69.481f, 29.067f, 31.024f);
        a.upperArmAnglesEnd = new Vector3(63.836f, 57.86f, -33.406f);
        a.elbowAnglesEnd = new Vector3(-0.599f, -84.343f, 21.508f);
        a.lowerArmAnglesEnd = new Vector3(-0.972f, -84.923f, -29.28f);

        a.shoulderAnglesEnd_left = new Vector3(-81.608f, 94.076f, -89.306f);
        a.upperArmAnglesEnd_left = new Vector3(-75.61f, 75.292f, -11.033f);
        a.elbowAnglesEnd_left = new Vector3(-55.075f, 93.438f, -78.675f);
        a.lowerArmAnglesEnd_left = new Vector3(-55.126f, 94.3f, -8.709f);

        a.directionType = 7;
        a.subDirectionType = 0;
        a.animTime = 0.28f;
        a.animTime2 = 0.42f;

        a.code = 103;

        poses.Add(a);
        // Direction 7 entries are chosen by distance to a start anchor. This is the sole direction
        // 7 PW wrapper, so it wins any PW lookup for 7, while PW lookups for directions 1, 3, 5 or
        // 6 get null.
        wrapper = new SingleArmPoseWrapper(new Vector3(0.382791f, 1.576962f, 0.8826786f), poses, 7, 0f, 0f);
        wrappers_pw.Add(wrapper);

        //PW姿势 向右摔东西
        poses = new List<SingleRightArmPoseSet>();
        a = new SingleRightArmPoseSet_PW();
        a.shoulderAnglesStart = new Vector3(0f, 0f, 0f);
        a.upperArmAnglesStart = new Vector3(0f, 0f, -86.605f);
        a.elbowAnglesStart = new Vector3(0f, -38.801f, 0f);
        a.lowerArmAnglesStart = new Vector3(0f, -38.801f, -29.286f);

        a.shoulderAnglesStart_left = new Vector3(-79.784f, 0f, 0f);
        a.upperArmAnglesStart_left = new Vector3(-79.784f, 0f, 39.205f);
        a.elbowAnglesStart_left = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesStart_left = new Vector3(0f, 0f, 75.991f);

        a.shoulderAnglesMid = new Vector3(-47.794f, 0f, 0f);
        a.upperArmAnglesMid = new Vector3(-47.794f, 0f, 23.104f);
        a.elbowAnglesMid = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesMid = new Vector3(0f, 0f, 0f);

        a.shoulderAnglesMid_left = new Vector3(-73.709f, 0f, 0f);
        a.upperArmAnglesMid_left = new Vector3(-73.709f, 0f, -21.412f);
        a.elbowAnglesMid_left = new Vector3(0f, 0f, 0f);
        a.lowerArmAnglesMid_left = new Vector3(0f, 0f, 0f);

        a.shoulderAnglesEnd = new Vector3(-78.25201f, 0f, 0f);
        a.upperArmAnglesEnd = new Vector3(-78.25201f, 0f, -21.983f);
        a.elbowAnglesEnd = new Vector3(14.141f, 66.87901f, -0.54f);
        a.lowerArmAnglesEnd = new Vector3(14.141f, 66.87901f, -25.368f);

        a.shoulderAnglesEnd_left = new Vector3(-68.288f, 0f, 0f);
        a.upperArmAnglesEnd_left = new Vector3(-68.288f, 0f, 14.111f);
        a.elbowAnglesEnd_left = new Vector3(-36.332f, 99.257f, -12.379f);
        a.lowerArmAnglesEnd_left = new Vector3(-58.299f, 108.34f, -19.187f);

        a.directionType = 8;
        a.subDirectionType = 0;
        a.animTime = 0.28f;
        a.animTime2 = 0.42f;

        a.code = 104;

        poses.Add(a);

        // This is the sole direction 8 PW entry; its Vector3 argument is nonzero and both floats
        // are zero, the same pattern as the direction 7 entry above.
        wrapper = new SingleArmPoseWrapper(new Vector3(0.3631684f, 1.784542f, 0.8670176f), poses, 8, 0f, 0f);
        wrappers_pw.Add(wrapper);
    }


    /// <summary>
    /// Builds both tables. It calls Init_pw first, then replaces wrappers with twenty one-entry
    /// wrappers holding codes 1 to 20 in ascending order. Plain sets fill only Start and End angles
    /// for one arm, plus directionType, subDirectionType and animTime. Both lists are assigned
    /// here, so one call prepares every lookup, whichever null check triggered it.
    /// </summary>
    private static void Init() {

        // Runs before the plain list is built, so wrappers_pw is set when any lookup continues
        // after Init.
        Init_pw();

        wrappers = new List<SingleArmPoseWrapper>();

        //===========================  右边胳膊向上的姿势 开始  =======================
        List<SingleRightArmPoseSet> poses = new List<SingleRightArmPoseSet>();

        // Codes 1 and 4 form a pair: code 4 starts at code 1's End angles and ends at its Start
        // angles, with direction 2 instead of 1. Codes 2 and 5, and codes 3 and 6, pair the same
        // way. Changing an angle in one set without its partner leaves the pair no longer meeting
        // end to start.
        SingleRightArmPoseSet a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(-10, 0, 0);
        a.upperArmAnglesStart = new Vector3(-10, 0, 12);
        a.elbowAnglesStart = new Vector3(0, 0, 0);
        a.lowerArmAnglesStart = new Vector3(0, 0, 0);

        a.directionType = 1;
        a.subDirectionType = 0;
        // animTime is 0.25 for codes 1 to 9 and 0.28 for codes 10 to 20 and for all PW sets.
        a.animTime = 0.25f;

        a.shoulderAnglesEnd = new Vector3(1.9f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(4.004f, 18.862f, -95.824f);
        // In this and most plain sets the elbow and lower arm share their x and y angles and
        // differ only in z.
        a.elbowAnglesEnd = new Vector3(9.493f, 3.159f, 0.446f);
        a.lowerArmAnglesEnd = new Vector3(9.493f, 3.159f, -29.021f);

       

        a.code = 1;

        poses.Add(a);

        // Codes 1, 2 and 3 are the only direction 1 entries, so a plain lookup for direction 1
        // picks among these three by hand.y.
        SingleArmPoseWrapper wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 1, 1.513967f, 0f);
        wrappers.Add(wrapper);


        poses = new List<SingleRightArmPoseSet>();

        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(15, 0, 0);
        a.upperArmAnglesStart = new Vector3(15, 0, 12);
        a.elbowAnglesStart = new Vector3(0, 0, 0);
        a.lowerArmAnglesStart = new Vector3(0, 0, 0);

        a.directionType = 1;
        a.subDirectionType = 0;
        a.animTime = 0.25f;

        a.shoulderAnglesEnd = new Vector3(1.9f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(0.615f, -6.931f, -91.311f);
        a.elbowAnglesEnd = new Vector3(0, -6.934f, 0);
        a.lowerArmAnglesEnd = new Vector3(0f, -6.934f, -29.63f);

        a.code = 2;

        poses.Add(a);
        // The fourth argument here, 1.902136, is repeated by code 5, the reverse of this set.
        wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 1, 1.902136f, 0f);
        wrappers.Add(wrapper);
        //===========================  右边胳膊向上的姿势 结束  =======================


        poses = new List<SingleRightArmPoseSet>();

        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(30, 0, 0);
        a.upperArmAnglesStart = new Vector3(30, 0, 0);
        a.elbowAnglesStart = new Vector3(0, -19.023f, 0);
        a.lowerArmAnglesStart = new Vector3(0, -19.023f, 0);

        a.directionType = 1;
        a.subDirectionType = 0;
        a.animTime = 0.25f;

        a.shoulderAnglesEnd = new Vector3(20.181f, -11.219f, -5.657f);
        a.upperArmAnglesEnd = new Vector3(1.604f, -34.393f, -92.323f);
        a.elbowAnglesEnd = new Vector3(0f, -16.114f, 0f);
        a.lowerArmAnglesEnd = new Vector3(0f, -16.114f, -14.212f);

        a.code = 3;
        poses.Add(a);
        // The fourth argument here, 2.126565, is repeated by code 6, the reverse of this set.
        wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 1, 2.126565f, 0f);
        wrappers.Add(wrapper);


        poses = new List<SingleRightArmPoseSet>();

        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(1.9f, 0, 0);
        a.upperArmAnglesStart = new Vector3(4.004f, 18.862f, -95.824f);
        a.elbowAnglesStart = new Vector3(9.493f, 3.159f, 0.446f);
        a.lowerArmAnglesStart = new Vector3(9.493f, 3.159f, -29.021f);

        a.directionType = 2;
        a.subDirectionType = 0;
        a.animTime = 0.25f;

        // These End angles equal code 1's Start angles, closing the pair described at code 1.
        a.shoulderAnglesEnd = new Vector3(-10, 0, 0);
        a.upperArmAnglesEnd = new Vector3(-10, 0, 12);
        a.elbowAnglesEnd = new Vector3(0, 0, 0);
        a.lowerArmAnglesEnd = new Vector3(0, 0, 0);

        a.code = 4;

        poses.Add(a);
        // Codes 4, 5 and 6 reuse the fourth arguments of codes 1, 2 and 3 (1.513967, 1.902136 and
        // 2.126565), so each reverse set sits at the same value as its forward set.
        wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 2, 1.513967f, 0f);
        wrappers.Add(wrapper);
        //===========================  右边胳膊向上的姿势 结束  =======================



        //===========================  右边胳膊由左上往右的姿势 开始  =======================
        poses = new List<SingleRightArmPoseSet>();
        a = new SingleRightArmPoseSet();
        // Starts exactly at code 2's End angles and ends at code 2's Start angles.
        a.shoulderAnglesStart = new Vector3(1.9f, 0, 0);
        a.upperArmAnglesStart = new Vector3(0.615f, -6.931f, -91.311f);
        a.elbowAnglesStart = new Vector3(0, -6.934f, 0);
        a.lowerArmAnglesStart = new Vector3(0f, -6.934f, -29.63f);

        a.directionType = 2;
        a.subDirectionType = 0;
        a.animTime = 0.25f;

        a.shoulderAnglesEnd = new Vector3(15, 0, 0);
        a.upperArmAnglesEnd = new Vector3(15, 0, 12);
        a.elbowAnglesEnd = new Vector3(0, 0, 0);
        a.lowerArmAnglesEnd = new Vector3(0, 0, 0);

        a.code = 5;

        poses.Add(a);

        wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 2, 1.902136f, 0f);
        wrappers.Add(wrapper);


        poses = new List<SingleRightArmPoseSet>();

        a = new SingleRightArmPoseSet();
        // Code 6 reverses code 3 the same way, starting at its End angles and ending at its Start
        // angles.
        a.shoulderAnglesStart = new Vector3(20.181f, -11.219f, -5.657f);
        a.upperArmAnglesStart = new Vector3(1.604f, -34.393f, -92.323f);
        a.elbowAnglesStart = new Vector3(0f, -16.114f, 0f);
        a.lowerArmAnglesStart = new Vector3(0f, -16.114f, -14.212f);

        a.directionType = 2;
        a.subDirectionType = 0;
        a.animTime = 0.25f;

        a.shoulderAnglesEnd = new Vector3(30, 0, 0);
        a.upperArmAnglesEnd = new Vector3(30, 0, 0);
        a.elbowAnglesEnd = new Vector3(0, -19.023f, 0);
        a.lowerArmAnglesEnd = new Vector3(0, -19.023f, 0);

        a.code = 6;

        poses.Add(a);

        wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 2, 2.126565f, 0f);
        wrappers.Add(wrapper);


        //===========================  右边胳膊由左上往右的姿势 结束  =======================


        //===========================  右边胳膊伸向左边往后再落下 开始  =======================
        poses = new List<SingleRightArmPoseSet>();

        a = new SingleRightArmPoseSet();
        // Codes 7, 8 and 9 (direction 4) are reversed by codes 10, 11 and 12 (direction 3). The
        // reverse sets swap Start and End angles and reuse the same fifth constructor argument,
        // but they use animTime 0.28 where these use 0.25.
        a.shoulderAnglesStart = new Vector3(-86.69501f, 0, 0);
        a.upperArmAnglesStart = new Vector3(-97.113f, 4.038986f, -155.346f);
        a.elbowAnglesStart = new Vector3(-9.23f, 6.715f, -1.082f);
        a.lowerArmAnglesStart = new Vector3(-9.23f, 6.715f, -16.847f);

        a.directionType = 4; //4
        a.subDirectionType = 0;
        a.animTime = 0.25f;

        a.shoulderAnglesEnd = new Vector3(-85f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(-85f, 0f, -16.292f);
        a.elbowAnglesEnd = new Vector3(-12.702f, 0f, 0);
        a.lowerArmAnglesEnd = new Vector3(-12.702f, 0f, 0);

        a.code = 7;
        poses.Add(a);

        // For direction 3 and 4 entries the fifth argument is the only nonzero number; the lookup
        // for these directions compares absolute hand.x.
        wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 4, 0, 0.4909174f);
        wrappers.Add(wrapper);


        poses = new List<SingleRightArmPoseSet>();

        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(-88f, 0, 0);
        a.upperArmAnglesStart = new Vector3(-109.142f, 29.298f, -182.743f);
        a.elbowAnglesStart = new Vector3(-6.177f, -7.712f, -1.364f);
        a.lowerArmAnglesStart = new Vector3(-6.177f, -7.712f, -18.864f);

        a.directionType = 4; //4
        a.subDirectionType = 0;
        a.animTime = 0.25f;

        a.shoulderAnglesEnd = new Vector3(-76.608f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(-76.608f, 0f, -9.418f);
        a.elbowAnglesEnd = new Vector3(0f, 0f, 0);
        a.lowerArmAnglesEnd = new Vector3(0f, 0f, 0);

        a.code = 8;

        poses.Add(a);

        wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 4, 0, 0.7365308f);
        wrappers.Add(wrapper);

        poses = new List<SingleRightArmPoseSet>();

        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(27.634f, -10.058f, -4.703f);
        a.upperArmAnglesStart = new Vector3(27.106f, -21.8f, -5.596f);
        a.elbowAnglesStart = new Vector3(-134.256f, 33.316f, -74.926f);
        a.lowerArmAnglesStart = new Vector3(-134.256f, 33.316f, -138.098f);

        a.directionType = 4; //4
        a.subDirectionType = 0;
        a.animTime = 0.25f;

        a.shoulderAnglesEnd = new Vector3(-57.916f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(-57.128f, -43.04f, 52.999f);
        a.elbowAnglesEnd = new Vector3(-23.668f, 25.295f, 9.174f);
        a.lowerArmAnglesEnd = new Vector3(-23.668f, 25.295f, -19.236f);

        a.code = 9;

        poses.Add(a);

        wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 4, 0, 1.301601f);
        // Code 9 has the largest fifth argument in the direction 4 group (1.301601, against
        // 0.4909174 and 0.7365308), so it is chosen for hands with larger absolute x.
        wrappers.Add(wrapper);


        //反向操作
        poses = new List<SingleRightArmPoseSet>();
        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(-85, 0, 0);
        a.upperArmAnglesStart = new Vector3(-85f, 0f, -16.292f);
        a.elbowAnglesStart = new Vector3(-12.702f, 0f, 0);
        a.lowerArmAnglesStart = new Vector3(-12.702f, 0f, 0);

        // A direction 3 lookup only ever sees codes 10 to 12, since the PW list has no direction 3
        // entry and plain lookups search only wrappers.
        a.directionType = 3;
        a.subDirectionType = 0;
        a.animTime = 0.28f;

        a.shoulderAnglesEnd = new Vector3(-86.69501f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(-97.113f, 4.038986f, -155.346f);
        a.elbowAnglesEnd = new Vector3(-9.23f, 6.715f, -1.082f);
        a.lowerArmAnglesEnd = new Vector3(-9.23f, 6.715f, -16.847f);

        a.code = 10;
        poses.Add(a);

        // The fifth argument matches code 7's, so forward and reverse sets sit at the same value.
        wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 3, 0, 0.4909174f);
        wrappers.Add(wrapper);

        poses = new List<SingleRightArmPoseSet>();

        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(-76.608f, 0, 0);
        a.upperArmAnglesStart = new Vector3(-76.608f, 0f, -9.418f);
        a.elbowAnglesStart = new Vector3(0f, 0f, 0);
        a.lowerArmAnglesStart = new Vector3(0f, 0f, 0);

        a.directionType = 3;
        a.subDirectionType = 0;
        a.animTime = 0.28f;

        a.shoulderAnglesEnd = new Vector3(-88f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(-109.142f, 29.298f, -182.743f);
        a.elbowAnglesEnd = new Vector3(-6.177f, -7.712f, -1.364f);
        a.lowerArmAnglesEnd = new Vector3(-6.177f, -7.712f, -18.864f);

        a.code = 11;
        poses.Add(a);

        wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 3, 0, 0.7365308f);
        wrappers.Add(wrapper);

        poses = new List<SingleRightArmPoseSet>();

        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(-57.916f, 0, 0);
        a.upperArmAnglesStart = new Vector3(-57.128f, -43.04f, 52.999f);
        a.elbowAnglesStart = new Vector3(-23.668f, 25.295f, 9.174f);
        a.lowerArmAnglesStart = new Vector3(-23.668f, 25.295f, -19.236f);

        a.directionType = 3;
        a.subDirectionType = 0;
        a.animTime = 0.28f;

        a.shoulderAnglesEnd = new Vector3(27.634f, -10.058f, -4.703f);
        a.upperArmAnglesEnd = new Vector3(27.106f, -21.8f, -5.596f);
        a.elbowAnglesEnd = new Vector3(-134.256f, 33.316f, -74.926f);
        a.lowerArmAnglesEnd = new Vector3(-134.256f, 33.316f, -138.098f);

        a.code = 12;
        poses.Add(a);

        wrapper = new SingleArmPoseWrapper(new Vector3(0, 0, 0), poses, 3, 0, 1.301601f);
        wrappers.Add(wrapper);


        //===========================  右边胳膊伸向左边往后再落下 结束 =======================







        //===========================  右边胳膊平伸到左边，再平放下结束  =======================

        poses = new List<SingleRightArmPoseSet>();
        a = new SingleRightArmPoseSet();
        // Codes 13 and 14 (direction 5) are reversed by codes 15 and 16 (direction 8): code 15
        // starts at 13's End angles and ends at its Start angles, and code 16 does the same for
        // 14.
        a.shoulderAnglesStart = new Vector3(-39.368f, 0, 0);
        a.upperArmAnglesStart = new Vector3(-39.368f, 0, 9.858f);
        a.elbowAnglesStart = new Vector3(0, 0, 0);
        a.lowerArmAnglesStart = new Vector3(0f, 0f, 0f);

        a.directionType = 5; //5
        a.subDirectionType = 0;
        a.animTime = 0.28f;

        a.shoulderAnglesEnd = new Vector3(-49.449f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(-57.465f, -24.196f, -94.38f);
        a.elbowAnglesEnd = new Vector3(0, -7.406f, 2.031f);
        a.lowerArmAnglesEnd = new Vector3(0, -7.406f, -15.56f);

        a.code = 13;
        poses.Add(a);

        // Directions 5 to 8 are chosen by straight-line distance between the hand and a start
        // anchor of the wrapper. Here the Vector3 is the only nonzero argument and both floats are
        // zero.
        wrapper = new SingleArmPoseWrapper(new Vector3(1.220417f, 1.089622f, -0.1574177f), poses, 5, 0, 0);
        wrappers.Add(wrapper);

        poses = new List<SingleRightArmPoseSet>();
        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(-50.727f, 0, 0);
        a.upperArmAnglesStart = new Vector3(-50.727f, 0, 9.858f);
        a.elbowAnglesStart = new Vector3(0, 0, 0);
        a.lowerArmAnglesStart = new Vector3(0f, 0f, 0f);

        a.directionType = 5; //5
        a.subDirectionType = 0;
        a.animTime = 0.28f;

        a.shoulderAnglesEnd = new Vector3(-49.449f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(-50.871f, -13.225f, -100.9f);
        a.elbowAnglesEnd = new Vector3(1.114f, 15.618f, 0.277f);
        a.lowerArmAnglesEnd = new Vector3(1.114f, 15.618f, -28.183f);

        a.code = 14;
        poses.Add(a);

        wrapper = new SingleArmPoseWrapper(new Vector3(1.097801f, 0.9588065f, -0.1574176f), poses, 5, 0, 0);
        wrappers.Add(wrapper);

        poses = new List<SingleRightArmPoseSet>();
        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(-49.449f, 0, 0);
        a.upperArmAnglesStart = new Vector3(-57.465f, -24.196f, -94.38f);
        a.elbowAnglesStart = new Vector3(0, -7.406f, 2.031f);
        a.lowerArmAnglesStart = new Vector3(0, -7.406f, -15.56f);

        // In the plain list direction 8 holds codes 15 and 16; code 104 in the PW list also uses
        // 8, but no wrapper lookup searches both lists in one call.
        a.directionType = 8;
        a.subDirectionType = 0;
        a.animTime = 0.28f;

        a.shoulderAnglesEnd = new Vector3(-39.368f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(-39.368f, 0, 9.858f);
        a.elbowAnglesEnd = new Vector3(0, 0, 0);
        a.lowerArmAnglesEnd = new Vector3(0f, 0f, 0f);


        a.code = 15;
        poses.Add(a);

        wrapper = new SingleArmPoseWrapper(new Vector3(0.3921064f, 2.161705f, 0.7392836f), poses, 8, 0, 0);
        wrappers.Add(wrapper);

        poses = new List<SingleRightArmPoseSet>();
        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(-49.449f, 0, 0);
        a.upperArmAnglesStart = new Vector3(-50.871f, -13.225f, -100.9f);
        a.elbowAnglesStart = new Vector3(1.114f, 15.618f, 0.277f);
        a.lowerArmAnglesStart = new Vector3(1.114f, 15.618f, -28.183f);

        a.directionType = 8;
        a.subDirectionType = 0;
        a.animTime = 0.28f;

        a.shoulderAnglesEnd = new Vector3(-50.727f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(-50.727f, 0, 9.858f);
        a.elbowAnglesEnd = new Vector3(0, 0, 0);
        a.lowerArmAnglesEnd = new Vector3(0f, 0f, 0f);

        a.code = 16;
        poses.Add(a);

        wrapper = new SingleArmPoseWrapper(new Vector3(0.2047946f, 2.0702f, 0.7231082f), poses, 8, 0, 0);
        wrappers.Add(wrapper);

        //===========================  右边胳膊平伸到左边，再平放下结束  =======================


        //===========================  右边胳膊类似伸懒腰 开始  =======================
        poses = new List<SingleRightArmPoseSet>();
        a = new SingleRightArmPoseSet();
        // Codes 19 and 20 (direction 7) start exactly at the End angles of codes 17 and 18
        // (direction 6) but end at new angles, so they continue these motions rather than undo
        // them.
        a.shoulderAnglesStart = new Vector3(-97.34f, 0, 0);
        a.upperArmAnglesStart = new Vector3(-126.727f, 14.728f, -168.574f);
        a.elbowAnglesStart = new Vector3(0f, -24.27f, 0);
        // Unlike most sets, this lower arm differs from the elbow in x and y as well as z.
        a.lowerArmAnglesStart = new Vector3(-6.19f, -11.608f, -30.344f);

        a.directionType = 6; //6
        a.subDirectionType = 0;
        a.animTime = 0.28f;

        a.shoulderAnglesEnd = new Vector3(-87.099f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(-87.098f, 0f, -26.436f);
        a.elbowAnglesEnd = new Vector3(0f, 63.073f, 1.508f);
        a.lowerArmAnglesEnd = new Vector3(0f, 63.073f, -17.513f);

        a.code = 17;
        poses.Add(a);

        wrapper = new SingleArmPoseWrapper(new Vector3(1.010056f, 2.358654f, 0.1065027f), poses, 6, 0f, 0f);
        wrappers.Add(wrapper);


        poses = new List<SingleRightArmPoseSet>();
        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(-97.34f, 0, 0);
        a.upperArmAnglesStart = new Vector3(-148.872f, 27.382f, -172.135f);
        a.elbowAnglesStart = new Vector3(0f, -24.27f, 0);
        a.lowerArmAnglesStart = new Vector3(-6.19f, -11.608f, -10.645f);

        a.directionType = 6; //6
        a.subDirectionType = 0;
        a.animTime = 0.28f;

        a.shoulderAnglesEnd = new Vector3(-87.099f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(-82.6f, -16.411f, -10.078f);
        a.elbowAnglesEnd = new Vector3(-11.123f, 0f, 0f);
        a.lowerArmAnglesEnd = new Vector3(-11.123f, 0f, 0f);

        a.code = 18;
        poses.Add(a);

        wrapper = new SingleArmPoseWrapper(new Vector3(1.25175f, 2.096955f, 0.2540724f), poses, 6, 0f, 0f);
        wrappers.Add(wrapper);


        //反向 向地上摔东西
        poses = new List<SingleRightArmPoseSet>();
        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(-87.099f, 0, 0);
        a.upperArmAnglesStart = new Vector3(-87.098f, 0f, -26.436f);
        a.elbowAnglesStart = new Vector3(0f, 63.073f, 1.508f);
        a.lowerArmAnglesStart = new Vector3(0f, 63.073f, -17.513f);

        // Its Start angles equal code 17's End angles, but its End angles do not return to code
        // 17's Start.
        a.directionType = 7; //7
        a.subDirectionType = 0;
        a.animTime = 0.28f;

        a.shoulderAnglesEnd = new Vector3(26.405f, -10f, -6.616f);
        a.upperArmAnglesEnd = new Vector3(24.982f, -20.151f, -11.027f);
        a.elbowAnglesEnd = new Vector3(0, -30.165f, 0);
        a.lowerArmAnglesEnd = new Vector3(-12.771f, -45.956f, -11.843f);

        a.code = 19;
        poses.Add(a);

        wrapper = new SingleArmPoseWrapper(new Vector3(0.4367945f, 0.8586688f, 0.4584178f), poses, 7, 0f, 0f);
        wrappers.Add(wrapper);

        poses = new List<SingleRightArmPoseSet>();
        a = new SingleRightArmPoseSet();
        a.shoulderAnglesStart = new Vector3(-87.099f, 0, 0);
        a.upperArmAnglesStart = new Vector3(-82.6f, -16.411f, -10.078f);
        a.elbowAnglesStart = new Vector3(-11.123f, 0f, 0f);
        a.lowerArmAnglesStart = new Vector3(-11.123f, 0f, 0f);

        a.directionType = 7; //7
        a.subDirectionType = 0;
        a.animTime = 0.28f;

        a.shoulderAnglesEnd = new Vector3(55.867f, 0, 0);
        a.upperArmAnglesEnd = new Vector3(55.867f, 0f, -17.933f);
        a.elbowAnglesEnd = new Vector3(0f, -70.626f, 0f);
        a.lowerArmAnglesEnd = new Vector3(0f, -70.626f, 0f);

        a.code = 20;
        poses.Add(a);

        wrapper = new SingleArmPoseWrapper(new Vector3(0.5514193f, 0.8227172f, 0.4073358f), poses, 7, 0f, 0f);
        wrappers.Add(wrapper);
        //===========================  右边胳膊类似伸懒腰 结束 =======================

    }


    

    /// <summary>
    /// Finds the PW set with the given code and returns a new SingleRightArmPoseSet_PW filled by
    /// CopyData, or null when no PW set has that code. The outer loop stops at the first wrapper
    /// that holds a match, so with duplicate codes the earliest entry in wrappers_pw wins. The
    /// stored object is never returned, so the caller gets its own instance rather than the table
    /// entry.
    /// </summary>
    private static SingleRightArmPoseSet_PW GetPWPoseByCode(byte code)
    {
        // The check is on wrappers_pw, but it calls Init, which rebuilds both lists.
        if (wrappers_pw == null)
        {
            Init();
        }

        // The list is empty only if Init_pw added nothing; returning null then lets
        // GetSinglePoseByCode fall through to the plain search.
        if (wrappers_pw.Count == 0)
        {
            return null;
        }

        SingleRightArmPoseSet_PW pose = null;

        foreach (SingleArmPoseWrapper wrapper in wrappers_pw)
        {
            // Null wrappers, and wrappers with a null or empty pose list, are skipped instead of
            // throwing.
            if (wrapper == null || wrapper.poses == null || wrapper.poses.Count == 0)
            {
                continue;
            }

            foreach (SingleRightArmPoseSet candidate in wrapper.poses)
            {
                // The type test guards the cast below, so a plain set stored here with a matching
                // code is passed over instead of leaving pose null through 'as'.
                if (candidate.code == code && candidate is SingleRightArmPoseSet_PW)
                {
                    pose = candidate as SingleRightArmPoseSet_PW;

                    // This break only leaves the inner loop; the pose check below ends the outer
                    // one.
                    break;
                }
            }

            if (pose != null)
            {
                break;
            }
        }

        // No PW set carries this code, which is the normal result for codes 1 to 20.
        if (pose == null) {
            return null;
        }

        // Copying into a new object keeps callers from changing the shared template through the
        // returned reference.
        SingleRightArmPoseSet_PW copy = new SingleRightArmPoseSet_PW();
        copy.CopyData(pose);

        return copy;
    }




    /// <summary>
    /// Resolves a code to a new pose set. A code found in the PW list returns that PW copy;
    /// otherwise the first plain set with the code is copied, and mirrored when isLeft is true. An
    /// unknown code returns null. Example: code 4 with isLeft true gives a new set built by
    /// CopyDataAsMirror from code 4's template, while code 102 gives a SingleRightArmPoseSet_PW
    /// whatever isLeft is.
    /// </summary>
    public static SingleRightArmPoseSet GetSinglePoseByCode(byte code, bool isLeft)
    {
        if (wrappers == null)
        {
            Init();
        }

        // An empty plain list returns null before the PW list is consulted, even for codes 100 to
        // 104.
        if (wrappers.Count == 0)
        {
            return null;
        }

        //PW动作 单独独出来，因为这个动作实在是太特殊了
        SingleRightArmPoseSet_PW pwPose = GetPWPoseByCode(code);
        // Reaching here means a PW set matched; isLeft is not applied to it, unlike the plain path
        // below.
        if (pwPose != null)
        {
            return pwPose;
        }

        SingleRightArmPoseSet pose = null;

        foreach (SingleArmPoseWrapper wrapper in wrappers)
        {
            if (wrapper == null || wrapper.poses == null || wrapper.poses.Count == 0)
            {
                continue;
            }

            // The first match in list order wins, and codes 1 to 20 each appear once here, so each
            // code has one candidate.
            foreach (SingleRightArmPoseSet candidate in wrapper.poses)
            {
                if (candidate.code == code)
                {
                    pose = candidate;

                    break;
                }
            }

            // This ends the outer loop once the inner loop has found a match.
            if (pose != null)
            {
                break;
            }
        }

        if (pose == null)
        {
            return null;
        }

        // A new object is filled rather than the template returned, so callers receive their own
        // instance.
        SingleRightArmPoseSet copy = new SingleRightArmPoseSet();
        // Both branches read the same stored set; isLeft only chooses the mirroring copy.
        if (isLeft)
        {
            copy.CopyDataAsMirror(pose);
        }
        else
        {
            copy.CopyData(pose); //如果是右胳膊动就拷贝右胳膊的数据，如果是左胳膊动就拷贝右胳膊的数据
        }

        return copy;
    }

    /// <summary>
    /// Searches wrappers_pw. Because isLeft is fixed to false, directions 5 to 8 are always
    /// measured against the right start anchor.
    /// </summary>
    public static SingleArmPoseWrapper GetSinglePoseWrapper_PW(Vector3 hand, byte poseDirection)
    {
        return GetSinglePoseWrapper_inner(hand, false, poseDirection, true);
    }

    /// <summary>
    /// Searches wrappers. isLeft matters only for directions 5 to 8, where it picks the left or
    /// right start anchor.
    /// </summary>
    public static SingleArmPoseWrapper GetSinglePoseWrapper(Vector3 hand, bool isLeft, byte poseDirection)
    {
        return GetSinglePoseWrapper_inner(hand, isLeft, poseDirection, false);
    }


    /// <summary>
    /// Returns the wrapper with the requested direction whose reference lies nearest the hand, or
    /// null when no wrapper in the chosen list has that direction. The distance measure depends on
    /// the direction: hand.y against pose_horzental_y for 1 and 2, absolute x against absolute
    /// pose_v_x for 3 and 4, and 3D distance to a start anchor for 5 to 8. On a tie the earlier
    /// wrapper is kept, because only a strictly smaller distance replaces the best.
    /// </summary>
    private static SingleArmPoseWrapper GetSinglePoseWrapper_inner(Vector3 hand, bool isLeft, byte poseDirection, bool isPw)
    {
        // The null and empty checks look at wrappers even when isPw selects wrappers_pw; Init
        // fills both lists, so after it runs either one is ready.
        if (wrappers == null)
        {
            Init();
        }

        if (wrappers.Count == 0)
        {
            return null;
        }
        // The value -1 means no candidate has been taken yet; real distances are never negative,
        // so the first wrapper that reaches a distance branch is always accepted.
        float wrapperhandDis = -1;
        SingleArmPoseWrapper bestWrapper = null;
        List<SingleArmPoseWrapper> wrapperlist = null;
        if (isPw)
        {
            wrapperlist = wrappers_pw;
        }
        else
        {
            wrapperlist = wrappers;
        }
        foreach (SingleArmPoseWrapper wrapper in wrapperlist)
        {
            // Wrappers of other directions are skipped before any distance is computed, so the
            // else branch below is reached only by a wrapper whose direction equals the request
            // and lies outside 1 to 8.
            if (wrapper.poseDirection != poseDirection)
            {
                continue;
            }

            if (poseDirection == 1 || poseDirection == 2) //水平或上下
            {
                // Example: with candidates at pose_horzental_y 1.5 and 1.9 and hand.y at 1.65, the
                // distances are 0.15 and 0.25, so the first candidate is kept.
                float distance = Mathf.Abs(hand.y - wrapper.pose_horzental_y);
                if (wrapperhandDis < 0 || distance < wrapperhandDis)
                {
                    wrapperhandDis = distance;
                    bestWrapper = wrapper;
                }
            }
            else if (poseDirection == 3 || poseDirection == 4) //垂直
            {
                // Comparing magnitudes ignores the sign of x: a hand.x of -0.7 or 0.7 against a
                // pose_v_x of 0.74 both give |0.7 - 0.74| = 0.04. The outer Abs turns the signed
                // difference into a distance.
                float distance = Mathf.Abs(Mathf.Abs(hand.x) - Mathf.Abs(wrapper.pose_v_x));
                if (wrapperhandDis < 0 || distance < wrapperhandDis)
                {
                    wrapperhandDis = distance;
                    bestWrapper = wrapper;
                }
            }
            else if (poseDirection == 5 || poseDirection == 6 || poseDirection == 7 || poseDirection == 8) //超前或向后
            {
                // Anchors come from the wrapper itself; the left anchor is used only for a plain
                // request with isLeft true.
                Vector3 anchor = isLeft ? wrapper.GetLeftAnchorStart() : wrapper.GetRightAnchorStart();
                float distance = Mathf.Abs(Vector3.Distance(hand, anchor));
                if (wrapperhandDis < 0 || distance < wrapperhandDis)
                {
                    wrapperhandDis = distance;
                    bestWrapper = wrapper;
                }
            }
            else
            {
                // Ends the scan and returns whatever was chosen so far, which is null if this was
                // the first wrapper with the requested direction.
                break;
            }
        }

        // The result is null when no entry had the direction, or when the break above came before
        // any candidate was taken.
        return bestWrapper;
    }


}
