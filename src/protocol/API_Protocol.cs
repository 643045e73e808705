/*
 * Turns game actions into request payloads and passes each one to the inherited invoke, together
 * with a route string and the caller's MonoBehaviour callback. Each class groups the routes for
 * one feature area and exposes only static methods. None of them keeps state of its own. A payload
 * is one of four shapes: nothing, a bare scalar, a typed array, or an object array that mixes
 * ints, strings and nested arrays. Within an array, the position of each value is what gives it
 * meaning, so the order of the assignments is part of the contract. The two knapsack converters in
 * quest build the item and weapon slots for both quest-start methods.
 */
using UnityEngine;

namespace protocol
{
    public class chara : request
    {

        /// <summary>
        /// Packs the payload as [deck_id, cards..., leader, friend], so it is three slots longer
        /// than card_seq. For example, deck 2, cards {10,11,12}, leader 7 and friend 9 give
        /// [2,10,11,12,7,9]. An empty card_seq gives [deck_id, leader, friend], and a null card_seq
        /// throws at .Length.
        /// </summary>
        public static void setDeck(int deck_id, int[] card_seq, int leader, int friend, MonoBehaviour callback)
        {
            int[] req = new int[card_seq.Length + 3];
            req[0] = deck_id;
            int i = 0;
            for(i=0; i< (int)card_seq.Length; i++)
            {
                req[i+1] = card_seq[i];
            }
            // The loop leaves i equal to card_seq.Length, so i+1 is the first slot after the last
            // card. The declaration of i outside the loop is needed for this step.
            req[i+1] = leader;
            req[i+2] = friend;
            invoke("Card/setDeck", callback, req);
        }
        /// <summary>
        /// Uses the same layout as setDeck, but the final slot is the constant 5 instead of a
        /// friend value supplied by the caller.
        /// </summary>
        public static void setArenaDeck(int deck_id, int[] card_seq, int leader, MonoBehaviour callback)
        {
            int[] req = new int[card_seq.Length + 3];
            req[0] = deck_id;
            int i = 0;
            for (i = 0; i < (int)card_seq.Length; i++)
            {
                req[i + 1] = card_seq[i];
            }
            req[i + 1] = leader;
            req[i + 2] = 5;//arena deck num
            invoke("Card/setArenaDeck", callback, req);
        }
        /// <summary>
        /// Sends [baseChara, materials...], so the base card always comes first. For example, base
        /// 3 with materials {8,9} gives [3,8,9].
        /// </summary>
        public static void mixChara(int baseChara, int[] matChara, MonoBehaviour callback)
        {
            int[] req = new int[matChara.Length + 1];
            req[0] = baseChara;
            for (int i = 0; i < matChara.Length; i++)
            {
                req[i + 1] = matChara[i];
            }
            invoke("Card/mixCard", callback, req);
        }
        /// <summary>
        /// Sends an object array because the slots mix types. Index 0 is the character, index 1 is
        /// the item id with the "it" prefix ("42" becomes "it42"), and index 2 is the count.
        /// </summary>
        public static void useItem(int charaID, string item_id, int num, MonoBehaviour callback)
        {
            object[] req = new object[3];
            req[0] = (int)charaID;
            req[1] = "it" + item_id;
            req[2] = (int)num;
            
            invoke("Card/useItem", callback, req);
        }
        
        /// <summary>
        /// Passes the caller's array through unchanged as the whole payload.
        /// </summary>
        public static void sellChara(int[] charaList, MonoBehaviour callback)
        {
            invoke("Card/sell", callback, charaList);
        }
        
        /// <summary>
        /// Sends two ints in the order [chara, favorite].
        /// </summary>
        public static void setFavoite(int chara, int favorite, MonoBehaviour callback)
        {
            int[] req = new int[2];
            req[0] = (int)chara;
            req[1] = (int)favorite;
            invoke("Card/setFavorite", callback, req);
        }
        
        public static void setEvolution(int charaID, MonoBehaviour callback)
        {
            int[] req = new int[1];
            req[0] = charaID;
            invoke("Card/evolution", callback, req);
        }
        
    }
    
    public class charge : request
    {
        public static void saveReceiptIOS2(string receipt, MonoBehaviour callback)
        {
        }
        
