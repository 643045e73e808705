/*
 * Shows one character on the gacha screen. Initialize adds a character icon under the given parent
 * and fills it with the chara_t from GetMaxCharaData, then prints that record's HP, speed, attack
 * and defence. SetRestNum prints a remaining count over a maximum.
 */
using UnityEngine;


namespace EVVELIA
{
/** ガチャ画面用。
 */
public class LossLeaderPlate : MonoBehaviour
{
	public GameObject	_prefabChara;
	public GameObject	_parentChara;

	// 数字
	public dd_Number _numRest;
	public dd_Number _numMax;
	
	public dd_Number _numHp;
	public dd_Number _numSpd;
	public dd_Number _numAtk;
	public dd_Number _numDef;


	private staticdata.chara _charaData;

	private GameObject		_goCharaIcon;



	public void Initialize( staticdata.chara sdChara )
	{
		_charaData = sdChara;
	
		_goCharaIcon = NGUITools.AddChild( _parentChara, _prefabChara );
		NGUITools.SetLayer( _goCharaIcon, _parentChara.layer );
		dd_Character charaIcon = _goCharaIcon.GetComponent< dd_Character >();
		
		charaIcon.Initialize();
		
		// The stat labels show this derived record, not the static data passed in.
		chara_t charaData = dd_DataPool.root.GetMaxCharaData( _charaData );
	
		charaIcon.SetCharaData( charaData, _charaData );
		
		_numHp.UpdateNumber( charaData.hp.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numSpd.UpdateNumber( charaData.spd.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numAtk.UpdateNumber( charaData.atk.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numDef.UpdateNumber( charaData.def.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		// All stat labels use depth 15, the same depth as the count labels.
		_numHp.UpdateDepth( 15 );
		_numSpd.UpdateDepth( 15 );
		_numAtk.UpdateDepth( 15 );
		_numDef.UpdateDepth( 15 );
	}
	
	
	public void SetRestNum( int rest, int max )
	{
		_numRest.UpdateNumber( rest.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		// The maximum gets a leading slash, so rest 3 and max 10 show as "3" and "/10".
		_numMax.UpdateNumber( "/" + max.ToString(), dd_Number.NumberColor.BASECOLOR, false );
		_numRest.UpdateDepth( 15 );
		_numMax.UpdateDepth( 15 );
	}

	/// <summary>
	/// Null until Initialize has run.
	/// </summary>
	public GameObject GetCharaIconGameObject()
	{
		return _goCharaIcon;
	}
}
}
