/*
 * Tints a UI graphic's mesh with a two-color gradient each time the mesh is rebuilt, multiplying
 * every vertex color by a blend of m_color2 and m_color1 along the direction set by m_angle.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Text Gradient")]
public class UITextGradient : BaseMeshEffect
{
    [Range(-180,180)]
	public float m_angle;
    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (enabled == false)
        {
            return;
        }

        var rectTransform = graphic.rectTransform;
        Rect rect = rectTransform.rect;

        var dir = UIGradientUtils.RotationDir(m_angle);

        var localPositionMatrix = UIGradientUtils.LocalPositionMatrix(new Rect(0, 0, 1, 1), dir);

        var vertex = default(UIVertex);
        for (int index = 0; index < vh.currentVertCount; ++index)
        {
            vh.PopulateUIVertex(ref vertex, index);

            // The corner comes from index % 4, so each quad, such as one glyph, gets the whole
            // gradient.
            var localPosition = UIGradientUtils.VerticePositions[index % 4];

            var position = localPositionMatrix * localPosition;

            // Multiply the gradient by the vertex color
            vertex.color = vertex.color * Color.Lerp(m_color2, m_color1, position.y);

            vh.SetUIVertex(vertex, index);
        }
        
    }
}