        /// <summary>
        /// Sends a two-element string array with the purchase JSON first and the signature second.
        /// Swapping the arguments would swap the slots.
        /// </summary>
        public static void saveReceiptAndroid(string purchaseJson, string signature, MonoBehaviour callback)
        {
            string[] each = new string[]{purchaseJson, signature};
            invoke("Charge/saveReceiptAndroid", callback, each);
        }
        
        /// <summary>
        /// Always targets the Android reflect route and passes an explicit null payload.
        /// </summary>
        public static void reflectReceipt(MonoBehaviour callback)
        {
            string str = null;

            str = "Charge/reflectReceiptAndroid";
            if (str != null) {
                invoke (str, callback, null);
            }
        }
    }

    /// <summary>
    /// The id goes out as a bare int, not wrapped in an array.
    /// </summary>
    public class exchange : request
    {
        public static void getIndex(MonoBehaviour callback)
        {
            invoke("Exchange/index", callback);
        }

        public static void getItem(int id, MonoBehaviour callback)
        {
            invoke("Exchange/buy", callback, id);
        }
    }

    /// <summary>
    /// Every friend call sends either nothing or a single bare string, such as a player id, an
    /// invite code or a search name.
    /// </summary>
    public class friend : request
    {
        public static void sendRequest(string pcID, MonoBehaviour callback)
        {
            invoke("Friend/sendRequest", callback, pcID);
        }

        public static void getRequestList(MonoBehaviour callback)
        {
            invoke("Friend/listRequest", callback);
        }

        public static void removeRequest(string pcID, MonoBehaviour callback)
        {
            invoke("Friend/removeRequest", callback, pcID);
        }

        public static void acceptRequest(string pcID, MonoBehaviour callback)
        {
            invoke("Friend/acceptRequest", callback, pcID);
        }

        public static void getListFriend(MonoBehaviour callback)
        {
            invoke("Friend/listFriend", callback);
        }

        public static void removeFriend(string pcID, MonoBehaviour callback)
        {
            invoke("Friend/removeFriend", callback, pcID);
        }

        public static void entryInviteCode(string inviteCode, MonoBehaviour callback)
        {
            invoke("Friend/inviteCode", callback, inviteCode);
        }

        public static void find(string name, MonoBehaviour callback)
        {
            invoke("Friend/find", callback, name);
        }  
    }

    public class gacha : request
    {
        public static void getGachaList(MonoBehaviour callback)
        {
            invoke("Gacha/index", callback);
        }
        
        /// <summary>
        /// Sends the pair [gachaID, num].
        /// </summary>
        public static void execGacha(int gachaID, int num, MonoBehaviour callback)
        {
            int[] req = new int[2];
            req[0] = gachaID;
            req[1] = num;
            
            invoke("Gacha/exec", callback, req);
        }
        
        /// <summary>
        /// Both lineup and resetBox send the gacha id as a bare int.
        /// </summary>
        public static void getGachatLineUp(int gachaID, MonoBehaviour callback)
        {
            invoke("Gacha/lineup", callback, gachaID);
        }

        public static void resetBoxGacha(int gachaID, MonoBehaviour callback)
        {
            invoke("Gacha/resetBox", callback, gachaID);
        }
    }

    public class item : request
    {
    	/// <summary>
    	/// Sends the pair [material_id, sell_num].
    	/// </summary>
    	public static void sell(int material_id, int sell_num, MonoBehaviour callback)
    	{
            int[] req = new int[2];
            req[0] = material_id;
            req[1] = sell_num;
            invoke("Material/sell", callback, req);
    	}
    }
    
    public class user : request
    {

        public static void CheckMaintenance(string uuid, MonoBehaviour callback)
        {
            invoke("Login/checkMaintenance", callback, uuid);
        }

        
        /// <summary>
        /// Sends the character list to the same "SD/tutorial" route that staticdata.tutorial calls
        /// with no payload.
        /// </summary>
        public static void GetChacterSelectData(int[] characterlist, MonoBehaviour callback)
        {
            invoke("SD/tutorial",callback, characterlist);
        }
        

        // ユーザーデータの取得を行う。
        public static void login(MonoBehaviour callback)
        {
            // Sends a one-element int array holding 0, rather than no payload at all.
            invoke("Login/login", callback, new int[1]);
        }

