/*
 * Replaces a Simple image's quad with the same quad plus a half-ellipse fan around a point at the
 * middle of its bottom edge, stretching texture coordinates the same way. ModifyMesh rebuilds the
 * reused vertex and index lists on every mesh pass; Refresh marks the vertices dirty so changed
 * settings take effect.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

[RequireComponent(typeof(Image))]
public class UIPopupWindowEdge : BaseMeshEffect
{
  public Image image;
  public float addRx;
  public float addRy;
  public int division = 24;

  List<UIVertex> verts = new List<UIVertex>();
  List<int> indices = new List<int>();

  public override void ModifyMesh(VertexHelper _helper)
  {
    if( IsActive() == false )
    {
      return;
    }

    // Other image types keep their generated mesh unchanged.
    if( image.type != Image.Type.Simple )
    {
      return;
    }
    verts.Clear();
    indices.Clear();
    AddVertMesh(_helper);
    AddQuad(0,1,2,3);
    AddCorner(4,1,Mathf.PI);
    _helper.Clear();
    _helper.AddUIVertexStream(verts,indices);
  }

  public void AddVertMesh(VertexHelper _helper)
  {
    for(int i = 0;i < 4;++i)
    {
      UIVertex vert = new UIVertex();
      _helper.PopulateUIVertex(ref vert,i);
      verts.Add(vert);
    }
    // Vertex 4 is the midpoint of vertices 0 and 3, the bottom corners of a Simple image, raised
    // by addRy.
    UIVertex vertC = verts[0];
    vertC.position = (verts[0].position + verts[3].position) * 0.5f;
    vertC.uv0 = (verts[0].uv0 + verts[3].uv0) * 0.5f;
    vertC.position += new Vector3(0,addRy,0);
    verts.Add(vertC);
  }

  public void AddQuad(int _0,int _1,int _2,int _3)
  {
    indices.Add(_0);
    indices.Add(_1);
    indices.Add(_2);
    indices.Add(_0);
    indices.Add(_2);
    indices.Add(_3);
  }

  /// <summary>
  /// The radii are the center-to-_ir distances scaled by addRx and addRy. Angles run from _startRad
  /// downward in steps of π/division; starting from π, that sweeps left, over the top, to the
  /// right. With division 24 this adds 25 vertices and 24 triangles fanned around _ic.
  /// </summary>
  public void AddCorner(int _ic,int _ir,float _startRad)
  {
    UIVertex vert = verts[_ir];
    float addX = Mathf.Abs(vert.position.x - verts[_ic].position.x) * addRx;
    float addY = Mathf.Abs(vert.position.y - verts[_ic].position.y) * addRy;
    float addUVx = Mathf.Abs(vert.uv0.x - verts[_ic].uv0.x) * addRx;
    float addUVy = Mathf.Abs(vert.uv0.y - verts[_ic].uv0.y) * addRy;

    int top = verts.Count;
    for(int i = 0;i <= division;++i)
    {
      float rad = _startRad - i * Mathf.PI / division;
      float cos = Mathf.Cos(rad);
      float sin = Mathf.Sin(rad);
      UIVertex ins = new UIVertex();
      ins = verts[_ic];
      ins.position += new Vector3(cos * addX,sin * addY,0);
      ins.uv0 += new Vector2(cos * addUVx,sin * addUVy);
      verts.Add(ins);
    }
    for(int i = 0;i < division;++i)
    {
      indices.Add(_ic);
      indices.Add(top + i + 1);
      indices.Add(top + i);
    }
  }

  public void Refresh()
  {
    graphic.SetVerticesDirty();
  }
}
