/*
 * A DynamicProp that adds a setup position and rotation.
 */
using UnityEngine;
using DraroNor.Core.Other;


namespace DraroNor.Common {
    public class Setupable : DynamicProp {
        public Vector3 setupPosition;
        public Vector3 setupRotation;
    }
}
