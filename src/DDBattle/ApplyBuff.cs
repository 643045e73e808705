/*
 * Builds, once before the class is first used, a shared array of 28 buff-effect handlers indexed
 * by slot. Slot 0 is the neutral base handler, and slots 1 to 27 hold A1 to A27, each overriding
 * one or two hooks.
 */
namespace DDBattle
{
	public class ApplyBuff
	{
		public static NullApplyBuff[] funcs;
		static ApplyBuff()
		{
			NullApplyBuff[] array = new NullApplyBuff[28];
			array[0] = new NullApplyBuff();
			array[1] = new A1();
			array[2] = new A2();
			array[3] = new A3();
			array[4] = new A4();
			array[5] = new A5();
			array[6] = new A6();
			array[7] = new A7();
			array[8] = new A8();
			array[9] = new A9();
			array[10] = new A10();
			array[11] = new A11();
			array[12] = new A12();
			array[13] = new A13();
			array[14] = new A14();
			array[15] = new A15();
			array[16] = new A16();
			array[17] = new A17();
			array[18] = new A18();
			array[19] = new A19();
			array[20] = new A20();
			array[21] = new A21();
			array[22] = new A22();
			array[23] = new A23();
			array[24] = new A24();
			array[25] = new A25();
			array[26] = new A26();
			array[27] = new A27();
			// The field is assigned only after every slot is filled, so no slot is ever null.
			ApplyBuff.funcs = array;
		}
	}
}