        /// <summary>
        /// The uuid overload goes to a different route and wraps the uuid in a one-element string
        /// array.
        /// </summary>
        public static void login(string uuid, MonoBehaviour callback)
        {
            invoke("Login/createSession", callback, new string[]{uuid});
        }

        /// <summary>
        /// Every value goes out as a string, in the order uuid, name, code, id. The character id is
        /// converted with ToString, so 3 becomes "3".
        /// </summary>
        public static void createEmptyUser(string uuid, string name, string code, int chara_id, MonoBehaviour callback)
        {
            invoke("Login/create", callback, new string[]{uuid, name, code, chara_id.ToString()});
        }

        /// <summary>
        /// Wraps the id in a one-element int array.
        /// </summary>
        public static void SetLeader(int chara_id, MonoBehaviour callback)
        {
            invoke("Login/setLeader", callback, new int[]{chara_id});
        }

        public static void getUserData(MonoBehaviour callback)
        {
            // Sends an empty int array, which is a distinct payload from passing none.
            invoke("Top/index", callback, new int[]{});
        }
        
        /// <summary>
        /// When registerId is null, nothing is sent and the callback is not handed to invoke.
        /// </summary>
        public static void registerPushAndroid(string registerId, MonoBehaviour callback)
        {
            if (registerId != null)
            {
                invoke("Top/registerPushAndroid", callback, registerId);
            }
        }
        
        /// <summary>
        /// Follows the same rule as the Android version: a null token skips the call entirely.
        /// </summary>
        public static void registerPushIOS(string deviceToken, MonoBehaviour callback)
        {
            if (deviceToken != null)
            {
                invoke("Top/registerPushIOS", callback, deviceToken);
            }
        }
        
        public static void setname(string name, MonoBehaviour callback)
        {
            invoke("not implemented", callback, name);
        }
        
        public static void townmap(MonoBehaviour callback)
        {
            invoke("user/townmap", callback);
        }
        
        /// <summary>
        /// Sends the step number as a bare int.
        /// </summary>
        public static void seveTutorial(int step, MonoBehaviour callback)
        {
            invoke("Top/saveTutorial", callback, step);
        }
        
        public static void loadTutorial(MonoBehaviour callback)
        {
            invoke("Top/loadTutorial", callback);
        }

        public static void bonus(MonoBehaviour callback)
        {
            invoke("Top/bonus", callback);
        }
        
        // 引き継ぎ解除
        public static void modelchange(string code, string pass, MonoBehaviour callback)
        {
            // Sends the two strings in the order [code, pass].
            invoke("Login/transfer", callback, new string[]{code, pass});
        }

        /// <summary>
        /// Wraps the new name in a one-element string array.
        /// </summary>
        public static void ChangeName(string newname, MonoBehaviour callback)
        {
            invoke("Login/changeName", callback, new string[]{newname});
        }

        /// <summary>
        /// Sends the label as a bare string to the "Top/step" route.
        /// </summary>
        public static void SendSNS(string snslabel, MonoBehaviour callback)
        {
        	invoke("Top/step", callback, snslabel);
        }
    }

    public class mission : request
    {
        public static void MissionIndex(MonoBehaviour callback)
        {
            invoke("Mission/index", callback);
        }

        /// <summary>
        /// Sends the mission type as a bare int.
        /// </summary>
        public static void MissionAccept(int missionType, MonoBehaviour callback)
        {
        	invoke("Mission/accept", callback, missionType);
        }
    }

    public class present : request
    {
        public static void getList(MonoBehaviour callback)
        {
            invoke("Present/index", callback);
        }
        
        /// <summary>
        /// Wraps the id in a one-element long array, so the value keeps its full 64-bit range.
        /// </summary>
        public static void getPresent(long id, MonoBehaviour callback)
        {
            long[] req = new long[1];
            req[0] = (long)id;
            invoke("Present/accept", callback, req);
        }
        
        public static void getPresentAll(MonoBehaviour callback)
        {
            invoke("Present/acceptAll", callback);
        }
    }

    public class quest : request
    {
        public static void GetQuestList(MonoBehaviour callback)
        {
            invoke("Quest/getList", callback);
        }

        public static void GetHelper(MonoBehaviour callback)
        {
            invoke("Quest/getList", callback);
        }

