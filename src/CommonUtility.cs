using UnityEngine;

/// <summary>
/// Helpers over an object's hierarchy.
/// </summary>
public static class CommonUtility
{
    /// <summary>
    /// The first transform named _name below _parent at any depth, searching each level before
    /// the next; null if there is none.
    /// </summary>
    public static Transform FindChildTransform(Transform _parent, string _name)
    {
        System.Collections.Generic.Queue<Transform> queue = new System.Collections.Generic.Queue<Transform>();
        queue.Enqueue(_parent);
        while (queue.Count > 0)
        {
            Transform current = queue.Dequeue();
            for (int i = 0; i < current.childCount; i++)
            {
                Transform child = current.GetChild(i);
                if (child.name == _name)
                {
                    return child;
                }
                queue.Enqueue(child);
            }
        }
        return null;
    }
}
