/*
 * Pairs an extra damage amount with the type it is shown as.
 */
namespace DDBattle
{
	public class DamageAddType
	{
		public int _damage;
		public _DAMGAE_TYPE _type;

		public DamageAddType(int damage, _DAMGAE_TYPE type)
		{
			_damage = damage;
			_type = type;
		}
	}
}