        /// <summary>
        /// Builds a six-slot object array: quest, helper id, deck, helper leader, the item pairs,
        /// and the weapon ids. Both converters scan the same knapsack array, so each entry ends up
        /// in at most one of the last two slots.
        /// </summary>
        public static void StartQuest(int questID, string helperID, int deckID, int helperLeaderID, EVVELIA.dd_DataPool.KnapsackData[] knapsackData, MonoBehaviour callback)
        {
            object[] req = new object[6];
            req[0] = (int)questID;
            req[1] = (string)helperID;
            req[2] = (int)deckID;
            req[3] = (int)helperLeaderID;
            req[4] = KnapsackDataToSendItemData(knapsackData);
            req[5] = KnapsackDataToSendWeaponData(knapsackData);
            invoke("Quest/startQuest", callback, req);
        }

        /// <summary>
        /// Flattens the knapsack entries of type ITEM into alternating strings: the "it"-prefixed
        /// id, then the count. For example, item 5 ×3, a weapon, and item 8 ×1 give
        /// ["it5","3","it8","1"]. An empty or item-free list gives an empty array, and a null list
        /// throws at the foreach.
        /// </summary>
        public static string[] KnapsackDataToSendItemData(EVVELIA.dd_DataPool.KnapsackData[] knapsackList)
        {
            System.Collections.Generic.List<string> res = new System.Collections.Generic.List<string>();
            foreach (var k in knapsackList)
            {
                if (k.type != EVVELIA.dd_DataPool.KnapsackData.TYPE.ITEM)
                {
                    continue;
                }
                res.Add("it" + k.sdItem.ID.ToString());
                res.Add(k.num.ToString());
            }
            return res.ToArray();
        }

        /// <summary>
        /// Keeps only the WEAPON entries, one id string per entry, with no count. Entries of any
        /// other type appear in neither converter's output.
        /// </summary>
        public static string[] KnapsackDataToSendWeaponData(EVVELIA.dd_DataPool.KnapsackData[] knapsackList)
        {
            System.Collections.Generic.List<string> res = new System.Collections.Generic.List<string>();
            foreach (var k in knapsackList)
            {
                if (k.type != EVVELIA.dd_DataPool.KnapsackData.TYPE.WEAPON)
                {
                    continue;
                }
                res.Add(k.weapon.id.ToString());
            }
            return res.ToArray();
        }

        /// <summary>
        /// Sends a twelve-slot object array that the route reads by position. The goal flag is sent
        /// as an int, the comment sits at index 8, and the battle log is last at index 11.
        /// </summary>
        public static void SendQuestResult(int questResultID, int isGoalIn, string[] gotItems, string[] deleteItems, int[] gotWeapos, int[] deleteWeapons, string[][] equipedWeapons, int score, string comment, int[] scoreList, int[] missionProgress, DDBattle.AccumData[] battlelog, MonoBehaviour callback)
        {
            object[] req = new object[12];
            req[0] = (int)questResultID;
            req[1] = (int)isGoalIn;
            req[2] = gotItems;
            req[3] = deleteItems;
            req[4] = gotWeapos;
            req[5] = deleteWeapons;
            req[6] = equipedWeapons;
            req[7] = score;
            req[8] = comment;
            req[9] = scoreList;
            req[10] = missionProgress;
            req[11] = battlelog;
            invoke("Quest/endQuest", callback, req);
        }
        /// <summary>
        /// This shorter overload uses the same route but sends only four slots, with the goal flag
        /// as a bool rather than an int.
        /// </summary>
        public static void SendQuestResult(int questResultID, bool isGoalIn, string[] gotItems, DDBattle.AccumData[] battlelog, MonoBehaviour callback)
        {
            object[] req = new object[4];
            req[0] = (int)questResultID;
            req[1] = (bool)isGoalIn;
            req[2] = gotItems;
            req[3] = battlelog;
            invoke("Quest/endQuest", callback, req);
        }
        
        /// <summary>
        /// Sends the key and crystal flags as ints, in the order [result, object, key, crystal].
        /// </summary>
        public static void OpenObject(int questResultID, int objectID, int useKey, int useCrystal, MonoBehaviour callback)
        {
            object[] req = new object[4];
            req[0] = (int)questResultID;
            req[1] = (int)objectID;
            req[2] = (int)useKey;
            req[3] = (int)useCrystal;
            invoke("Quest/openObject", callback, req);
        }

