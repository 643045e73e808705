/*
 * Provides static bit helpers and a base for screen transitions. bitsCount counts set bits by
 * adding adjacent bit groups in parallel. mostHighestBits copies the highest set bit into every
 * lower position and counts the result, giving the bit's index plus one, so 10 (1010) becomes 1111
 * and returns 4. SnapToNextLayer uses this to move each screen onto a layer above its camera's
 * mask. The instance part stores the old and new screens; ElderScreenFaded closes and destroys the
 * old ones, and FadeIn goes through OnWait to the controller's OnFadeIn.
 */
using UnityEngine;

using System.Collections.Generic;

using EVVELIA;

namespace EVVELIA
{
	public class WipeBase:MonoBehaviour
	{
		/// <summary>
		/// Counts the set bits of the low 32 bits. The final mask 0x3F keeps the 0 to 32 total, so
		/// -1 returns 32.
		/// </summary>
		public static int bitsCount(int v) {
			var bits = (long)(v & 0xffffffff);
			bits = bits - ((bits >> 1) & 0x55555555);
			bits = (bits & 0x33333333) + ((bits >> 2) & 0x33333333);
			bits = ((bits + (bits >> 4)) & 0xF0F0F0F);
			bits = bits + (bits >> 8);
			bits = bits + (bits >> 16);
			return (int)(bits & 0x3F);
		}
		
		public static int mostHighestBits(int v) {
			var bits = (long)(v & 0xffffffff);
			bits |= bits >> 1;
			bits |= bits >> 2;
			bits |= bits >> 4;
			bits |= bits >> 8;
			bits |= bits >> 16;
			return WipeBase.bitsCount((int)bits);
		}
		
		
		
		
		public delegate void ChildAction(Transform t);
		public static void TraverseInChildlen(Transform start, ChildAction act)
		{
			if( start != null ) act(start);
			
			for(int cnt=0; cnt<start.childCount; cnt++ ){
				var c = start.GetChild(cnt);
				TraverseInChildlen(c, act);
			}
		}
		
		
		/// <summary>
		/// x &amp; -x isolates the lowest set bit, and subtracting 1 leaves only the ones below it.
		/// For 12 (1100) this gives 4, then 3, then a count of 2; 0 returns 32.
		/// </summary>
		public static int trailingZeroCount(int x)
		{
			return bitsCount((x & -x) - 1);
		}
		
		public static void SnapToNextLayer(List<ScreenBase> screens)
		{
			foreach(var screen in screens)
			{
				var c = screen.gameObject.GetComponentInChildren<Camera>();
				if( c != null ){
					// A mask whose highest layer is 5 gives msb 6, so next is 7.
					int msb = WipeBase.mostHighestBits( (int)c.cullingMask );
					Debug.Log("OBJ:"+screen.name+", cm:"+msb );
					int next = msb + 1;
					TraverseInChildlen(screen.transform, delegate(Transform x) {
						// Matches objects whose layer the camera renders; this reads the original
						// mask, because the mask is replaced only after the traversal.
						if( (0x00000001 << x.gameObject.layer) == (c.cullingMask&(0x00000001 << x.gameObject.layer)) && next < 32 ){
							x.gameObject.layer = next;
						}
					});
					// The camera then renders only the new layer; when next would be 32 or more,
					// neither the layers nor the mask change.
					if( next < 32 ) c.cullingMask = (0x00000001<<next);
				}
			}
		}
		
		
		
		protected List<ScreenBase> _elder = null;
		protected ScreenBase _new = null;
		
		
		protected bool outDestroy = false;
		protected bool inFaded = false;
		
		public virtual void SetElderScreen(ScreenBase elder){
			_elder = new List<ScreenBase>();
			_elder.Add( elder );
		}
		
		public virtual void SetElderScreen(List<ScreenBase> elders){
			// Stores the caller's list itself, so later changes to that list affect which screens
			// are destroyed.
			_elder = elders;
		}
		
		public virtual void SetNewScreen(ScreenBase newer){
			_new = newer;
		}
		
		
		public void ElderScreenFaded(){
			if( _elder == null ) return;
			
			if(_elder != null || _elder.Count != 0){
				outDestroy = true;//OutがFadeInより早く終わるならここ
				
				foreach( ScreenBase screen in _elder ){
					
					if( screen != null ){
						ScreenBase sctrl = screen.gameObject.GetComponent<ScreenBase>();
						if( sctrl != null){
							// OnCloseScreen runs before Destroy so each screen can react while it
							// still exists.
							sctrl.OnCloseScreen();
						}
						
						Destroy(screen.gameObject);
					}
				}
				_elder = null;
			}
			
			if(inFaded){//あらかじめInのFade終わってるならすぐ画面表示して デストロイシーケンスに入る
				RootController.root.screenController.OnFadeIn();
			}
		}
		
		public virtual void FadeOut(){
			RootController.root.screenController.OnFadeOut();
		}
		
		public virtual void FadeIn(){
			OnWait();
		}
		
		
		/// <summary>
		/// FadeIn calls this, so a subclass can override it to delay the fade-in.
		/// </summary>
		public virtual void OnWait(){
			RootController.root.screenController.OnFadeIn();
		}
		
		public virtual void ForceNowLiadingDestroy(){
			
		}
	}
}
