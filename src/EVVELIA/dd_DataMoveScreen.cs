/*
 * Turns string screen links into screen changes. A link is either a screen name or a web view
 * message of the form "name@type@group". The name is matched against the keys of
 * ScreenInvoke.IDMAP. Per-screen parameters are then written into the shared DataDungeon and
 * dd_DataCommon instances before SetScreen, so the target screen reads them when it opens. The
 * charge dialog, the gacha variants and the locked arena are handled as special cases.
 */
using System;
using UnityEngine;
using EVVELIA;

namespace EVVELIA
{
    public class dd_DataMoveScreen : MonoBehaviour
    {

        public static SCREEN_ID GetScreenID(string link)
        {
            // The method compares each registered key's enum name as a string. A name not
            // registered in IDMAP yields SCREEN_NULL, even if the enum has that member.
            foreach (SCREEN_ID screenid in ScreenInvoke.IDMAP.Keys)
            {
                if (screenid.ToString() == link)
                    return screenid;
            }
            return SCREEN_ID.SCREEN_NULL;
        }
        //ChangeScreen("ARENA_SCREEN",0,0) 通常のアリーナ画面に遷移

        public static void ChangeScreen(string screenstringid, int screentype, int screengroup)
        {
            // The charge dialog is handled before the lookup, so it never has to be a key in
            // IDMAP.
            if (screenstringid == "CHARGE_SELECT_DIALOG")
            {
                dd_DataCommon.root.OpenChargeCrystal();
                return;
            }

            SCREEN_ID screenid = GetScreenID(screenstringid);
            if (screenid == SCREEN_ID.SCREEN_NULL) { return; }
            switch (screenid)
            {
                case SCREEN_ID.QUEST_SELECT_SCREEN:
                    // The 1-based screen type is turned into a dungeon type clamped to 0..2. For
                    // example, 1 gives 0, 3 gives 2, 0 gives -1 and then 0, and 7 gives 2. The
                    // group is used as the floor id.
                    DataDungeon.root._recoverDungeonType = screentype - 1;
                    if (DataDungeon.root._recoverDungeonType < 0) { DataDungeon.root._recoverDungeonType = 0; }
                    if (DataDungeon.root._recoverDungeonType > 2) { DataDungeon.root._recoverDungeonType = 2; }
                    DataDungeon.root._selectfloorid = screengroup;
                    break;
                case SCREEN_ID.GACHA_SCREEN:
                case SCREEN_ID.GACHA_BREAKER_SCREEN:
                case SCREEN_ID.GACHA_FRIEND_SCREEN:
                case SCREEN_ID.GACHA_BOX_SCREEN:
                case SCREEN_ID.GACHA_STEP_UP_SCREEN:
                    // Every gacha variant opens the single GACHA_SCREEN. The variant's type comes
                    // only from screentype, and the selected gacha id is cleared.
                    screenid = SCREEN_ID.GACHA_SCREEN;
                    dd_DataCommon.root._selectegachaid = -1;
                    dd_DataCommon.root._selectegachatype = screentype;
                    break;
                case SCREEN_ID.ARENA_SCREEN:
                    // When the arena is closed, the method sets the town index, opens the building
                    // dialog and returns without changing the screen.
                    if (LocalStore.isOpenArena == (int)OPEN_STATUS_TYPE.CLOSE) //アリーナ開放の確認
                    {
                        dd_DataCommon.root._selectTownIndex = (int)DEVELOPMENT_OPEN_KIND.KIND_ARENA; //ここから遷移させる
                        RootController.root.dialogController.SetDialog(DIALOG_ID.OPEN_BUIDLING_BY_STORY_DIALOG, null);
                        return;
                    }
                    break;
            }
            RootController.root.screenController.SetScreen(screenid);
        }

        public static void ChangeScreenFromWebView(string message)
        {
            char[] separator = { '@' };
            // Here "QUEST_SELECT_SCREEN@2" gives action QUEST_SELECT_SCREEN, type 2 and group 0.
            // The second and third parts must be integers, because int.Parse throws on anything
            // else.
            string[] words = message.Split(separator);
            if (words == null)
            {
                return;
            }

            if (words.Length == 0)
            {
                return;
            }
            string action = words[0];
            int screentype = 0;
            int screengroup = 0;
            if (words.Length > 1)
            {
                screentype = int.Parse(words[1]);
            }
            if (words.Length > 2)
            {
                screengroup = int.Parse(words[2]);
            }
            ChangeScreen(action, screentype, screengroup);
        }

    }
}