        /// <summary>
        /// Wraps the dungeon id in a one-element object array.
        /// </summary>
        public static void GetMugenLobbyData(int dungeonID, MonoBehaviour callback)
        {
            object[] req = new object[1];
            req[0] = dungeonID;
            invoke("Quest/mugenLobby", callback, req);
        }

        /// <summary>
        /// Uses the same first six slots as StartQuest, adds the floor at index 6, and sends to the
        /// multi-start route.
        /// </summary>
        public static void StartMugenQuest(int questID, string helperID, int deckID, int helperLeaderID, EVVELIA.dd_DataPool.KnapsackData[] knapsackData, int floor, MonoBehaviour callback)
        {
            object[] req = new object[7];
            req[0] = (int)questID;
            req[1] = (string)helperID;
            req[2] = (int)deckID;
            req[3] = (int)helperLeaderID;
            req[4] = KnapsackDataToSendItemData(knapsackData);
            req[5] = KnapsackDataToSendWeaponData(knapsackData);
            req[6] = floor;
            invoke("Quest/startMulti", callback, req);
        }

        /// <summary>
        /// Mirrors the twelve-slot quest result but has no comment slot. As a result, scoreList,
        /// missionProgress and battlelog move down to indices 8, 9 and 10.
        /// </summary>
        public static void NextFloor(int questResultID, int isGoalIn, string[] gotItems, string[] deleteItems, int[] gotWeapos, int[] deleteWeapons, string[][] equipedWeapons, int score, int[] scoreList, int[] missionProgress, DDBattle.AccumData[] battlelog, MonoBehaviour callback)
        {
            object[] req = new object[11];
            req[0] = (int)questResultID;
            req[1] = (int)isGoalIn;
            req[2] = gotItems;
            req[3] = deleteItems;
            req[4] = gotWeapos;
            req[5] = deleteWeapons;
            req[6] = equipedWeapons;
            req[7] = score;
            req[8] = scoreList;
            req[9] = missionProgress;
            req[10] = battlelog;
            invoke("Quest/nextFloor", callback, req);
        }
        
        /// <summary>
        /// Sends the pair [questResultID, continueCount].
        /// </summary>
        public static void ContinueDungeon(int questResultID, int continueCount, MonoBehaviour callback)
        {
            object[] req = new object[2];
            req[0] = (int)questResultID;
            req[1] = (int)continueCount;
            invoke("Quest/execContinue", callback, req);
        }

        /// <summary>
        /// Sends the battle result id as a bare int to the route that loads an ongoing quest.
        /// </summary>
        public static void RetryQuest(int battleresultid, MonoBehaviour callback)
        {
            invoke("Quest/loadOngoing", callback, battleresultid);
        }

        public static void ReleaseQuest(MonoBehaviour callback)
        {
            invoke("Quest/discardOngoing", callback);
        }

    }

    public class serial : request
    {
        public static void getSerialList(MonoBehaviour callback)
        {
            invoke("Serial/index", callback);
        }
        
        /// <summary>
        /// Takes the callback as its first parameter, unlike the other methods here, and sends
        /// [serialID, serialCode].
        /// </summary>
        public static void execSerial(MonoBehaviour callback, int serialID, string serialCode)
        {
            object[] req = new object[2];
            req[0] = (int)serialID;
            req[1] = serialCode;
            invoke("Serial/accept", callback, req);
        }
    }


    public class shop : request
    {
        /// <summary>
        /// Sends the age type as a bare int to the Android product-list route.
        /// </summary>
        public static void getProductList(int ageType, MonoBehaviour callback)
        {
            invoke("Charge/getProductListAndroid", callback, ageType);
        }
        
        public static void recoveryAP(MonoBehaviour callback)
        {
            // Always sends the constant 1 as the payload.
            invoke("Shop/buy", callback, 1);
        }

        public static void recoveryBP(MonoBehaviour callback)
        {
            invoke("Shop/buyBP", callback);
        }
    }

