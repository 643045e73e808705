// Stand-in for LWF's ColorTransform: colour multipliers and additions applied to a whole LWF.
namespace LWF
{
	public class ColorTransform
	{
		public float multiRed, multiGreen, multiBlue, multiAlpha;
		public float addRed, addGreen, addBlue, addAlpha;

		public ColorTransform(float mr, float mg, float mb, float ma, float ar, float ag, float ab, float aa)
		{
			multiRed = mr;
			multiGreen = mg;
			multiBlue = mb;
			multiAlpha = ma;
			addRed = ar;
			addGreen = ag;
			addBlue = ab;
			addAlpha = aa;
		}
	}
}
