namespace DDBattle
{
	/// <summary>
	/// Compares a skill owner's HP percentage with the skill's threshold (skillfix.hpop/hprhs).
	/// Codes: 0 ==, 1 !=, 2 &lt;, 3 &lt;=, 4 &gt;, 5 &gt;=. Any other code never matches.
	/// </summary>
	public static class RelOperator
	{
		public const int EQ = 0;
		public const int NE = 1;
		public const int LT = 2;
		public const int LE = 3;
		public const int GT = 4;
		public const int GE = 5;

		public static bool Exec(int lhs, int op, int rhs)
		{
			switch (op)
			{
			case EQ:
				return lhs == rhs;
			case NE:
				return lhs != rhs;
			case LT:
				return lhs < rhs;
			case LE:
				return lhs <= rhs;
			case GT:
				return lhs > rhs;
			case GE:
				return lhs >= rhs;
			}
			return false;
		}
	}
}
