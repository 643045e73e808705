using UnityEngine;
using System.Collections.Generic;

namespace DD
{
	/// <summary>
	/// Holds the sprite-animation effect prefabs by name ("e_attack_001", "e_state_024", a skill
	/// effect's prefabName, ...) and spawns them. Prefabs come from the inspector list, or else
	/// from Resources/effect/ by name.
	/// </summary>
	public class AnimationEffectManager : MonoBehaviour
	{
		private const string _RESOURCE_PATH = "effect/";

		public GameObject[] _effectPrefabs;

		private Dictionary<string, GameObject> _prefabs;

		/// <summary>
		/// Registers the prefabs by name (the dungeon does this while it opens).
		/// </summary>
		public void InitLoadEffect()
		{
			if( _prefabs != null )
			{
				return;
			}
			_prefabs = new Dictionary<string, GameObject>();
			if( _effectPrefabs == null )
			{
				return;
			}
			foreach( GameObject prefab in _effectPrefabs )
			{
				if( prefab != null )
				{
					_prefabs[prefab.name] = prefab;
				}
			}
		}

		public List<string> GetPrefabList()
		{
			InitLoadEffect();
			return new List<string>( _prefabs.Keys );
		}

		/// <summary>
		/// Spawns the effect under parent and returns its animation, which starts on the next
		/// frame. setLayer puts the effect on the parent's layer. A name without a prefab gives
		/// an empty effect that ends at once.
		/// </summary>
		public UI2DSpriteAnimation SetAnimationEffect( string key, Transform parent, bool setLayer = true )
		{
			InitLoadEffect();

			GameObject prefab;
			if( _prefabs.TryGetValue( key, out prefab ) == false )
			{
				prefab = Resources.Load( _RESOURCE_PATH + key ) as GameObject;
				if( prefab != null )
				{
					_prefabs[key] = prefab;
				}
			}

			GameObject go;
			if( prefab != null )
			{
				go = NGUITools.AddChild( parent.gameObject, prefab );
			}
			else
			{
				Debug.LogWarning( "effect " + key + " notFound." );
				go = new GameObject( key );
				go.transform.parent = parent;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
			}
			go.name = key;
			if( setLayer )
			{
				NGUITools.SetLayer( go, parent.gameObject.layer );
			}

			UI2DSpriteAnimation anim = go.GetComponent<UI2DSpriteAnimation>();
			if( anim == null )
			{
				if( go.GetComponent<UI2DSprite>() == null )
				{
					go.AddComponent<UI2DSprite>();
				}
				anim = go.AddComponent<UI2DSpriteAnimation>();
			}
			return anim;
		}
	}
}
