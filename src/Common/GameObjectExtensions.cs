namespace FendaTo.Common
{
    using UnityEngine;

    /// <summary>
    /// GameObject counterparts of the TransformExtensions helpers.
    /// </summary>
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Same rules as Transform.AddChild: the child takes the parent's layer and a neutral
        /// local pose.
        /// </summary>
        public static GameObject AddChild(this GameObject parent, string name)
        {
            return parent.transform.AddChild(name).gameObject;
        }

        public static T GetOrAddComponent<T>(this GameObject target) where T : Component
        {
            T component = target.GetComponent<T>();
            return component ? component : target.AddComponent<T>();
        }
    }
}
