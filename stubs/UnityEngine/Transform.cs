// Stand-in for part of the Unity engine (Transform, RectTransform), written for this project;
// not Unity's code. Scale is composed per axis, which is exact for uniform scales.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTf;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentTf == null ? localPosition : parentTf.TransformPointInternal(localPosition); }
            set { localPosition = parentTf == null ? value : parentTf.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTf == null ? localRotation : parentTf.rotation * localRotation; }
            set { localRotation = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTf == null ? localScale : Vector3.Scale(parentTf.lossyScale, localScale); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        /// <summary>Setting it keeps the world pose.</summary>
        public Transform parent
        {
            get { return parentTf; }
            set { SetParentInternal(value, true); }
        }

        internal Transform root
        {
            get { return parentTf == null ? this : parentTf.root; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }

        internal Vector3 TransformPointInternal(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir);
            }
        }

        internal void SetParentInternal(Transform newParent, bool keepWorld)
        {
            if (newParent == parentTf)
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (parentTf != null)
            {
                parentTf.children.Remove(this);
            }
            parentTf = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (keepWorld)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineHost.Reparented(this);
        }

        /// <summary>Puts another transform (a RectTransform) in this one's place.</summary>
        internal void ReplaceWith(Transform t)
        {
            t.localPosition = localPosition;
            t.localRotation = localRotation;
            t.localScale = localScale;
            t.parentTf = parentTf;
            if (parentTf != null)
            {
                parentTf.children[parentTf.children.IndexOf(this)] = t;
            }
            foreach (Transform c in children)
            {
                c.parentTf = t;
                t.children.Add(c);
            }
            children.Clear();
            owner.components[owner.components.IndexOf(this)] = t;
            t.owner = owner;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// This is a plain field here, separate from localPosition, so setting anchoredPosition
        /// moves nothing in this stub, unlike Unity, where it moves the transform relative to its
        /// anchors.
        /// </summary>
        public Vector2 anchoredPosition;

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); }
            set
            {
                anchoredPosition = new Vector2(value.x, value.y);
                localPosition = new Vector3(localPosition.x, localPosition.y, value.z);
            }
        }

        public Rect rect
        {
            // Only the width is filled, from sizeDelta.x; height, x and y stay 0 in this stub,
            // unlike Unity, which builds the whole rect from the anchors, the pivot and sizeDelta.
            get
            {
                Rect r = new Rect();
                r.width = sizeDelta.x;
                return r;
            }
        }
    }
}
