// Stand-in for Unity: the immediate-mode GUI. A tap given by the host goes to the first button it falls in.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; }
		public static Color color { get; set; }

		static Rect OnScreen(Rect r)
		{
			var a = matrix.MultiplyPoint(new Vector2(r.x, r.y));
			var b = matrix.MultiplyPoint(new Vector2(r.x + r.width, r.y + r.height));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}

		public static bool Button(Rect position, string text) { return Button(position, text, null); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			var r = OnScreen(position);
			string texture = style != null && style.normal.background ? " " + style.normal.background.name : string.Empty;
			Host.Drawn.Add("Button '" + text + "'" + texture + " " + r + " alpha " + color.a);
			// Here a click is only the host's tap landing in the on-screen rect, and it is used up
			// so later buttons miss it; Unity's Button reacts to mouse and touch events.
			if (Host.tap == null || !r.Contains(Host.tap.Value)) return false;
			Host.tap = null;
			return true;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Host.Drawn.Add("Texture " + (image ? image.name : "none") + " " + OnScreen(position));
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			var rotation = Matrix4x4.TRS(Vector3.zero, new Quaternion(0, 0, Mathf.Sin(angle * Mathf.Deg2Rad / 2), Mathf.Cos(angle * Mathf.Deg2Rad / 2)), new Vector3(1, 1, 1));
			GUI.matrix = Matrix4x4.TRS(new Vector3(pivotPoint.x, pivotPoint.y, 0), Quaternion.identity, new Vector3(1, 1, 1)) * rotation
				* Matrix4x4.TRS(new Vector3(-pivotPoint.x, -pivotPoint.y, 0), Quaternion.identity, new Vector3(1, 1, 1)) * GUI.matrix;
		}
	}
}
