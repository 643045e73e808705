/*
 * Cross-fades screens by tweening UIPanel alpha: the new screen is hidden when set, then FadeIn
 * fades each elder out and the new one in over 0.4 seconds, calling ElderScreenFaded and
 * NewScreenFaded when tweens finish. outDestroy records that the single-screen setter got no
 * elder.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA{
	public class AlphaWipe:WipeBase {

		public override void SetElderScreen(ScreenBase elder){
			base.SetElderScreen(elder) ;
			outDestroy = false ;
			if(elder==null)
				outDestroy = true ;
			else
				SnapToNextLayer(_elder) ;
		}

		public override void SetElderScreen(List<ScreenBase> elders){
			base.SetElderScreen(elders) ;
			outDestroy = false ;
			SnapToNextLayer(elders) ;
		}

		public override void SetNewScreen(ScreenBase newSb){
			base.SetNewScreen(newSb) ;
			inFaded = false ;
			UIPanel pn = _new.gameObject.GetComponentInChildren<UIPanel>();
			// Duration 0 hides the new screen at once until FadeIn runs.
			TweenAlpha.Begin( pn.gameObject, 0, 0.0f );
	    }
		
		public override void FadeOut(){
			RootController.root.screenController.OnFadeOut() ;
		}
		public override void FadeIn(){
			if(_elder!=null){
				bool isFirst = true;
				foreach(ScreenBase e in _elder){
					UIPanel pn = e.gameObject.GetComponentInChildren<UIPanel>();
					// Forced to full alpha first so the fade always starts opaque.
					TweenAlpha tw = TweenAlpha.Begin( pn.gameObject, 0, 1.0f );
					tw = TweenAlpha.Begin( pn.gameObject, 0.4f, 0.0f );
					tw.method = UITweener.Method.EaseOut ;
					// Only the first elder's tween gets the callback, so ElderScreenFaded runs
					// once.
					if(isFirst){
						tw.onFinished.Set(()=>{ElderScreenFaded();}, true) ;
						isFirst = false ;
					}
				}
			}else{
				ElderScreenFaded() ;
			}
			if(_new!=null){
				UIPanel pn = _new.gameObject.GetComponentInChildren<UIPanel>();
				TweenAlpha tw = TweenAlpha.Begin( pn.gameObject, 0, 0.0f );
				tw = TweenAlpha.Begin( pn.gameObject, 0.4f, 1.0f );
				tw.method = UITweener.Method.EaseIn ;
				tw.onFinished.Set( ()=>{NewScreenFaded();}, true) ;
			}else{
				NewScreenFaded() ;
			}
			
		}
		
		void NewScreenFaded(){
			// True only when the single-screen setter received null.
			if(outDestroy)
				RootController.root.screenController.OnFadeIn() ;
			inFaded = true ;
		}
	}
}
