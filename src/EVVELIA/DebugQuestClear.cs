/*
 * Debug screen that reports quest 1 to the server as cleared, with an empty string array. It
 * builds its screen only when the reply is rc_normal, and its Next button moves to the quest
 * result screen.
 */
using UnityEngine;
using EVVELIA;

namespace EVVELIA
{
    public class DebugQuestClear : ScreenBase
    {
        public override void CreateScreen()
        {
            RootController.root.networkController.SendQuestResult(1, true, new string[0], OnSendQuestResult);
        }

        private void OnSendQuestResult(string result)
        {
            if (result != "rc_normal")
            {
                Debug.Log("OnSendQuestResult error = " + result);
                // For any other reply the base CreateScreen never runs, so the screen is not
                // shown.
                return;
            }
            base.CreateScreen();
        }

        public void ButtonClicked(string btnname)
        {
            Debug.Log(btnname);
            switch (btnname)
            {
                case "Button_Back":
                    break;
                case "Button_Next":
                    RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_RESULT_SCREEN);
                    break;
            }
        }
    }
}
