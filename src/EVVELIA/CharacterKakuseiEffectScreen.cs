/*
 * Plays the evolution animation using the data the confirm screen stored in DataCharacter. Loading
 * runs as a chain of callbacks. CreateScreen loads the character texture, OnGetTexture builds the
 * "awakening" event player, and OnPlayerMainReady swaps in the material and character textures.
 * OnReplaceTexture then attaches one star animation per star of the new rarity. onPostloadStar
 * counts finished loads, and when all are in it stops the stars, lowers the network mask and calls
 * base.CreateScreen. OnFinishScreen then plays the main animation, whose labels trigger the stars
 * and the return to the select screen, while the skip buttons advance it in two steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace EVVELIA
{
    public class CharacterKakuseiEffectScreen : ScreenBase
    {
        public GameObject _panelmain;

        dd_EventPlayer _playermain;
        /// <summary>
        /// The star slots run from _starindexS to _starindexE, so the end index must stay below 10.
        /// </summary>
        LWFRebirth[] _starmc = new LWFRebirth[10];
		int	_loadedstar = 0;

        /// <summary>
        /// 0 means playing, 1 means paused at "stop" or by the first skip, and 2 means the end has
        /// been requested.
        /// </summary>
        int _skipstatus = 0;
        int _starindexS = 0;
        int _starindexE = 0;
        staticdata.chara _characterB;
        staticdata.chara _characterA;
        int _rarityold = 5;
        int _raritynew = 6;
        bool _viewstar;

        /// <summary>
        /// This maps the old rarity to the first star slot. Old rarity 3 gives slot 3, and new
        /// rarity 4 then uses slots 3 to 6, which is four stars.
        /// </summary>
        int[] RARITY_INDEX = new int[] { 0, 4, 3, 3, 2, 2, 1, 1, 1 };

        public override void CreateScreen()
        {
            _characterB = DataCharacter.root.charadataBK;
            _characterA = DataCharacter.root.charadataAK;
            _rarityold = _characterB.rarity;
            _raritynew = _rarityold + 1;

            // The loader returns a function, which is called here to get the texture once it is
            // ready.
            VGAssetBundleOnDemandLoader.GetTextureLoader("chara" + _characterB.gra_id, (texture) =>{
                OnGetTexture(texture());
            });
        }

        public void OnGetTexture(Texture2D downloadtexture)
        {
            _playermain = new dd_EventPlayer();
            _playermain.Initialize(_panelmain, "awakening", OnPlayerMainReady);   
        }

        void OnPlayerMainReady(string result)
        {
            string[] graids = DataCharacter.root.itemgraidsK;
            // This takes up to three material ids and replaces only the slots that have an id
            // stored by the confirm screen.
            if (graids.Length > 0) _playermain.ReplaceTexture("wmerge_material_2", graids[0]);
            if (graids.Length > 1) _playermain.ReplaceTexture("wmerge_material_4", graids[1]);
            if (graids.Length > 2) _playermain.ReplaceTexture("wmerge_material_5", graids[2]);

            _playermain.ReplaceTexture("base_dummy", "chara" + _characterB.gra_id, "chara", true, OnReplaceTexture);       // キャラの表情
        }

        void OnReplaceTexture(string result)
        {
            LWFObject lwfobj = _playermain.GetLwfObject();
            GameObject parent = _playermain.GetLwtPosition();

            _starindexS = RARITY_INDEX[_rarityold];
            _starindexE = _starindexS + (_raritynew - 1);

            // An even new rarity uses the "_8" placeholders and an odd one uses "_7". Rarity 6
            // with slots 1 to 6 attaches to dummy_1_8 through dummy_6_8.
            string suffix = _raritynew % 2 == 0 ? "_8" : "_7";
            for (int i = _starindexS; i <= _starindexE; i++)
            {
                _starmc[i] = parent.AddComponent<LWFRebirth>();
                _starmc[i].Initialize("star", onPostloadStar);
                _starmc[i].SetScale(0.8f, 0.8f);

                string label = "dummy_" + i + suffix;
                lwfobj.AttachLWF(label, _starmc[i], label);
            }
        }

		/// <summary>
		/// Each star reports here once it loads. The number of attached stars equals _raritynew, so
		/// the chain continues only after the last one arrives.
		/// </summary>
		void onPostloadStar(string result = "")
		{
			_loadedstar ++;
			if(_loadedstar < _raritynew){
				return;
			}
            // stop
            for(int i = _starindexS; i <= _starindexE; i++){
                // Stars are held stopped until the main animation reaches "effect_play".
                _starmc[i].Stop();
            }

            // This lowers the mask that the confirm screen raised before sending the request.
            RootController.root.networkController.SetNetworkMask(false);
            base.CreateScreen();
        }

        public override void OnFinishScreen()
        {
            // The label array and the bool array line up one to one.
            _playermain.Play(OnPlayMain, "_play", new string[] { "effect_play", "stop", "finish" }, new bool[] { false, true, true } );
        }

        void OnPlayMain(string result)
        {
            switch (result)
            {
                case "effect_play":
                    // The flag keeps the stars from starting twice, including when a skip has
                    // already shown them.
                    if (!_viewstar)
                    {
                        _viewstar = true;
                        StartCoroutine("ViewStar");
                    }
                    break;
                case "stop":
                    _skipstatus = 1;
                    break;
                case "finish":
                    // Set Screen
                    RootController.root.screenController.SetScreen(SCREEN_ID.CHARACTER_EVOLUTION_SELECT_SCREEN);
                    break;
            }
        }

        /// <summary>
        /// Every star except the last plays "_play", one per frame. After a one-second wait, the
        /// last star plays "_last".
        /// </summary>
        IEnumerator ViewStar()
        {
            for (int i = _starindexS; i < _starindexE; i++)
            {
                _starmc[i].Play("_play");
                yield return null;
            }
            yield return new WaitForSeconds(1);
            _starmc[_starindexE].Play("_last");
        }

        public override void OnCloseScreen()
        {
            // This releases the stars, drops the array and frees the event player before the base
            // class closes the screen.
            for (int i = _starindexS; i <= _starindexE; i++)
            {
                if (_starmc[i] != null)
                {
                    Destroy(_starmc[i]);
                    _starmc[i] = null;
                }
            }
            _starmc = null;
            _playermain.ReleaseLWFObject();
            base.OnCloseScreen();
        }

		public void ButtonClicked( string btnname )
		{
			switch( btnname )
			{
                case "Button_Back":
                    break;
				case "Button_Next":
				case "LWF_Button_Skip":

                    // The first press shows all stars in their "_already" state if they were not
                    // yet shown and jumps to "_pause". The second press jumps to "_end". Later
                    // presses do nothing, because status 2 has no case.
                    switch (_skipstatus)
                    {
                        case 0:
                            if (!_viewstar)
                            {
                                _viewstar = true;
                                for (int i = _starindexS; i <= _starindexE; i++)
                                {
                                    _starmc[i].Play("_already");
                                }
                            }
                            _skipstatus = 1;
                            // スキップ許可OFF ※何回も押せないように
                            _playermain.Play(OnPlayMain, "_pause", new string[] { "effect_play", "stop", "finish" }, new bool[] { false, true, true } );
                            break;
                        case 1:
                            _skipstatus = 2;
                            _playermain.Play(OnPlayMain, "_end", new string[] { "effect_play", "stop", "finish" }, new bool[] { false, true, true } );
                            break;
                    }
                    break;
            }
        }
    }
}
