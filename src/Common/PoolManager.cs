namespace FendaTo.Common
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Reuses copies of prefabs. Request hands out a recycled copy of the same prefab when one is
    /// free, otherwise a new one; Recycle deactivates an object and keeps it for the next Request.
    /// Positions given with a parent are local to it.
    /// </summary>
    public static class PoolManager
    {
        #region Fields

        /// <summary>
        /// Free copies by the instance id of the prefab they came from.
        /// </summary>
        private static readonly Dictionary<int, Stack<GameObject>> pools = new Dictionary<int, Stack<GameObject>>();

        /// <summary>
        /// Prefab instance id of every copy made here.
        /// </summary>
        private static readonly Dictionary<GameObject, int> origins = new Dictionary<GameObject, int>();

        #endregion

        #region Methods

        public static T Request<T>(T prefab) where T : Component
        {
            return Request(prefab, null, prefab.transform.localPosition, prefab.transform.localRotation);
        }

        public static T Request<T>(T prefab, Transform parent) where T : Component
        {
            return Request(prefab, parent, prefab.transform.localPosition, prefab.transform.localRotation);
        }

        public static T Request<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
        {
            return Request(prefab, null, position, rotation);
        }

        public static T Request<T>(T prefab, Transform parent, Vector3 localPosition, Quaternion localRotation) where T : Component
        {
            GameObject copy = Take(prefab.gameObject.GetInstanceID());
            if (copy == null)
            {
                copy = Object.Instantiate(prefab.gameObject, parent, false);
                origins[copy] = prefab.gameObject.GetInstanceID();
            }
            else
            {
                copy.transform.SetParent(parent, false);
                copy.transform.localScale = prefab.transform.localScale;
            }

            copy.transform.localPosition = localPosition;
            copy.transform.localRotation = localRotation;
            copy.SetActive(true);

            return copy.GetComponent<T>();
        }

        /// <summary>
        /// Objects that did not come from Request are only deactivated.
        /// </summary>
        public static void Recycle(GameObject target)
        {
            if (!target) return;

            target.SetActive(false);

            int origin;
            if (origins.TryGetValue(target, out origin))
            {
                Stack<GameObject> pool;
                if (!pools.TryGetValue(origin, out pool))
                    pools[origin] = pool = new Stack<GameObject>();
                if (!pool.Contains(target))
                    pool.Push(target);
            }
        }

        /// <summary>
        /// Skips copies destroyed since they were recycled, for example with their old scene.
        /// </summary>
        private static GameObject Take(int origin)
        {
            Stack<GameObject> pool;
            if (!pools.TryGetValue(origin, out pool)) return null;

            while (pool.Count > 0)
            {
                GameObject copy = pool.Pop();
                if (copy) return copy;
                origins.Remove(copy);
            }
            return null;
        }

        #endregion
    }
}
