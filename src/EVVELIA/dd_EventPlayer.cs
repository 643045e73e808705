/*
 * Plays an LWF animation as a scripted event. Initialize, or InitializeDun for an NGUI stage, sets
 * the shared LWF loaders and starts loading. OnPostload then finds the "screen_mc" clip, hides it
 * and plays it until a "first_stop" or "stop" event reaches OnEventReady, which stops and shows
 * the clip and sends "FINISH". Play is meant to run after that: it registers fsCommand and sound
 * handlers on the loaded object and jumps to a label. ReplaceTexture swaps textures in the shared
 * LWF texture cache. Every callback goes through the single _listener field, which Initialize,
 * InitializeDun and Play each replace.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace EVVELIA{
public class dd_EventPlayer
{
	GameObject			_parent;
	/// <summary>
	/// Child of _parent that holds the full-screen collider and the LWFObject; ReleaseEventPlayer
	/// destroys it.
	/// </summary>
	GameObject			_positiongo;
	LWFObject			_lwfObj;
	/// <summary>
	/// The "screen_mc" clip found in OnPostload; Play, OnEventReady and the fsCommand handlers use
	/// it, so they rely on OnPostload having found it.
	/// </summary>
	LWF.Movie			_lwfMc;
	/// <summary>
	/// Time.timeScale as it was before Initialize set it to 1.
	/// </summary>
	float				_timeScale;
	Action<string>		_listener;
	/// <summary>
	/// Load path, also used as the folder prefix of texture cache keys in ReplaceTexture.
	/// </summary>
	string				_filename;
	// NGUI
	private Material _materialSpriteWithMask;
	private UILWFObject _dunLwfStage;

	public dd_EventPlayer()
	{
	}

	public void Initialize( GameObject parent, string filename, Action<String> listener )
	{
		_parent    = parent;
		_listener  = listener;
		
		SetEventLoader();
		_timeScale = Time.timeScale;
		// The animation runs at normal speed whatever the game speed is.
		Time.timeScale = 1.0f;
		
		//ボタンがなかったのでチョット追加//	
		_positiongo = new GameObject();
		_positiongo.transform.parent = _parent.transform;
		_positiongo.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_positiongo.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
		// Same layer as the parent, so cameras that cull by layer treat the skip object like the
		// parent.
		_positiongo.layer = _parent.layer;
		_positiongo.name = "LWF_Button_Skip";
		
		// Colliderを張る//
		BoxCollider _boxcol = _positiongo.AddComponent<BoxCollider>();
		// A 640 by 1200 box with no depth, so touches over the event area land on this object.
		_boxcol.size = new Vector3 (640f, 1200, 0);
		
		// マウスは通さない//
		_positiongo.AddComponent<MessageTransfar>();
		
		/////ボタンここまで////
		
		Debug.Log ( "filename = " + filename );
		_lwfObj = _positiongo.AddComponent<LWFObject>();
		// OnPostload is registered before Load, so it is in place when the root movie finishes
		// loading.
		_lwfObj.SetMovieEventHandler( "_root", null, OnPostload, null, null, null, null, null );
		_lwfObj.Load( filename, string.Empty, string.Empty, 0.0f, 1.0f, 0, null, true, false, null );
		
		_filename = filename;
	}

	/// <summary>
	/// Points the LWF data and texture loaders at the "LWF" folder; the unloader keeps textures the
	/// on-demand loader still reports as used.
	/// </summary>
	private void SetEventLoader()
	{
		// Set LWF.
		LWFObject.SetLoader( 
		(name)=>{ return VGDownloader.DownloadManager.GetLWFLoader()(name, "LWF"); },
		(name)=>{ return VGDownloader.DownloadManager.GetTextureLoader()(name, "LWF"); },
		(texture)=>{
			if(VGAssetBundleOnDemandLoader.CheckUsed(texture.name))
				return;
			
			Resources.UnloadAsset(texture);
		});
	}
	
	public void OnPostload( LWF.Movie movie )
	{
		Debug.Log ("OnPostload");
		
		// 画面置換用MovieClip変数取得(startというラベルを入れておくとそこで最初のストップをしている)
		_lwfMc = _lwfObj.lwf.rootMovie.SearchMovieInstance("screen_mc", true );
		// Without "screen_mc" no later step can drive the animation, so the setup ends here.
		if ( _lwfMc == null )
		{
			Debug.LogError( "OnPostload null" );
			return ;
		}
		_lwfMc.SetVisible( false );
		
		// １個目のstopが呼ばれた時にretrunを返す（２個目のストップを、このままreturn(カブク防止
		_lwfObj.SetEventHandler( "first_stop", ( emovie,  ebutton ) =>
		{
			// The handler replaces itself with an empty one, so OnEventReady runs at most once
			// from "first_stop"; "stop" does the same, so FINISH can arrive once for each label.
			_lwfObj.SetEventHandler( "first_stop", ( emovie1,  ebutton1 ) => {  return ; }, null );
			// stopした時の処理呼込
			OnEventReady();
		}, null );
		_lwfObj.SetEventHandler( "stop", ( emovie,  ebutton ) =>
		{
			_lwfObj.SetEventHandler( "stop", ( emovie1,  ebutton1 ) => { return ; }, null );
			// stopした時の処理呼込
			OnEventReady();
		}, null );
		
		// 最初のストップは抜けさせる
		_lwfMc.GotoAndPlay("_stop");
		
		// Makes sure the shared cache exists before ReplaceTexture reads its textureCache.
		LWF.UnityRenderer.ResourceCache.SharedInstance();
	}
	
	public LWFObject GetLwfObject()
	{
		return _lwfObj;
	}
	
	public GameObject GetLwtPosition()
	{
		return _positiongo;
	}
	
	void OnEventReady()
	{
		_lwfMc.Stop();
		_lwfMc.SetVisible( true );
		
		_listener( "FINISH" );
	}
	
	/// <summary>
	/// fsCommand and mcStopFlag are read index by index, so mcStopFlag needs at least as many
	/// entries as fsCommand.
	/// </summary>
	public void Play( Action<string> listener, string label, string[] fsCommand, bool[] mcStopFlag )
	{
		_listener = listener;
		
		// fscomand handler
		if ( fsCommand != null )
		{
			for ( int i = 0; i < fsCommand.Length; i++ )
			{
				// Copied inside the loop so each closure keeps its own command and flag.
				string	command = fsCommand[i];
				bool	stopFlag  = mcStopFlag[i];
				_lwfObj.SetEventHandler( command, delegate(LWF.Movie emovie, LWF.Button ebutton)
				{
					// One-shot: the handler is replaced with an empty delegate before it stops the
					// clip and reports the command name.
					_lwfObj.SetEventHandler( command, delegate(LWF.Movie emovie1, LWF.Button ebutton1){}, null );
					if ( stopFlag )
						_lwfMc.Stop();
					_listener( command );
				}, null );
			}
		}
		
		// eventHandler
		for( int num = 1; num < EVVELIA.SoundController.SE_NAME_.Length; num++ )
		{
			// num 7 gives label "SE07", which plays SE id 7; index 0 gets no handler.
			string		eventLabel = "SE"+num.ToString("D2");
			int			seId       = num;
			_lwfObj.SetEventHandler( eventLabel, delegate(LWF.Movie emovie, LWF.Button ebutton)
			                        {
				// debug
				Debug.Log( "eventLabel:"+eventLabel );
				
				// update----->
				RootController.root.soundController.PlaySE(seId, false, 1f);
			}, null );
		}
		
		// eventHandler
		for( int num = 49; num < EVVELIA.SoundController.SE_NAME_.Length; num++ )
		{
			// Jingles start at index 49: num 49 gives jingleid 1 and label "JGL01", num 50 gives
			// "JGL02". With 49 or fewer SE names no jingle handler is set.
			int			jingleid   = num - 48;
			string		eventLabel = "JGL"+(jingleid).ToString("D2");
			_lwfObj.SetEventHandler( eventLabel, delegate(LWF.Movie emovie, LWF.Button ebutton)
			                        {
				// update----->
				RootController.root.soundController.PlayJINGLE(jingleid);
			}, null );
		}
		
		// play
		_lwfMc.GotoAndPlay( label );
	}
	
	public void ReplaceTexture( string target_tex, string new_tex, string new_tex_path = "icon", bool loadFromOnDemandAssetBundle = false, Action<string> listener = null )
	{
		// Cache keys carry the LWF file path, so file "ev01" and target "bg" give the key
		// "ev01/bg".
		target_tex = _filename + "/" + target_tex;	// lwfファイルの階層
		
		Dictionary<string, LWF.UnityRenderer.CacheItem<LWF.UnityRenderer.TextureContext>> textureCache = LWF.UnityRenderer.ResourceCache.SharedInstance().textureCache;
		if(textureCache == null)
		{
			Debug.Log("dd_EventPlayer.ReplaceTexture( cache is null )");
			return;
		}
		if(!textureCache.ContainsKey(target_tex))
		{
			Debug.Log("dd_EventPlayer.ReplaceTexture( target_tex is null ) = " + target_tex );
			return;
		}
		LWF.UnityRenderer.CacheItem<LWF.UnityRenderer.TextureContext> cacheItem = textureCache[target_tex];
		LWF.UnityRenderer.TextureContext tex_context = cacheItem.Entity();
		
		// 既に差し替わっていたら処理を抜ける
		if(tex_context != null && tex_context.material.mainTexture != null && tex_context.material.mainTexture.name == new_tex)
		{
			if(listener != null)
				listener("REPLACE TEXTURE");
			return;
		}

		// 差し替え
		if(loadFromOnDemandAssetBundle)
		{
			// マスクが必要なテクスチャかを判定
			if(new_tex.StartsWith("chara_")){

				// マスク用のマテリアルを取得
				if(_materialSpriteWithMask == null)
				{
					_materialSpriteWithMask = Resources.Load<Material>("NGUIRelatedShaders/SpriteWithMaskMaterial");
				}

				// テクスチャとテクスチャのマスクを両方ロードしてからテクスチャを差し替える
				VGAssetBundleOnDemandLoader.GetTextureLoader( new_tex, (texture) => {
					if(texture == null)
					{
						Debug.LogWarning("dd_EventPlayer.ReplaceTexture( Texture:" + new_tex + " is null  )" );
						return;
					}
                    VGAssetBundleOnDemandLoader.GetTextureLoader(new_tex + "_mask", (textureMask) =>
					{
						if(textureMask == null)
						{
							Debug.LogWarning("dd_EventPlayer.ReplaceTexture( Texture:" + new_tex + " is null  )" );
							return;
						}
						tex_context.material.shader = _materialSpriteWithMask.shader;
						tex_context.material.renderQueue = tex_context.material.renderQueue;
						// The loader passes a delegate, and calling it returns the texture.
						tex_context.material.mainTexture = texture();
						tex_context.material.SetTexture("_MaskTex", textureMask());
						if(listener != null)
							listener("REPLACE TEXTURE");
					});
				});

			}
			else
			{
				VGAssetBundleOnDemandLoader.GetTextureLoader( new_tex, (texture) => {
                   
					if(texture == null)
					{
						Debug.LogWarning("dd_EventPlayer.ReplaceTexture( Texture:" + new_tex + " is null  )" );
						return;
					}
					tex_context.material.mainTexture = texture();
					if(listener != null)
						listener("REPLACE TEXTURE");
				});
			}
		}
		else
		{
			// Loaded at once from new_tex_path, "icon" by default. On any failure in this method
			// the listener is not called.
			Texture2D texture = VGDownloader.DownloadManager.GetTextureLoader()( new_tex, new_tex_path );
			if(texture == null)
			{
				Debug.LogWarning("dd_EventPlayer.ReplaceTexture( Texture:" + new_tex + " is null  )" );
				return;
			}
			tex_context.material.mainTexture = texture;
			if(listener != null)
				listener("REPLACE TEXTURE");
		}
	}
	
	//--NGUI----------------->
	public void InitializeDun( UILWFObject dunLwfStage, string filename, Action<String> listener )
	{
		_dunLwfStage = dunLwfStage;
		_listener    = listener;

		string dn_lwf = "LWF";
		_dunLwfStage.SetDataLoader(   (dpath) => { return (VGDownloader.DownloadManager.GetLWFLoader())(dpath,  dn_lwf); } );
		_dunLwfStage.SetTextureLoader((texname)=> { return (VGDownloader.DownloadManager.GetTextureLoader())(texname, dn_lwf); } );
		_dunLwfStage.SetTextureUnLoader( VGDownloader.DownloadManager.GetTextureUnloader() );
		
		//zOffsetはUIのl座標に応じて決める＋Unity3Dに合わせ正の値
		_dunLwfStage.zOffset = ( _dunLwfStage.gameObject.transform.localPosition.y/512f )+( _dunLwfStage.gameObject.transform.localPosition.x/1024f );
		_dunLwfStage.path = filename;
		// LwfOnLoad runs once the stage has built its LWFObject.
		_dunLwfStage.SetLoadCallback( LwfOnLoad );
		
		_filename = filename;
	}
	
	void LwfOnLoad( LWFObject lobj )
	{
		SetEventLoader();
		_lwfObj = lobj;
		// From here the flow is the same as after Initialize.
		_lwfObj.SetMovieEventHandler( "_root", null, OnPostload, null, null, null, null, null );
	}
	
	
	/// <summary>
	/// Destroys only the component; _lwfObj keeps its reference until ReleaseEventPlayer clears it.
	/// </summary>
	public void ReleaseLWFObject()
	{
		if (_lwfObj != null)
		{
			UnityEngine.Object.Destroy (_lwfObj);
		}
	}
	
	public void ReleaseEventPlayer()
	{
		if (_positiongo != null)
		{
			UnityEngine.Object.Destroy (_positiongo);
		}
		if (_lwfObj != null)
		{
			UnityEngine.Object.Destroy (_lwfObj);
		}
		
		_filename = null;
		_listener = null;
		_positiongo = null;
		_lwfObj = null;
		_lwfMc = null;
		_materialSpriteWithMask = null;
	}
}

}
