/*
 * A xorshift generator with four 64-bit state words: getNext advances the state and returns w with
 * the sign bit cleared. next(bits) keeps the top bits of its low 48 bits, and nextInt, nextFloat
 * and value build on it. getCurrentSeedForHibernation returns the state so the long[] constructor
 * can resume the same sequence, and the copy constructor clones the state.
 */
namespace EVVELIA
{
	//-----------------------------------------------------
	// Description: XORShiftの回転のRandam計算に使われる乱数生成のコラス
	//-----------------------------------------------------
	public class XorShiftRnd 
	{
		private const float FLOAT24 = 5.9604645E-08f;

		private long x = 123456789L;
		private long y = 362436069L;
		private long z = 521288629L;
		private long w = 88675123L;
		
		public XorShiftRnd() {}
		public XorShiftRnd( XorShiftRnd src )
		{
			this.x = src.x;
			this.y = src.y;
			this.z = src.z;
			this.w = src.w;
		}
		
		/// <summary>
		/// Only x is replaced; y, z and w keep their defaults, and setSeed does the same.
		/// </summary>
		public XorShiftRnd( long seed ){ this.x = seed; }
		/// <summary>
		/// The array needs at least four elements, in the order that getCurrentSeedForHibernation
		/// returns them.
		/// </summary>
		public XorShiftRnd( long[] seed )
		{
			this.x = seed[0];
			this.y = seed[1];
			this.z = seed[2];
			this.w = seed[3];
		}
		
		public long getNext() {
			long t = (x ^ (x << 11));
			x = y; y = z; z = w;
			w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));
			return w & 0x7FFFFFFFFFFFFFFFL;
		}
		
		public long[] getCurrentSeedForHibernation()
		{
			long[] val = new long[4];
			val[0] = this.x;
			val[1] = this.y;
			val[2] = this.z;
			val[3] = this.w;
			return val;
		}

		public void setSeed(long seed) {
			this.x = seed;
		}
		
		protected long next(int bits) {
			long n = this.getNext()&0x0000FFFFFFFFFFFFL;
			// For next(24) the shift is 48-24=24, leaving a value from 0 to 16777215; nextFloat
			// scales that to just under 1.
			return (long)((ulong)n >> (48 - bits));
		}
		
		public int nextInt(int n) {
			// A power-of-two n scales a 31-bit draw, so n=8 keeps its top 3 bits. Otherwise the
			// loop redraws whenever the sum overflows to negative, which discards the final
			// partial block so every remainder is equally likely.
			if ((n & -n) == n) return (int)((n * (long)next(31)) >> 31);
			int bits, val;
			do {
				bits = (int)next(31);
				val = bits % n;
			} while (bits - val + (n - 1) < 0);
			
			return val;
		}

		public float nextFloat() {
			return next(24) * FLOAT24;
		}
		
		public float value {
			get { return this.nextFloat(); }
		}

		// util
		public static int[] ConvertLongArrayToIntArray( long[] fromLong )
		{
			int[] val = new int[fromLong.Length];
			for(int i=0;i<val.Length;i++){
				// The cast keeps only the low 32 bits, so a state passed through int and back may
				// not match.
				val[i] = (int) fromLong[i];
			}
			return val;
		}
		
		public static long[] ConvertIntArrayToLongArray( int[] fromInt )
		{
			long[] val = new long[fromInt.Length];
			for(int i=0;i<val.Length;i++){
				val[i] = fromInt[i];
			}
			return val;
		}
	}
}	
