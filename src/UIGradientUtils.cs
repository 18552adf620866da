using UnityEngine;

public static class UIGradientUtils
{
	/// <summary>
	/// A 2x3 matrix: the linear part and the offset of an affine map of 2D points.
	/// </summary>
	public struct Matrix2x3
	{
		public float m00, m01, m02, m10, m11, m12;

		public Matrix2x3 (float m00, float m01, float m02, float m10, float m11, float m12)
		{
			this.m00 = m00; this.m01 = m01; this.m02 = m02;
			this.m10 = m10; this.m11 = m11; this.m12 = m12;
		}

		public static Vector2 operator * (Matrix2x3 m, Vector2 v)
		{
			return new Vector2 (m.m00 * v.x + m.m01 * v.y + m.m02, m.m10 * v.x + m.m11 * v.y + m.m12);
		}
	}

	// The unit-rect corners in a glyph quad's vertex order: top-left, top-right, bottom-right, bottom-left.
	public static readonly Vector2[] VerticePositions = {
		new Vector2 (0, 1), new Vector2 (1, 1), new Vector2 (1, 0), new Vector2 (0, 0)
	};

	public static Vector2 RotationDir (float angle)
	{
		float rad = angle * Mathf.Deg2Rad;
		return new Vector2 (Mathf.Cos (rad), Mathf.Sin (rad));
	}

	/// <summary>
	/// Maps a point of rect into gradient space: y runs from 0 to 1 across the rect along dir, x
	/// likewise across it.
	/// </summary>
	public static Matrix2x3 LocalPositionMatrix (Rect rect, Vector2 dir)
	{
		float cx = rect.x + rect.width / 2, cy = rect.y + rect.height / 2;
		float along = Mathf.Abs (dir.x) * rect.width + Mathf.Abs (dir.y) * rect.height;
		float across = Mathf.Abs (dir.y) * rect.width + Mathf.Abs (dir.x) * rect.height;
		return new Matrix2x3 (
			-dir.y / across, dir.x / across, 0.5f - (-dir.y * cx + dir.x * cy) / across,
			dir.x / along, dir.y / along, 0.5f - (dir.x * cx + dir.y * cy) / along);
	}
}
