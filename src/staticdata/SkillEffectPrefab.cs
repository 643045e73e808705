/*
 * Maps an ID to an attribute, effect id, prefab name and se value.
 */
using UnityEngine;
 
namespace staticdata
{
	public class SkillEffectPrefab : IDataPool 
	{
		public int ID;
		public int 		attribute;
		public int 		effectID;
		public string 	prefabName;
		public int 		se;
	}
}
