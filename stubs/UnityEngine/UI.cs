// Stand-in for Unity: the UI classes, their events and the vertex rebuild that mesh effects change.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (var l in listeners.ToList()) l(); }
	}
}

namespace UnityEngine.UI
{
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	public class VertexHelper
	{
		internal readonly List<UIVertex> vertices = new List<UIVertex>();
		public int currentVertCount { get { return vertices.Count; } }
		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }
		public void SetUIVertex(UIVertex vertex, int i) { vertices[i] = vertex; }
		internal void AddQuad(float x, float y, float w, float h, Color32 c)
		{
			foreach (var p in new[] { new Vector3(x, y + h, 0), new Vector3(x + w, y + h, 0), new Vector3(x + w, y, 0), new Vector3(x, y, 0) })
				vertices.Add(new UIVertex { position = p, color = c });
		}
	}

	/// <summary>
	/// A plain class owned by each Graphic, with a settable rect that starts at 100 by 100; in
	/// Unity RectTransform is a Transform component, and its rect is read-only and derived from
	/// anchors and size.
	/// </summary>
	public class RectTransform
	{
		public Rect rect = new Rect(0, 0, 100, 100);
	}

	public class Graphic : Behaviour
	{
		Color graphicColor = Color.white;
		bool dirty = true;
		public readonly RectTransform rectTransform = new RectTransform();
		/// <summary>The vertices of the last rebuild, for the host to read.</summary>
		public List<UIVertex> vertices = new List<UIVertex>();

		public Color color { get { return graphicColor; } set { graphicColor = value; SetVerticesDirty(); } }
		public void SetVerticesDirty() { dirty = true; }

		internal virtual void PopulateMesh(VertexHelper vh)
		{
			var r = rectTransform.rect;
			vh.AddQuad(r.x, r.y, r.width, r.height, color);
		}

		internal void Rebuild()
		{
			if (!dirty) return;
			dirty = false;
			var vh = new VertexHelper();
			PopulateMesh(vh);
			foreach (var effect in gameObject.components.OfType<BaseMeshEffect>().Where(e => e.enabled)) effect.ModifyMesh(vh);
			vertices = vh.vertices;
		}
	}

	public class Text : Graphic
	{
		string content = string.Empty;
		public string text { get { return content; } set { content = value ?? string.Empty; SetVerticesDirty(); } }

		/// <summary>One quad per visible character, laid out in lines of fixed-size glyphs.</summary>
		internal override void PopulateMesh(VertexHelper vh)
		{
			float x = 0, y = 0;
			foreach (char c in content)
			{
				if (c == '\n') { x = 0; y -= 20; continue; }
				if (!char.IsWhiteSpace(c)) vh.AddQuad(x, y, 10, 16, color);
				x += 10;
			}
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class GraphicRaycaster : Behaviour { }

	public abstract class BaseMeshEffect : MonoBehaviour
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
		public abstract void ModifyMesh(VertexHelper vh);
	}
}
