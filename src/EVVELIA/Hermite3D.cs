using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// A Catmull-Rom spline that passes through every control point; t runs 0..1 over the whole
	/// path, each segment taking an equal share, and the end points are repeated to give the
	/// first and last segments their tangents.
	/// </summary>
	public class Hermite3D
	{
		private Vector3[] points;

		public Hermite3D(Vector3[] controlPoints)
		{
			points = controlPoints;
		}

		public Vector3 evalPtOnCatmullRom(float t)
		{
			int last = points.Length - 1;
			if (t < 0f) t = 0f;
			if (t > 1f) t = 1f;
			float pos = t * last;
			int seg = (int)pos;
			if (seg >= last)
			{
				seg = last - 1;
			}
			float u = pos - seg;

			Vector3 p0 = points[seg > 0 ? seg - 1 : 0];
			Vector3 p1 = points[seg];
			Vector3 p2 = points[seg + 1];
			Vector3 p3 = points[seg + 2 <= last ? seg + 2 : last];
			float u2 = u * u;
			float u3 = u2 * u;
			return 0.5f * ((2f * p1)
				+ (-p0 + p2) * u
				+ (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2
				+ (-p0 + 3f * p1 - 3f * p2 + p3) * u3);
		}
	}
}
