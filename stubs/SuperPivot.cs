// Stand-in for the SuperPivot editor asset (not the asset itself): a small working replacement
// with the two calls AdaptableSupport makes.
using System.Linq;
using UnityEngine;

namespace SuperPivot
{
    public static class API
    {
        public enum Space { Hierarchical }

        /// <summary>The pivot, in the parent's space.</summary>
        public static Vector3 GetPivotPosition(Transform transform, Space space)
        {
            return transform.localPosition;
        }

        /// <summary>Moves the pivot there; the children stay where they are in the world.</summary>
        public static void SetPivot(Transform transform, Vector3 position, Space space)
        {
            Transform[] children = Enumerable.Range(0, transform.childCount).Select(transform.GetChild).ToArray();
            Vector3[] positions = children.Select(c => c.position).ToArray();
            transform.localPosition = position;
            for (int i = 0; i < children.Length; i++) children[i].position = positions[i];
        }
    }
}
