// Stand-in for LWF's ColorTransform: colour multipliers and additions applied to a whole LWF (nothing is drawn here).
namespace LWF
{
	public class ColorTransform
	{
		public ColorTransform(float mr, float mg, float mb, float ma, float ar, float ag, float ab, float aa)
		{
		}
	}
}