    public class staticdata : request
    {
        public static void enumerate(string[] table_names, MonoBehaviour callback)
        {
            invoke("SD/enumerate", callback, table_names);
        }
        /// <summary>
        /// Wraps the single name in a one-element array and delegates, so both overloads reach the
        /// same route.
        /// </summary>
        public static void enumerate(string table_name, MonoBehaviour callback)
        {
            enumerate(new string[]{table_name}, callback);
        }
        public static void tutorial(MonoBehaviour callback)
        {
            invoke("SD/tutorial", callback);
        }
        /// <summary>
        /// Wraps the scenario id in a one-element int array.
        /// </summary>
        public static void tutorialScenario(int id, UnityEngine.MonoBehaviour callback)
        {
            invoke("SD/getScenario", callback, new int[] { id });
        }
    }

    public class userdata : request
    {
        /// <summary>
        /// Takes a list of table names like staticdata.enumerate, but sends it to a different
        /// route.
        /// </summary>
        public static void enumerate(string[] table_names, MonoBehaviour callback)
        {
            invoke("login/userdata", callback, table_names);
        }
    }

    public class town : request
    {
        public static void Index(MonoBehaviour callback)
        {
            invoke("Town/index", callback);
        }

        /// <summary>
        /// Interleaves the lists as [id0, count0, id1, count1, ...]. For example, ids {4,9} and
        /// counts {2,1} give [4,2,9,1]. Each id index also reads itemCountList, so that list needs
        /// at least as many entries as itemIDList.
        /// </summary>
        public static void BuyMaterial(int[] itemIDList, int[] itemCountList, MonoBehaviour callback)
        {
            object[] req = new object[itemIDList.Length + itemCountList.Length];
            for (int i = 0; i < itemIDList.Length; i++)
            {
                req[i * 2] = itemIDList[i];
                req[i * 2 + 1] = itemCountList[i];
            }
            invoke("Town/buyMaterial", callback, req);
        }

        /// <summary>
        /// Each building and mix call wraps its values in an object array, even when there is only
        /// one value.
        /// </summary>
        public static void BuildStart(int buildingType, MonoBehaviour callback)
        {
            object[] req = new object[1];
            req[0] = buildingType;
            invoke("Town/buildStart", callback, req);
        }

        public static void BuildInstant(int buildingType, int crystal, MonoBehaviour callback)
        {
            object[] req = new object[2];
            req[0] = buildingType;
            req[1] = crystal;
            invoke("Town/buildInstant", callback, req);
        }

        public static void MixStart(int itemMixID, MonoBehaviour callback)
        {
            object[] req = new object[1];
            req[0] = itemMixID;
            invoke("Town/mixStart", callback, req);
        }

        public static void MixStartNum(int itemMixID, int num, MonoBehaviour callback)
        {
            object[] req = new object[2];
            req[0] = itemMixID;
            req[1] = num;
            invoke("Town/mixStartNum", callback, req);
        }

        /// <summary>
        /// Puts the mix id first and then the interleaved id and count pairs. For example, mix 6
        /// with ids {4} and counts {2} gives [6,4,2]. itemCountList must be at least as long as
        /// itemIdList.
        /// </summary>
        public static void BuyAndMixStart(int itemMixID, int[] itemIdList, int[] itemCountList,MonoBehaviour callback)
        {
            System.Collections.Generic.List<object> req = new System.Collections.Generic.List<object>();
            req.Add(itemMixID);

            for (int i = 0; i < itemIdList.Length; i++)
            {
                req.Add(itemIdList[i]);
                req.Add(itemCountList[i]);
            }
            invoke("Town/buyAndMixStart", callback, req.ToArray());
        }
        
        public static void MixInstant(int buildingType, MonoBehaviour callback)
        {
            object[] req = new object[1];
            req[0] = buildingType;
            invoke("Town/mixInstant", callback, req);
        }
        
        public static void MixAccept(int buildingType, MonoBehaviour callback)
        {
            object[] req = new object[1];
            req[0] = buildingType;
            invoke("Town/mixAccept", callback, req);
        }
        
        public static void OrderAccept(int id, MonoBehaviour callback)
        {
            object[] req = new object[1];
            req[0] = id;
            invoke("Town/orderAccept", callback, req);
        }
        
        public static void OrderDelete(int id, MonoBehaviour callback)
        {
            object[] req = new object[1];
            req[0] = id;
            invoke("Town/orderDelete", callback, req);
        }
        
        public static void OrderReload(int id, MonoBehaviour callback)
        {
            object[] req = new object[1];
            req[0] = id;
            invoke("Town/orderReload", callback, req);
        }

