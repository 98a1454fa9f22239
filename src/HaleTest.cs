/*
 * Lets a developer left-click on scene colliders to place circles with a random radius between 0.5
 * and 2, and draws every stored circle as a red wire-sphere gizmo. Update adds one circle each
 * time the button is released over a hit. Each circle after the first is placed relative to
 * earlier ones. OnEnable empties the list, so every enable starts with no circles.
 */
using System.Collections.Generic;
using UnityEngine;

public class HaleTest : MonoBehaviour
{
    private struct Circle
    {
        public Vector3 position;
        public float radius;
    }

    private List<Circle> m_CircleList = new List<Circle>();

    private void OnEnable()
    {
        m_CircleList.Clear();
    }

    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out RaycastHit hit))
            {
                Circle data;
                data.radius = Random.Range(0.5f, 2f);
                switch (m_CircleList.Count)
                {
                    case 0:
                        data.position = hit.point;
                        break;
                    case 1:
                        // The second circle touches the first. Its center is the first center
                        // moved toward the click by the sum of both radii. Example: first at the
                        // origin with radius 1, click at (4,0,0), new radius 0.5 gives (1.5,0,0).
                        data.position = m_CircleList[0].position + (hit.point - m_CircleList[0].position).normalized * (m_CircleList[0].radius + data.radius);
                        break;
                    default:
                        // From the third circle on, the position comes from CollisionHelper, using
                        // the first circle and the most recently added one.
                        data.position = CollisionHelper.GetOutsideCirclePosition(m_CircleList[0].position, m_CircleList[0].radius, m_CircleList[m_CircleList.Count - 1].position, m_CircleList[m_CircleList.Count - 1].radius, data.radius);
                        break;
                }
                m_CircleList.Add(data);
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        for (int i = 0; i < m_CircleList.Count; ++i)
        {
            Circle data = m_CircleList[i];
            Gizmos.DrawWireSphere(data.position, m_CircleList[i].radius);
        }
    }
}
