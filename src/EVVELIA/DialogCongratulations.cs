/*
 * Shows the score just reached in the dungeon (the floor sum score) next to the progress stored in
 * the score mission, with message text 156 below them. If no score mission exists, the old-score
 * number keeps its initial literal. Only the OK button closes the dialog; Back is ignored.
 */
using UnityEngine;

namespace EVVELIA
{
    public class DialogCongratulations : DialogBase
    {
	    public dd_Number		_numNewScore;
	    public dd_Number		_numOldScore;

	    public UILabel			_labelMessage;
	
	    public override void CreateScreen(int id, DialogAction listener ,object option)
	    {
		    // スコア設定
		    string	newscore = "5678";
		    string  oldscore = "1234";
		    int	num = 156;

            // The literal assigned to newscore above is always replaced here, so only the
            // old-score fallback is ever shown.
            newscore = DataDungeon.root._dungeonScore.GetFloorSumScore().ToString();

            mission_t scoreMission = dd_DataCommon.root.scoreMission;
            if (scoreMission != null) {
                oldscore = scoreMission.data.progress.ToString();
            }
            
            // スコア設定
		    _numNewScore.UpdateNumber( newscore, dd_Number.NumberColor.BASECOLOR, false);
		    _numNewScore.UpdateDepth( 10);
		    _numOldScore.UpdateNumber( oldscore, dd_Number.NumberColor.BASECOLOR, false);
		    _numOldScore.UpdateDepth( 10);
		
		    // テキスト設定
		    staticdata.clientText	noticetext = dd_DataPool.root.GetSDClientTextData(num);
		    if( noticetext != null)
			    _labelMessage.text = noticetext.message;
    		
		    base.CreateScreen(id, listener ,option);
	    }
	
	    /// <summary>ボタン押下</summary>
	    protected override void ButtonClicked (string buttonname)
	    {
		    switch( buttonname)
		    {
		    // Back is swallowed so that the dialog is dismissed only through OK.
		    case "Button_Back":
			    // 処理無し
			    break;
		    case "Button_Ok":
			    RootController.root.dialogController.ReleaseDialog( this.gameObject);
			    break;
		    }
	    }
    }
}
