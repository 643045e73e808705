/*
 * Drives a loading panel: Initialize hides the parts, sets the texts, clears the portrait and
 * stores the graphic id and listener. FinishWipe marks the wipe done and starts loading the
 * portrait. When it loads, CallListener shows the parts, waits 0.1s and calls the listener with
 * "COMPLETE".
 */
using UnityEngine;
using System.Collections;
using System;
using DD;
using staticdata;
using UnityEngine.UI;

namespace EVVELIA
{
	/// <summary>
	/// ウイングスライド.
	/// </summary>
	public class nowloading : MonoBehaviour
    {
		public GameObject goparts;
		public UILabel labeltitle;
		public UILabel labeltext;
		public UITextureWithAlpha charactertexture;

		private System.Action<string> _listener;
		string _graid = "";
		/// <summary>
		/// Set by FinishWipe; CallListener waits on it before showing the parts.
		/// </summary>
		bool wipeon = false;

		public void Initialize(string graid, string title, string maintext, System.Action<string> listener)
		{
			goparts.SetActive(false);

			_listener = listener;
			labeltitle.text = title;
			labeltext.text = maintext;

			charactertexture.mainTexture = null;

			_graid = graid;
		}

		private void OnSetChara(string result)
		{
			StartCoroutine("CallListener");
		}


		public void FinishWipe()
		{
			wipeon = true;
			ScreenController.SetCharaTexture(charactertexture, _graid, OnSetChara);
		}

		IEnumerator CallListener(){
			//なんかここでキャラクター画像が表示されるまで待機
			while (wipeon == false)
				yield return null;

			goparts.SetActive(true);
			yield return new WaitForSeconds(0.1f);

			// The listener must be set through Initialize first, since it is called without a null
			// check.
			_listener("COMPLETE");

		}
    }
}