        /// <summary>
        /// Sends [buildingType, refreshtime, shoplistindex] in that order.
        /// </summary>
        public static void BuyShopItem(int buildingType, int refreshtime, int shoplistindex, MonoBehaviour callback)
        {
            object[] req = new object[3];
            req[0] = buildingType;
            req[1] = refreshtime;
            req[2] = shoplistindex;
            invoke("Town/storePurchase", callback, req);
        }

        /// <summary>
        /// Drops the refresh time, leaving [buildingType, shoplistindex].
        /// </summary>
        public static void BuyShopInfinityItem(int buildingType, int shoplistindex, MonoBehaviour callback)
        {
            object[] req = new object[2];
            req[0] = buildingType;
            req[1] = shoplistindex;
            invoke("Town/storePurchaseInfinity", callback, req);
        }

        public static void skipAds(MonoBehaviour callback)
        {
            invoke("Town/skipAds", callback);
        }

        public static void acceptAds(MonoBehaviour callback)
        {
            invoke("Town/acceptAds", callback);
        }

        public static void getAds(MonoBehaviour callback)
        {
            invoke("Town/getAds", callback);
        }

        /// <summary>
        /// Sends the reward id as a bare int to the "Town/movieCallback" route.
        /// </summary>
        public static void acceptAdsReward(int id, MonoBehaviour callback)
        {
            invoke("Town/movieCallback", callback, id);
        }
    }

    public class transfer : request
    {
        public static void index(MonoBehaviour callback)
        {
            invoke("Transfer/index", callback);
        }

        public static void update(MonoBehaviour callback)
        {
            invoke("Transfer/update", callback);
        }

        /// <summary>
        /// Each save and load pair sends one account id as a bare string. The load routes are named
        /// for fetching a uuid by that id.
        /// </summary>
        public static void BackupGameCenterID(string gamecenterid, MonoBehaviour callback)
        {
            invoke("Transfer/saveApple", callback, gamecenterid);
        }

        public static void GetUUIDfromGameCenterID(string gamecenterid, MonoBehaviour callback)
        {
            invoke("Transfer/loadFromApple", callback, gamecenterid);
        }

        public static void BackupGooglePlayID(string googleplayid, MonoBehaviour callback)
        {
            invoke("Transfer/saveGoogle", callback, googleplayid);
        }

        public static void GetUUIDfromGooglePlayID(string googleplayid, MonoBehaviour callback)
        {
            invoke("Transfer/loadFromGoogle", callback, googleplayid);
        }


    }

    public class weapon : request
    {
        /// <summary>
        /// Sends [charaID, weapons...]. For example, character 2 with weapons {30,31} gives
        /// [2,30,31], and an empty list sends only the character.
        /// </summary>
        public static void equip(int charaID, int[] weaponIDList, MonoBehaviour callback)
        {
            int[] req = new int[weaponIDList.Length + 1];
            req[0] = charaID;
            int i = 0;
            for(i=0;i<weaponIDList.Length;i++)
            {
                req[i + 1] = weaponIDList[i];
            }
            invoke("Weapon/equip", callback, req);
        }
        
        /// <summary>
        /// The sell and repair calls pass the caller's weapon array through unchanged.
        /// </summary>
        public static void sell(int[] weaponList, MonoBehaviour callback)
        {
            invoke("Weapon/sell", callback, weaponList);
        }
        
        /// <summary>
        /// Sends the pair [weapon_id, evolNum].
        /// </summary>
        public static void evolution(int weapon_id, int evolNum, MonoBehaviour callback)
        {
            int[] req = new int[2];
            req[0] = weapon_id;
            req[1] = evolNum;
            invoke("Weapon/evolution", callback, req);
        }
        
        /// <summary>
        /// Sends the pair [weapon_id, favorite].
        /// </summary>
        public static void setFavorite(int weapon_id, int favorite, MonoBehaviour callback)
        {
            int[] req = new int[2];
            req[0] = weapon_id;
            req[1] = favorite;
            invoke("Weapon/setFavorite", callback, req);
        }
        
        public static void repair(int[] weaponList, MonoBehaviour callback)
        {
            invoke("Weapon/repair", callback, weaponList);
        }

        /// <summary>
        /// Sends no payload.
        /// </summary>
        public static void unequipAll(MonoBehaviour callback)
        {
            invoke("Weapon/unequipAll", callback);
        }
        
    }
    
}
