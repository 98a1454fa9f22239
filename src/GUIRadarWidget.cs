/*
 * A UI Graphic that draws a filled radar chart. Each value scales the local position of the
 * matching point transform. The polygon is emitted as one quad per pair of neighbouring points,
 * wrapping from last to first, with the fourth corner repeating the centre so each quad draws a
 * triangle. Centre vertices use Graphic.color and outer ones use color1, giving a gradient. While
 * isEditing, Update redraws every frame with all values 1 so the shape follows the points; a
 * SetValue call from elsewhere clears isEditing and stops this.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIRadarWidget : Graphic
{
    public Color color1;

    [Header("角度的中心点")]
    public Transform center;
    [Header("与中点形成3角形的多个顶点，个数在这里增加")]
    public List<Transform> points;


    private List<UIVertex> currentUIVertexList = new List<UIVertex>();

    private bool isEditing = true;
    private List<float> floatList = new List<float>();



    /// <summary>
    /// A centre and two outer points turned into four vertices, the centre repeated last, matching
    /// the quad layout built in RefreshUIVertex.
    /// </summary>
    public struct ThreeToFourVertex
    {
        public Vector2 original;
        public Vector2 point1;
        public Vector2 point2;

        public ThreeToFourVertex(Vector2 _original,Vector2 _point1,Vector2 _point2)
        {
            original = _original;
            point1 = _point1;
            point2 = _point2;
        }

        public UIVertex[] ToUIVertex(Color _original,Color _extend)
        {
            UIVertex[] uiVertexs = { UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert };
            uiVertexs[0].color = _original;
            uiVertexs[0].position = original;
            uiVertexs[1].color = _extend;
            uiVertexs[1].position = point1;
            uiVertexs[2].color = _extend;
            uiVertexs[2].position = point2;
            uiVertexs[3].color = _extend;
            uiVertexs[3].position = original;
            return uiVertexs;
        }
        public Vector2[] ToVect2Array()
        {
            Vector2[] vect2Array = { original,point1,point2,original };
            return vect2Array;
        }
    }

    /// <summary>
    /// 设置数据值
    /// </summary>
    /// <param name="_valueSet">设置的数据元素个数不应该大于顶点数，否则自动削减</param>
    public void SetValue(List<float> _valueSet)
    {
        // Extra values only trigger a log; they are dropped by the Min below.
        if(_valueSet.Count > points.Count)
        {
            CatDebugger.Log(string.Format("没有足够的顶点数,最多支持{0}个数值，这取决于Points的数量！", points.Count));
        }
        isEditing = false;
        int min = Mathf.Min(_valueSet.Count, points.Count);
        List<float> valueSet = new List<float>(_valueSet.GetRange(0, min));
        List<Transform> _points = new List<Transform>(points.GetRange(0, min));
        List<Vector2> vect2List = new List<Vector2>();

        for (int i = 0; i < _points.Count; i++)
        {
            // A value scales the point about its local origin, not about center; 0.5 halves that
            // distance.
            vect2List.Add(new Vector2(_points[i].localPosition.x, _points[i].localPosition.y) * valueSet[i]);
        }
        RefreshUIVertex(vect2List);
    }

    private void RefreshUIVertex(List<Vector2> _vertexList)
    {
        currentUIVertexList.Clear();

        // An empty input clears the mesh but still marks it for rebuild.
        if (_vertexList.Count == 0)
        {
            SetVerticesDirty();
            return;
        }

        //将算法插入，修改uivertex列表
        Vector2 centerV;
        if (center)
        {
            centerV = new Vector2(center.localPosition.x, center.localPosition.y);
        }
        else
        {
            centerV = Vector2.zero;
        }
        
        List<Vector2> newVertexList = new List<Vector2>(_vertexList);
        // Appending the first point closes the loop: 5 points give 5 quads and 20 vertices.
        newVertexList.Add(_vertexList[0]);

        for (int i = 0; i < newVertexList.Count -1; i++)
        {
            UIVertex original = UIVertex.simpleVert;
            original.color = color;
            original.position = centerV;
            currentUIVertexList.Add(original);

            UIVertex vertex1 = UIVertex.simpleVert;
            vertex1.color = color1;
            vertex1.position = newVertexList[i];
            currentUIVertexList.Add(vertex1);

            UIVertex vertex2 = UIVertex.simpleVert;
            vertex2.color = color1;
            vertex2.position = newVertexList[i+1];
            currentUIVertexList.Add(vertex2);

            UIVertex vertex3 = UIVertex.simpleVert;
            vertex3.color = color1;
            vertex3.position = centerV;
            currentUIVertexList.Add(vertex3);
        }

        SetVerticesDirty();
    }



    void Update()
    {
        if (isEditing)
        {
            floatList.Clear();
            for (int i = 0; i < points.Count; i++)
            {
                floatList.Add(1);
            }
            SetValueEditing();
        }
    }

    private void SetValueEditing()
    {
        SetValue(floatList);
        // SetValue clears isEditing, so editing mode restores it afterwards.
        isEditing = true;
    }

    protected override void OnFillVBO(List<UIVertex> vbo)
    {
        // Hands over the cached vertices; SetVerticesDirty is what makes the UI call this again.
        vbo.AddRange(currentUIVertexList);
    }
}
