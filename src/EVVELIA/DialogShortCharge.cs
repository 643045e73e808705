/*
 * Not-enough-crystals dialog that shows client text 36 and the current crystal count. Yes opens
 * the crystal purchase and sets ShopChargeListScreen._PUSH_SCREEN_FLAG so that screen's Back can
 * pop.
 */
namespace EVVELIA
{
	using UnityEngine;

	//クリスタル不足ダイアログ
	public class DialogShortCharge : DialogBase
	{
		public UILabel      _labeltitle;
		public UILabel      _labelmessage;
		public dd_Number    _numCrystal;

	    //　画面生成
	    public override void CreateScreen( int id , DialogAction listener , object option )
	    {
			// If text 36 is missing, both labels keep their prefab text.
			staticdata.clientText wStaticClientText = dd_DataPool.root.GetSDClientTextData(36);
			
			if (wStaticClientText != null){
				
				_labeltitle.text =  wStaticClientText.title;
				
				_labelmessage.text = wStaticClientText.message;
				
			}
			
			//クリスタル数字控えめ
			_numCrystal.UpdateNumber( DATAPOOL.root.pc.real_money_point.ToString() , dd_Number.NumberColor.BASECOLOR , false );

			_numCrystal.UpdateDepth(15);
			
	        base.CreateScreen( id , listener , option );
	    }

	    //　ボタンイベント
	    protected override void ButtonClicked( string buttonname )
	    {
	        switch( buttonname )
	        {
	            case "Button_Back":
	                return;

	            case "Button_Yes":
					//購入画面終了後、クリスタル購入画面にリターン
					ShopChargeListScreen._PUSH_SCREEN_FLAG = true;
					dd_DataCommon.root.OpenChargeCrystal();	//購入ダイアログを開く
	                break;
					
				case "Button_No":
	                break;
	        }
	        // Every button except Back closes the dialog, including after Yes has opened the
	        // purchase.
	        RootController.root.dialogController.ReleaseDialog(gameObject);
	    }
	}
}
