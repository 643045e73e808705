/*
 * Lazily built singleton that looks up the scene's root-level controller objects by path and
 * caches their components for global access through RootController.root. Each lookup is guarded,
 * so a missing object leaves its fields null. Objects created after the first access to root are
 * not picked up.
 */
using UnityEngine;

namespace EVVELIA
{
	public class RootController
	{
		public GameObject goScreenController;
		public ScreenController screenController;
		public BlinkController blinkController;
       
		public GameObject goDialogController;
		public DialogController dialogController;
		public GimmickController gimmickController;

		public GameObject goButtonController;
		public ButtonController buttonController;

		public GameObject goScreenEffect;
		public GameObject goMainStatus;
		public MainStatus mainStatus;

		public GameObject goSoundController;
		public SoundController soundController;

		public GameObject goNetworkController;
		public NetworkController networkController;
		public AssetBundleController assetbundleController;
		
		public GameObject goToturoal;
		public TutorialController tutorialController;

		public GameObject goEffect;
		public EffectController effectController;

		public AdController adcontroller;

		private static RootController root_ = null;
		/// <summary>
		/// Created on first access, so the constructor's scene lookups run only at that moment.
		/// </summary>
		public static RootController root
		{
			get
			{
				if( root_ == null )
					root_ = new RootController();
				
				return root_;
			}
		}

		public RootController()
		{
			// A leading slash makes GameObject.Find match only root-level objects with exactly
			// that name.
			goScreenController = GameObject.Find( "/ScreenController" );
			if( goScreenController != null )
			{
				screenController = goScreenController.GetComponent<ScreenController>();
				blinkController = goScreenController.GetComponent<BlinkController>();
			}

			goDialogController = GameObject.Find( "/DialogController" );
			if( goDialogController != null)
			{
				dialogController = goDialogController.GetComponent<DialogController>();
				gimmickController = goDialogController.GetComponent<GimmickController>();
			}

			goButtonController = GameObject.Find( "/ButtonController" );
			if( goButtonController != null )
			{
				buttonController = goButtonController.GetComponent<ButtonController>();
			}

			// Only the GameObject is kept here; the same object is looked up again below for its
			// EffectController.
			goScreenEffect = GameObject.Find( "/ScreenEffect" );
			if( goScreenEffect != null )
			{
			}

			goMainStatus = GameObject.Find( "/MainStatus" );
			if( goMainStatus != null )
			{
				mainStatus = goMainStatus.GetComponent<MainStatus>();
			}

			goSoundController = GameObject.Find( "/SoundController" );
			if( goSoundController != null )
			{
				soundController = goSoundController.GetComponent<SoundController>();
			}

			goNetworkController = GameObject.Find( "/NetworkController" );
			if( goNetworkController != null )
			{
				networkController = goNetworkController.GetComponent<NetworkController>();
				// Network and asset bundle controllers share one object, so both stay null if it
				// is absent.
				assetbundleController = goNetworkController.GetComponent<AssetBundleController>();
			}

			goToturoal = GameObject.Find( "/TutorialController" );
			if( goToturoal != null )
			{
				tutorialController = goToturoal.GetComponent<TutorialController>();
			}
			
			goEffect = GameObject.Find( "/ScreenEffect" );
			if( goEffect != null ) {
				effectController = goEffect.GetComponent<EffectController>();
			}

			// The ad object itself is not stored, only its AdController component.
			var _AdControllerObject = GameObject.Find( "/AdController" );
			if( _AdControllerObject != null) {
				adcontroller = _AdControllerObject.GetComponent<AdController>();
			}

		}
	}
}
