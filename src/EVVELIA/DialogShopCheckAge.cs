/*
 * Age selection dialog that decides the charge type used to list crystals: under 16 gives 1, 16 to
 * 19 gives 2, and 20 and over gives 3. The two younger choices hold the type in _chargeType and
 * ask for confirmation through a common dialog. Only a Yes in OnChildCheck writes it to LocalStore
 * and swaps to the charge select dialog, while the oldest choice writes it and swaps at once.
 */
namespace EVVELIA
{
	using UnityEngine;
	
	public class DialogShopCheckAge : DialogBase
    {
        public UILabel[] checkAgeTextLabelList;

        int _chargeType;

        public override void CreateScreen(int id, DialogAction listener, object option)
        {
			// checkAgeTextLabelList must have no more entries than CHECK_AGE_TEXT_LIST, because
			// labels are filled by matching index.
			for ( int index = 0; index < checkAgeTextLabelList.Length; index++ )
			{
				checkAgeTextLabelList[index].text = TextDataShopScreen.CHECK_AGE_TEXT_LIST[index];
			}
        	
        	
            base.CreateScreen( id , listener , option );
        }

        protected override void ButtonClicked(string buttonname)
        {
            Debug.Log("buttonname = " + buttonname);
			
            switch (buttonname)
            {
                case "Button_Back":
                    return;
					
                case "Button_Close":
					RootController.root.dialogController.ReleaseDialog( gameObject );
					break;
					
				case "Button_Under_16":
					_chargeType = 1;
					RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON , OnChildCheck , CDIALOG_ID.SHOP_CONRIRM_CHILD );
					break;
					
				case "Button_16_19":
					_chargeType = 2;
					RootController.root.dialogController.SetDialog( DIALOG_ID.DIALOG_COMMON , OnChildCheck , CDIALOG_ID.SHOP_CONRIRM_CHILD );
					break;
					
				case "Button_Over_20":
					_chargeType = 3;
					LocalStore.ChargeType = 3;
					RootController.root.dialogController.ReleaseDialog( gameObject );
					RootController.root.dialogController.SetDialog( DIALOG_ID.CHARGE_SELECT_DIALOG , null );
					break;
					
				case "Button_Shikin" :
					break;
					
				case "Button_Tokutei" :
					break;					
			}
        }
		
		private void OnChildCheck( GameObject go , string param )
		{
			Debug.Log( "OnChildCheck:" + param );
			if( param == "Button_Back" )
			{
				return;	
			}	
			
			// Any answer except Back closes the confirmation; No leaves this dialog open.
			RootController.root.dialogController.ReleaseDialog( go );
			switch( param )
			{
				case "Button_Yes":
					LocalStore.ChargeType = _chargeType;
		            RootController.root.dialogController.ReleaseDialog( gameObject );
					RootController.root.dialogController.SetDialog( DIALOG_ID.CHARGE_SELECT_DIALOG , null );
					break;
					
				case "Button_No":
					break;
			}			
		}
    }
}
