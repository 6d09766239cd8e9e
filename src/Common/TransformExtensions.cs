/*
 * Attaches transforms to parents and sets their local position, rotation and scale. Every
 * SetTransformParent overload passes its missing arguments on to the seven-argument one: zero
 * position, identity rotation, unit scale, and true for reposition and for resize. That overload
 * sends RectTransforms to a helper that also zeroes sizeDelta and plain transforms to the base
 * helper. Both paths reparent and then copy the parent's layer onto the child.
 */
namespace FendaTo.Common
{
    using UnityEngine;

    public static class TransformExtensions
    {
        public static Transform AddChild(this Transform parent, string name)
        {
            if (parent is RectTransform)
            {
                // Adding a RectTransform to a new GameObject replaces its plain Transform, so a
                // child of a UI parent is itself a UI element.
                var child = new GameObject(name).AddComponent<RectTransform>();
                child.gameObject.layer = parent.gameObject.layer;
                // SetParent keeps the world pose, but the next lines overwrite the local pose, so
                // the child always lands at its parent's origin.
                child.SetParent(parent);
                child.localPosition = Vector3.zero;
                child.localRotation = Quaternion.identity;
                child.localScale = Vector3.one;
                child.sizeDelta = Vector2.zero;

                return child;
            }
            else
            {
                var child = new GameObject(name).transform;
                child.gameObject.layer = parent.gameObject.layer;
                child.parent = parent.transform;
                child.localPosition = Vector3.zero;
                child.localRotation = Quaternion.identity;
                child.localScale = Vector3.one;

                return child;
            }
        }

        public static void SetAsSecondToLastSibling(this Transform target)
        {
            target.SetAsLastSibling();
            // Example: with four children, the target first moves to index 3 and then to index 2,
            // just before the child that was last.
            target.SetSiblingIndex(target.GetSiblingIndex() - 1);
        }

        public static void SetTransformParent(this Transform child, Transform parent)
        {
            SetTransformParent(child, parent, true, true);
        }

        public static void SetTransformParent(this Transform child, Transform parent, bool reposition)
        {
            SetTransformParent(child, parent, reposition, true);
        }

        public static void SetTransformParent(this Transform child, Transform parent, bool reposition, bool resize)
        {
            SetTransformParent(child, parent, Vector3.zero, Quaternion.identity, Vector3.one, reposition, resize);
        }

        public static void SetTransformParent(this Transform child, Transform parent, Vector3 positionOffset, Quaternion rotationOffset, Vector3 scaleOffset)
        {
            SetTransformParent(child, parent, positionOffset, rotationOffset, scaleOffset, true, true);
        }

        public static void SetTransformParent(this Transform child, Transform parent, Vector3 positionOffset, Quaternion rotationOffset, Vector3 scaleOffset, bool reposition)
        {
            SetTransformParent(child, parent, positionOffset, rotationOffset, scaleOffset, reposition, true);
        }

        public static void SetTransformParent(this Transform child, Transform parent, Vector3 positionOffset, Quaternion rotationOffset, Vector3 scaleOffset, bool reposition, bool resize)
        {
            if (child is RectTransform)
            {
                // The is-check has already proved that child is a RectTransform, so GetComponent
                // returns this same component.
                SetRectTransformParent(child.GetComponent<RectTransform>(), parent, reposition, resize, positionOffset, rotationOffset, scaleOffset);
            }
            else
            {
                SetBaseTransformParent(child, parent, reposition, positionOffset, rotationOffset, scaleOffset);
            }
        }

        private static void SetRectTransformParent(this RectTransform child, Transform parent, bool reposition, bool resize, Vector3 posOffset, Quaternion rotOffset, Vector3 scaleOffset)
        {
            SetBaseTransformParent(child, parent, reposition, posOffset, rotOffset, scaleOffset);

            // sizeDelta is zeroed only under a RectTransform parent, since it has no meaning for a
            // plain Transform parent.
            if(resize && parent is RectTransform)
                child.sizeDelta = Vector2.zero;
        }

        private static void SetBaseTransformParent(this Transform child, Transform parent, bool reposition, Vector3 posOffset, Quaternion rotOffset, Vector3 scaleOffset)
        {
            // Without reposition, SetParent keeps the child's world position, rotation and scale,
            // and only its local values change.
            child.SetParent(parent);

            if (reposition)
            {
                child.localPosition = posOffset;
                child.localRotation = rotOffset;
                child.localScale = scaleOffset;
            }

            // The layer is copied even when reposition is false, but only onto the child's own
            // GameObject, not onto its descendants.
            child.gameObject.layer = parent.gameObject.layer;
        }
    }
}
