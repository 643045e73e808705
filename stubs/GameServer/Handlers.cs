// The stand-in game server's calls, one handler per JSON-RPC method: each checks the request against the
// player's state, changes the state and puts the DATAPOOL fields the calling job reads into the reply.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using CONSTPARAM;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		void Register()
		{
			// ---- Login / Top / SD ----
			// Maintenance is answered for every call (GameServer.Call).
			_handlers["Login/checkMaintenance"] = (d, r) => null;
			_handlers["Login/createSession"] = (d, r) => {
				_state = _accounts.FirstOrDefault(a => S(a["uuid"]) == S(At(d, 0)));
				if (_state == null) return "rc_session_broken";
				r["uid"] = _state["uid"].DeepClone();
				r["sid"] = _state["sid"].DeepClone();
				r["dataver"] = DataVer;
				return null;
			};
			_handlers["Login/create"] = (d, r) => {
				string name = S(At(d, 1));
				if (string.IsNullOrEmpty(name)) return "rc_not_playername";
				_state = NewAccount(S(At(d, 0)), name);
				if (Row("sd_chara", I(At(d, 3))) != null) NewChara(I(At(d, 3)), 1);
				r["uid"] = _state["uid"].DeepClone();
				r["sid"] = _state["sid"].DeepClone();
				UserData(r);
				return null;
			};
			_handlers["Login/login"] = (d, r) => { UserData(r); return null; };
			_handlers["Top/index"] = (d, r) => { UserData(r); return null; };
			_handlers["Login/changeName"] = (d, r) => {
				string name = S(At(d, 0));
				if (string.IsNullOrEmpty(name)) return "rc_not_playername";
				Pc["name"] = name;
				_state["name"] = name;
				r["name"] = name;
				PutPc(r);
				return null;
			};
			// Character select: the catalogue id of one of the tutorial's characters becomes the new player's starter.
			_handlers["Login/setLeader"] = (d, r) => {
				int charaId = I(At(d, 0));
				if (List("chara").Count > 0 || !Rows("sd_tutorialcharaselect").Any(t => I(t["chara_id"]) == charaId)) return "rc_party_breaker_update";
				JsonObject c = NewChara(charaId, 1);
				foreach (JsonNode deck in List("deck")) deck["deck"][0] = I(c["id"]);
				_state["leader"] = I(c["id"]);
				PutPc(r);
				PutCharas(r);
				PutDecks(r);
				return null;
			};
			_handlers["Login/transfer"] = (d, r) => {
				_state = _accounts.FirstOrDefault(a => a["transfer"] is JsonObject t && S(t["code"]) == S(At(d, 0)) && S(t["password"]) == S(At(d, 1)));
				if (_state == null) return "rc_transfer_ng";
				// The password is spent: the hand-over page issues the next one (Transfer/update).
				_state["transfer"].AsObject().Remove("password");
				r["uuid"] = _state["uuid"].DeepClone();
				r["transfer_info"] = TransferInfo();
				return null;
			};
			_handlers["Top/bonus"] = (d, r) => {
				JsonArray sheet = _state["login_bonus_sheet"] as JsonArray ?? new JsonArray();
				JsonArray bonus = new JsonArray();
				if (S(_state["login_bonus_day"]) != Today() && sheet.Count > 0)
				{
					int index = I(_state["login_bonus_index"]) % sheet.Count;
					JsonObject today = sheet[index].AsObject();
					AddPresent(S(today["item_id"]), I(today["num"]), "Login bonus");
					_state["login_bonus_day"] = Today();
					_state["login_bonus_index"] = index + 1;
					bonus.Add(new JsonObject {
						["today"] = Today(), ["tomorrow"] = DateTime.UtcNow.AddDays(1).ToString("yyyy-MM-dd"), ["item"] = today.DeepClone(),
						["sheet"] = sheet.DeepClone(), ["item_index"] = index, ["type"] = 1, ["chara_id"] = I(_state["login_bonus_chara"]),
					});
				}
				r["login_bonus"] = bonus;
				r["present"] = List("present").DeepClone();
				PutMypage(r);
				return null;
			};
			_handlers["Top/saveTutorial"] = (d, r) => {
				Pc["tutorial"] = I(At(d, 0));
				PutPc(r);
				return null;
			};
			_handlers["Top/registerPushAndroid"] = (d, r) => { _state["push_id"] = S(At(d, 0)); return null; };
			_handlers["Top/step"] = (d, r) => {
				List("sns").Add(S(At(d, 0)));
				PutPc(r);
				return null;
			};
			_handlers["SD/tutorial"] = (d, r) => {
				HashSet<int> ids = new HashSet<int>(d.Select(I));
				// Asked for a scenario's speakers (the prologue), the rows of the characters to select come too.
				if (ids.Count > 0) ids.UnionWith(Rows("sd_tutorialcharaselect").Select(t => I(t["chara_id"])));
				if (ids.Count == 0) r["sd_tutorialcharaselect"] = _master["sd_tutorialcharaselect"].DeepClone();
				r["sd_chara"] = Arr(Rows("sd_chara").Where(c => ids.Count == 0 || ids.Contains(I(c["ID"]))));
				return null;
			};

			// ---- Quest ----
			_handlers["Quest/getList"] = (d, r) => {
				PutQuestList(r);
				return null;
			};
			_handlers["Quest/startQuest"] = (d, r) => StartQuest(d, r, 0);
			_handlers["Quest/startMulti"] = (d, r) => StartQuest(d, r, Math.Max(1, I(At(d, 6))));
			_handlers["Quest/endQuest"] = (d, r) => EndQuest(d, r, false);
			_handlers["Quest/nextFloor"] = (d, r) => EndQuest(d, r, true);
			_handlers["Quest/execContinue"] = (d, r) => {
				JsonObject q = Ongoing(I(At(d, 0)));
				if (q == null) return "rc_dungeon_select_not_find";
				if (!TakeCrystals(DEF_default.continue_crystal)) return "rc_item_not_enough";
				q["continues"] = I(q["continues"]) + 1;
				r["quest_continue_id"] = I(At(d, 1));
				PutPc(r);
				return null;
			};
			_handlers["Quest/discardOngoing"] = (d, r) => {
				_state["ongoing"] = null;
				r["quest_ongoing"] = -1;
				PutQuestList(r);
				return null;
			};
			_handlers["Quest/openObject"] = (d, r) => {
				// [id, object, useKey, useCrystal]: a locked chest of the map opens once, with a key the client takes from its
				// knapsack (sent as used at the end) or for the key item's price in crystals; its item comes with the end.
				JsonObject q = Ongoing(I(At(d, 0)));
				if (q == null) return "rc_dungeon_select_not_find";
				JsonObject attr = q["map"]["map_attr"].AsArray().Select(a => a.AsObject())
					.FirstOrDefault(a => a["objects"].AsArray().Any(o => I(o["id"]) == I(At(d, 1)) && I(o["type"]) == 13));
				JsonArray opened = q["opened"] as JsonArray ?? new JsonArray();
				if (attr == null || opened.Any(o => I(o) == I(At(d, 1)))) return "rc_dungeon_select_not_find";
				if (I(At(d, 3)) != 0 && !TakeCrystals(I(Row("sd_item", I(attr["keyitem"]))?["real_money"]))) return "rc_item_not_enough";
				opened.Add(I(At(d, 1)));
				q["opened"] = opened;
				PutPc(r);
				return null;
			};
			_handlers["Quest/endlessRanking"] = (d, r) => {
				// The player among the friends: by best score, by deepest floor, and by the portal floors that floor unlocks
				// (those of the endless dungeon at or below it, as the quest list offers them).
				int[] portals = Row("sd_dungeon", DEF_dungeon_type.multi_floor)["portals"].AsArray().Select(I).ToArray();
				Func<int, int> unlocked = floor => portals.Count(p => p <= Math.Max(1, floor));
				JsonArray Ranked(string key, string mine, Func<int, int> score)
				{
					List<JsonObject> rows = Friends().Select(p => RankEntry(p, score(I(p[key])))).Append(RankEntry(null, score(I(Endless()[mine])))).OrderByDescending(e => I(e["score"])).ToList();
					for (int i = 0; i < rows.Count; i++) rows[i]["arena_rank"] = i + 1;
					return Arr(rows);
				}
				r["endless_rank"] = new JsonObject { ["score_rank"] = Ranked("endless_score", "score", x => x), ["floor_rank"] = Ranked("endless_floor", "floor", x => x),
					["treasure_rank"] = Ranked("endless_floor", "floor", unlocked) };
				return null;
			};

			// ---- Card (breakers) ----
			_handlers["Card/setDeck"] = (d, r) => SetDeck(d, r, "deck", true);
			_handlers["Card/setArenaDeck"] = (d, r) => SetDeck(d, r, "arenadeck", false);
			_handlers["Card/mixCard"] = (d, r) => {
				JsonObject b = Find(List("chara"), "id", I(At(d, 0)));
				// The client sends its five material slots, 0 for an empty one.
				List<JsonObject> mats = d.Skip(1).Where(n => I(n) != 0).Select(n => Find(List("chara"), "id", I(n))).ToList();
				if (b == null || mats.Count == 0 || mats.Any(m => m == null || m == b) || mats.Distinct().Count() < mats.Count) return "rc_enhance_breaker_update";
				int cost = DEF_default.card_mix_base_coin * I(b["level"]) * mats.Count;
				if (I(Pc["coin"]) < cost) return "rc_enhance_gold_required";
				AddPc("coin", -cost);
				// As CharacterMixConfirm previews it: CalcGetExp for each material (in floats, as the client), and an
				// awakening for a material of the base's zukan or one whose leader skill has effect type 1 and whose
				// rarity is at least the base's, up to awake_limit.
				JsonObject bsd = Row("sd_chara", I(b["chara_id"]));
				int exp = 0, awake = 0;
				foreach (JsonObject m in mats)
				{
					JsonObject msd = Row("sd_chara", I(m["chara_id"]));
					float job = I(bsd["job"]) == I(msd["job"]) ? 120.0f : 100.0f;
					float attribute = I(bsd["attribute"]) == I(msd["attribute"]) ? 120.0f : 100.0f;
					float times = I(m["level"]) * 10.0f + 100.0f;
					exp += (int)(I(msd["card_exp"]) * job * attribute * times / 1000000.0f);
					if (I(bsd["zukan"]) != 0 && I(bsd["zukan"]) == I(msd["zukan"])) awake++;
					else if (I(Row("sd_skill", I(msd["l_skill"]))?["effect_type"]) == 1 && I(bsd["rarity"]) <= I(msd["rarity"])) awake++;
				}
				b["awake"] = Math.Min(I(bsd["awake_limit"]), I(b["awake"]) + awake);
				GiveCharaExp(b, exp);
				DeleteCharas(mats.Select(m => I(m["id"])).ToList(), r);
				Progress(6, 0, 1);
				PutCharas(r);
				PutDecks(r);
				PutPc(r);
				return null;
			};
			_handlers["Card/useItem"] = (d, r) => {
				JsonObject c = Find(List("chara"), "id", I(At(d, 0)));
				string goods = S(At(d, 1));
				int num = I(At(d, 2));
				if (c == null) return "rc_runes_breaker_update";
				int id = IdOf(goods), type = ItemType(id);
				if (type < 5 || type > 8 || num <= 0) return "rc_item_not_consume";
				if (!Take(goods, num)) return "rc_runes_item_update";
				// The growth a rune gives stops at a fifth of the stat's max_ value, as the client previews it.
				string stat = new[] { "hp", "atk", "def", "spd" }[type - 5];
				int cap = I(Row("sd_chara", I(c["chara_id"]))?["max_" + stat]) / 5;
				c["m_" + stat] = Math.Min(cap, I(c["m_" + stat]) + I(Row("sd_item", id)["point"]) * num);
				CharaStats(c);
				Progress(22, 0, num);
				PutCharas(r);
				PutItems(r);
				return null;
			};
			_handlers["Card/setFavorite"] = (d, r) => {
				JsonObject c = Find(List("chara"), "id", I(At(d, 0)));
				if (c == null) return "rc_party_breaker_update";
				c["fav"] = I(At(d, 1));
				PutCharas(r);
				return null;
			};
			_handlers["Card/evolution"] = (d, r) => {
				JsonObject c = Find(List("chara"), "id", I(At(d, 0)));
				if (c == null) return "rc_evolution_breaker_update";
				JsonObject sd = Row("sd_chara", I(c["chara_id"]));
				int to = I(sd["evolution_chara_id"]);
				if (to == 0 || Row("sd_chara", to) == null) return "rc_evolution_breaker_update";
				JsonArray ids = sd["evolution_item_id"].AsArray(), nums = sd["evolution_item_num"].AsArray();
				for (int i = 0; i < ids.Count; i++) if (!Has(S(ids[i]), I(nums[i]))) return "rc_evolution_item_update";
				for (int i = 0; i < ids.Count; i++) Take(S(ids[i]), I(nums[i]));
				c["chara_id"] = to;
				CharaStats(c);
				Book("chara", to);
				Progress(7, 0, 1);
				PutCharas(r);
				PutItems(r);
				r["card_flag"] = Flags("chara", "sd_chara");
				return null;
			};
			_handlers["Card/sell"] = (d, r) => {
				List<JsonObject> sold = d.Select(n => Find(List("chara"), "id", I(n))).ToList();
				if (sold.Count == 0 || sold.Any(c => c == null) || sold.Distinct().Count() < sold.Count) return "rc_remove_breaker_update";
				foreach (JsonObject c in sold)
				{
					AddPc("coin", I(Row("sd_chara", I(c["chara_id"]))?["sell_money"]));
					AddPc("shop_point", I(Row("sd_chara", I(c["chara_id"]))?["sell_orb"]));
				}
				DeleteCharas(sold.Select(c => I(c["id"])).ToList(), r);
				PutCharas(r);
				PutDecks(r);
				PutPc(r);
				return null;
			};

			// ---- Weapon / Material ----
			_handlers["Weapon/equip"] = (d, r) => {
				JsonObject c = Find(List("chara"), "id", I(At(d, 0)));
				// The weapon of each slot, -1 for an empty one; a weapon moves from whoever held it.
				List<int> slots = d.Skip(1).Select(I).ToList();
				List<int> ids = slots.Where(x => x > 0).ToList();
				if (c == null || ids.Any(w => Find(List("weapon"), "id", w) == null) || ids.Distinct().Count() < ids.Count) return "rc_armory_weapons_update";
				Unequip(ids);
				c["equip"] = Ints(slots);
				CharaStats(c);
				Progress(23, 0, 1);
				PutCharas(r);
				return null;
			};
			_handlers["Weapon/sell"] = (d, r) => {
				List<JsonObject> sold = d.Select(n => Find(List("weapon"), "id", I(n))).ToList();
				if (sold.Count == 0 || sold.Any(w => w == null) || sold.Distinct().Count() < sold.Count) return "rc_armory_weapons_update";
				List<int> ids = sold.Select(w => I(w["id"])).ToList();
				foreach (JsonObject w in sold)
				{
					AddPc("coin", I(Row("sd_weapon", I(w["weapon_id"]))?["sell_money"]));
					List("weapon").Remove(w);
				}
				Unequip(ids);
				PutWeapons(r);
				PutCharas(r);
				PutPc(r);
				return null;
			};
			_handlers["Weapon/evolution"] = (d, r) => {
				JsonObject w = Find(List("weapon"), "id", I(At(d, 0)));
				if (w == null) return "rc_armory_weapons_update";
				JsonArray evo = Row("sd_weapon", I(w["weapon_id"]))?["evolution"] as JsonArray;
				int n = I(At(d, 1));
				if (evo == null || evo.Count == 0) return "rc_armory_weapons_update";
				JsonObject e = evo[Math.Min(Math.Max(n, 0), evo.Count - 1)].AsObject();
				JsonArray mat = e["material"].AsArray(), num = e["num"].AsArray();
				for (int i = 0; i < mat.Count; i++) if (ItemCount(I(mat[i])) < I(num[i])) return "rc_item_not_enough";
				if (I(Pc["coin"]) < I(e["money"])) return "rc_enhance_gold_required";
				for (int i = 0; i < mat.Count; i++) AddItem(I(mat[i]), -I(num[i]));
				AddPc("coin", -I(e["money"]));
				w["weapon_id"] = I(e["weapon_id"]);
				Unequip(new List<int>());
				Book("weapon", I(e["weapon_id"]));
				Progress(13, 0, 1);
				PutWeapons(r);
				PutCharas(r);
				PutItems(r);
				PutPc(r);
				r["weapon_flag"] = Flags("weapon", "sd_weapon");
				return null;
			};
			_handlers["Weapon/setFavorite"] = (d, r) => {
				JsonObject w = Find(List("weapon"), "id", I(At(d, 0)));
				if (w == null) return "rc_armory_weapons_update";
				w["fav"] = I(At(d, 1));
				PutWeapons(r);
				return null;
			};
			_handlers["Weapon/repair"] = (d, r) => {
				List<JsonObject> ws = d.Select(n => Find(List("weapon"), "id", I(n))).ToList();
				if (ws.Any(w => w == null)) return "rc_armory_weapons_update";
				int cost = ws.Where(w => I(w["broken"]) != 0).Sum(w => I(Row("sd_weapon", I(w["weapon_id"]))?["repair_money"]));
				if (I(Pc["coin"]) < cost) return "rc_enhance_gold_required";
				AddPc("coin", -cost);
				foreach (JsonObject w in ws) w["broken"] = 0;
				PutWeapons(r);
				PutPc(r);
				return null;
			};
			_handlers["Weapon/unequipAll"] = (d, r) => {
				foreach (JsonNode c in List("chara")) { c["equip"] = new JsonArray(); CharaStats(c.AsObject()); }
				PutCharas(r);
				return null;
			};
			_handlers["Material/sell"] = (d, r) => {
				int id = I(At(d, 0)), num = I(At(d, 1));
				JsonObject sd = Row("sd_item", id);
				if (sd == null || num <= 0 || !Take("it" + id, num)) return "rc_item_not_enough";
				AddPc("coin", I(sd["sell_money"]) * num);
				PutItems(r);
				PutPc(r);
				return null;
			};

			// ---- Gacha ----
			_handlers["Gacha/index"] = (d, r) => { PutGachaInfo(r); PutPc(r); return null; };
			_handlers["Gacha/exec"] = (d, r) => {
				// The tutorial's summon (GachaBreakerScreen in tutorial phase 1800 sends -1) is summon 1, free, until the tutorial ends.
				bool tutorial = I(At(d, 0)) == -1 && I(Pc["tutorial"]) != 9999;
				JsonObject g = Row("sd_gacha", tutorial ? 1 : I(At(d, 0)));
				if (g == null || I(g["enable_flag"]) == 0) return "rc_summon_closed";
				string group = S(g["group"]);
				int num = Math.Max(1, I(At(d, 1)));
				// A step-up summon draws at the price, count and bonus of its next step; the others at their first.
				int tier = I(g["type"]) == 6 ? I(_state["stepup"][group]) + 1 : 1;
				int price = tutorial ? 0 : I(g["price" + tier]) * num;
				int count = g["table_num" + tier].AsArray().Sum(I) * num;
				List<JsonObject> pool = GachaPool(I(g["group"]));
				JsonObject box = I(g["type"]) == 5 ? _state["box"][group].AsObject() : null;
				if (pool.Count == 0 || box != null && box["rarity_rest"].AsArray().Sum(I) < count) return "rc_summon_closed";
				if (List("chara").Count + count > I(Pc["chara_num_max"])) return "rc_summon_breaker_over";
				if (!Take(S(g["use_item"]), price)) return S(g["use_item"]) == "it1" ? "rc_summon_crystal_update" : "rc_item_not_enough";
				JsonArray items = new JsonArray(), ids = new JsonArray(), isNew = new JsonArray();
				for (int i = 0; i < count; i++)
				{
					JsonObject pick = box != null ? DrawFromBox(box, pool) : Draw(pool);
					int cid = I(pick["ID"]);
					bool fresh = !Owned("chara", cid);
					JsonObject c = NewChara(cid, 1);
					items.Add("ch" + cid);
					ids.Add(I(c["id"]));
					isNew.Add(fresh ? 1 : 0);
				}
				JsonArray bonusIds = g["bonus" + tier].DeepClone().AsArray(), bonusNums = g["bonus_num" + tier].DeepClone().AsArray();
				for (int i = 0; i < bonusIds.Count; i++) Give(S(bonusIds[i]), I(bonusNums[i]) * num, r);
				if (I(g["type"]) == 6)
				{
					int steps = Enumerable.Range(1, 3).Count(t => g["table_num" + t].AsArray().Count > 0);
					_state["stepup"][group] = tier < steps ? tier : I(g["loop"]) != 0 ? 0 : steps - 1;
				}
				if (I(g["type"]) == 0) Progress(2, 0, 1);
				Progress(15, 0, count);
				r["gacha_result"] = new JsonObject {
					["ID"] = I(g["ID"]), ["type"] = S(g["type"]), ["items"] = items, ["chara_id"] = ids, ["new_items"] = isNew,
					["use_item"] = S(g["use_item"]), ["use_num"] = price, ["bonus"] = new JsonObject { ["ids"] = bonusIds, ["values"] = bonusNums },
				};
				PutCharas(r);
				PutPc(r);
				PutItems(r);
				r["card_flag"] = Flags("chara", "sd_chara");
				return null;
			};
			// Called with the summon's group: the characters it can give by rarity, each rarity's share of a draw in
			// percent (for a box, of what is left in it).
			_handlers["Gacha/lineup"] = (d, r) => {
				List<JsonObject> pool = GachaPool(I(At(d, 0)));
				if (pool.Count == 0) return "rc_summon_closed";
				JsonObject box = _state["box"][S(At(d, 0))] as JsonObject;
				Func<int, double> share = rarity => box != null ? I(box["rarity_rest"][rarity - 1]) : pool.Where(c => I(c["rarity"]) == rarity).Sum(Weight);
				double total = pool.Select(c => I(c["rarity"])).Distinct().Sum(share);
				JsonArray list = new JsonArray();
				foreach (var byRarity in pool.GroupBy(c => I(c["rarity"])).OrderByDescending(x => x.Key))
					list.Add(new JsonObject {
						["rarity"] = byRarity.Key, ["items"] = Strs(byRarity.Select(c => "ch" + I(c["ID"]))),
						["rate"] = (total == 0 ? 0 : 100.0 * share(byRarity.Key) / total).ToString("0.0"),
					});
				r["gacha_lineup"] = new JsonObject { ["ID"] = I(At(d, 0)), ["list"] = list };
				return null;
			};
			_handlers["Gacha/resetBox"] = (d, r) => {
				JsonObject g = Row("sd_gacha", I(At(d, 0)));
				JsonObject box = g == null ? null : _state["box"][S(g["group"])] as JsonObject;
				if (box == null) return "rc_summon_closed";
				box["rarity_rest"] = box["rarity_nums"].DeepClone();
				box["special_rest"] = box["special_nums"].DeepClone();
				PutGachaInfo(r);
				return null;
			};

			// ---- Arena ----
			_handlers["Arena/getInfo"] = (d, r) => { PutArena(r); return null; };
			_handlers["Arena/join"] = (d, r) => {
				if (I(At(d, 0)) != I(ArenaPeriod()["ID"])) return "rc_arena_closed";
				Pc["arena_id"] = I(At(d, 0));
				PutArena(r);
				return null;
			};
			_handlers["Arena/rejoin"] = (d, r) => {
				if (I(ArenaPeriod()["ID"]) == I(Pc["arena_id"]) || I(Pc["last_arena_id"]) == 0) return "rc_arena_closed";
				Pc["arena_id"] = I(ArenaPeriod()["ID"]);
				PutArena(r);
				return null;
			};
			_handlers["Arena/getBattleList"] = (d, r) => {
				if (I(ArenaPeriod()["ID"]) != I(Pc["arena_id"])) return "rc_arena_closed";
				r["arena_battle_list"] = Arr(Rivals());
				return null;
			};
			_handlers["Arena/ranking"] = (d, r) => { PutArena(r); return null; };
			_handlers["Arena/shuffleBattleList"] = (d, r) => {
				if (I(Pc["shuffle_ticket_num"]) <= 0) return "rc_shuffleticket_required";
				AddPc("shuffle_ticket_num", -1);
				JsonArray rivals = Rivals();
				List<JsonNode> shuffled = rivals.Select(x => x.DeepClone()).OrderBy(x => _rnd.Next()).ToList();
				foreach (JsonNode x in shuffled) { x["is_battled"] = 0; x["is_win"] = 0; }
				_state["rivals"] = new JsonArray(shuffled.ToArray());
				Progress(12, 0, 1);
				r["arena_battle_list"] = Arr(Rivals());
				PutPc(r);
				return null;
			};
			_handlers["Arena/battle"] = (d, r) => ArenaBattle(I(At(d, 0)), r);

			// ---- Friend ----
			_handlers["Friend/listFriend"] = (d, r) => { r["friend"] = Arr(Friends().Select(Helper)); PutPc(r); PutMypage(r); return null; };
			_handlers["Friend/listRequest"] = (d, r) => { r["friend_request"] = Arr(Requests().Select(Helper)); PutPc(r); return null; };
			_handlers["Friend/sendRequest"] = (d, r) => {
				string id = S(At(d, 0));
				if (Player(id) == null) return "rc_friend_not_entry";
				if (List("friend").Count >= I(Pc["friend_num_max"])) return "rc_friend_max";
				if (List("friend_sent").Count >= DEF_friend.friend_request_max) return "rc_friend_request_max";
				if (!List("friend_sent").Any(x => S(x) == id) && !List("friend").Any(x => S(x) == id)) List("friend_sent").Add(id);
				PutPc(r);
				return null;
			};
			_handlers["Friend/removeRequest"] = (d, r) => {
				JsonNode x = List("friend_request").FirstOrDefault(n => S(n) == S(At(d, 0)));
				if (x == null) return "rc_friend_request_not_find";
				List("friend_request").Remove(x);
				r["friend_request"] = Arr(Requests().Select(Helper));
				PutPc(r);
				return null;
			};
			_handlers["Friend/acceptRequest"] = (d, r) => {
				JsonNode x = List("friend_request").FirstOrDefault(n => S(n) == S(At(d, 0)));
				if (x == null) return "rc_friend_request_not_find";
				if (List("friend").Count >= I(Pc["friend_num_max"])) return "rc_friend_max";
				List("friend_request").Remove(x);
				List("friend").Add(S(x));
				Progress(8, 0, 1);
				r["friend"] = Arr(Friends().Select(Helper));
				r["friend_request"] = Arr(Requests().Select(Helper));
				PutPc(r);
				return null;
			};
			_handlers["Friend/removeFriend"] = (d, r) => {
				JsonNode x = List("friend").FirstOrDefault(n => S(n) == S(At(d, 0)));
				if (x == null) return "rc_friend_delete_not_find";
				List("friend").Remove(x);
				r["friend"] = Arr(Friends().Select(Helper));
				return null;
			};
			_handlers["Friend/inviteCode"] = (d, r) => {
				string code = S(At(d, 0));
				JsonObject p = List("players").Select(n => n.AsObject()).FirstOrDefault(n => S(n["invite_code"]) == code);
				if (p == null || I(_state["invited"]) != 0) return "rc_friend_not_entry";
				_state["invited"] = 1;
				if (!List("friend").Any(x => S(x) == S(p["id"]))) List("friend").Add(S(p["id"]));
				r["friend"] = Arr(Friends().Select(Helper));
				PutPc(r);
				return null;
			};
			_handlers["Friend/find"] = (d, r) => {
				string q = S(At(d, 0)) ?? "";
				List<JsonObject> found = List("players").Select(n => n.AsObject())
					.Where(p => S(p["id"]) == q || (q.Length > 0 && S(p["name"]).IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
				if (found.Count == 0) return "rc_friend_search_not_found";
				r["friend_find"] = Arr(found.Select(Helper));
				return null;
			};

			// ---- Present / Mission / Serial / Exchange ----
			_handlers["Present/index"] = (d, r) => {
				r["present"] = List("present").DeepClone();
				r["present_log"] = List("present_log").DeepClone();
				return null;
			};
			_handlers["Present/accept"] = (d, r) => {
				JsonObject p = Find(List("present"), "id", I(At(d, 0)));
				if (p == null) return "rc_present_deleted";
				string code = AcceptPresent(p, r);
				if (code == "rc_present_item_over_all") return "rc_present_item_over_one";
				PutPresents(r);
				return code;
			};
			_handlers["Present/acceptAll"] = (d, r) => {
				List<string> codes = List("present").Select(n => n.AsObject()).ToList().Select(p => AcceptPresent(p, r)).ToList();
				PutPresents(r);
				return codes.Contains("rc_present_item_over_all") ? "rc_present_item_over_all" : codes.FirstOrDefault(c => c != null);
			};
			_handlers["Mission/index"] = (d, r) => {
				r["mission"] = Arr(MissionList());
				r["achievement"] = List("achievement").DeepClone();
				// Sent once: the client unlocks each achievement it is sent.
				List("achievement").Clear();
				PutPc(r);
				return null;
			};
			_handlers["Mission/accept"] = (d, r) => {
				JsonObject m = List("mission").Select(n => n.AsObject()).FirstOrDefault(n => I(n["type"]) == I(At(d, 0)) && I(n["done"]) == 0);
				JsonObject row = m == null ? null : Row("sd_mission", I(m["mission"]));
				if (row == null || I(m["progress"]) < I(row["progress"])) return "rc_item_not_consume";
				JsonArray ids = row["item_id"].AsArray(), nums = row["item_num"].AsArray();
				for (int i = 0; i < ids.Count; i++) if (!Fits(S(ids[i]), i < nums.Count ? I(nums[i]) : 1)) return "rc_present_item_over_one";
				for (int i = 0; i < ids.Count; i++) Give(S(ids[i]), i < nums.Count ? I(nums[i]) : 1, r);
				if (I(row["next"]) != 0) m["mission"] = I(row["next"]);
				else m["done"] = 1;
				if (!string.IsNullOrEmpty(S(row["achievement_a"]))) List("achievement").Add(new JsonObject { ["a"] = S(row["achievement_a"]), ["i"] = S(row["achievement_i"]) });
				Pc["mission_reward"] = 0;
				r["mission"] = Arr(MissionList());
				r["achievement"] = List("achievement").DeepClone();
				List("achievement").Clear();
				PutPc(r);
				PutItems(r);
				PutCharas(r);
				PutWeapons(r);
				return null;
			};
			_handlers["Serial/index"] = (d, r) => {
				r["serial_available"] = Arr(List("serial").Where(s => I(s["used"]) == 0).Select(s => { JsonObject o = s.DeepClone().AsObject(); o.Remove("code"); o.Remove("used"); return o; }));
				return null;
			};
			_handlers["Serial/accept"] = (d, r) => {
				JsonObject s = Find(List("serial"), "ID", I(At(d, 0)));
				if (s == null || !string.Equals(S(s["code"]), S(At(d, 1)), StringComparison.OrdinalIgnoreCase)) return "rc_serial_not_find";
				if (I(s["used"]) != 0) return "rc_serial_already";
				s["used"] = 1;
				JsonArray ids = s["item_id"].AsArray(), nums = s["item_num"].AsArray();
				for (int i = 0; i < ids.Count; i++) AddPresent(S(ids[i]), I(nums[i]), S(s["name"]));
				r["serial_accepted"] = I(s["ID"]);
				r["present"] = List("present").DeepClone();
				PutMypage(r);
				return null;
			};
			_handlers["Exchange/index"] = (d, r) => { r["exchange"] = Arr(ExchangeList()); PutPc(r); return null; };
			_handlers["Exchange/buy"] = (d, r) => {
				JsonObject row = Row("sd_exchange", I(At(d, 0)));
				if (row == null) return "rc_shop_end";
				JsonObject bought = _state["exchange_bought"] as JsonObject ?? new JsonObject();
				_state["exchange_bought"] = bought;
				int done = I(bought[S(row["ID"])]);
				if (I(row["limit_num"]) > 0 && done >= I(row["limit_num"])) return "rc_shop_end";
				if (I(Pc["shop_point"]) < I(row["orb_num"])) return "rc_orb_required";
				if (!Fits(S(row["item_id"]), I(row["num"]))) return "rc_shop_item_max";
				AddPc("shop_point", -I(row["orb_num"]));
				bought[S(row["ID"])] = done + 1;
				Give(S(row["item_id"]), I(row["num"]), r);
				Progress(9, 0, 1);
				// No list in the reply: ExchageScreen counts the bought entry down itself.
				PutPc(r);
				PutItems(r);
				PutWeapons(r);
				return null;
			};

			// ---- Shop / Charge ----
			_handlers["Shop/buy"] = (d, r) => {
				JsonObject row = Row("sd_shop", 1);
				if (Ap() >= I(Pc["ap_max"])) return "rc_item_max_ap";
				if (!TakeCrystals(I(row["price"]))) return "rc_item_not_enough";
				Pc["ap_time"] = Now() - DEF_status.ap_recovery_time * I(Pc["ap_max"]);
				PutPc(r);
				return null;
			};
			// The monthly cap of the age the list was asked for (DialogShopCheckAge: 5000, 20000, none).
			Func<JsonObject, bool> underCap = c => {
				int age = I(_state["charge_age"]);
				int cap = age == 1 ? 5000 : age == 2 ? 20000 : int.MaxValue;
				int spent = S(_state["charge_month"]) == DateTime.UtcNow.ToString("yyyy-MM") ? I(_state["charge_spent"]) : 0;
				return (long)spent + I(c["realprice"]) <= cap;
			};
			_handlers["Charge/getProductListAndroid"] = (d, r) => {
				_state["charge_age"] = I(At(d, 0));
				r["charge"] = Arr(Rows("sd_crystal").Where(c => S(c["platform"]) == "a").Select(c => (JsonNode)new JsonObject {
					["data"] = c.DeepClone(), ["available"] = underCap(c) ? 1 : 0 }));
				return null;
			};
			_handlers["Charge/saveReceiptAndroid"] = (d, r) => {
				JsonObject purchase;
				try { purchase = JsonNode.Parse(S(At(d, 0)) ?? "").AsObject(); } catch (Exception) { return "rc_crystal_buy_cancel"; }
				string product = S(purchase["productId"]);
				JsonObject crystal = Rows("sd_crystal").FirstOrDefault(c => S(c["product_id"]) == product);
				if (crystal == null || !ReceiptCheckPasses) return "rc_crystal_buy_cancel";
				string tid = S(purchase["orderId"]) ?? ("order" + NextId("order"));
				// A receipt sent again (GooglePlayStoreManager keeps a purchase in its list twice) is the one already taken.
				JsonNode known = List("receipts").FirstOrDefault(x => S(x["transaction_id"]) == tid);
				if (known != null)
				{
					r["receipt"] = known.DeepClone();
					return null;
				}
				if (!underCap(crystal)) return "rc_crystal_buy_over_limit";
				JsonObject receipt = new JsonObject { ["transaction_id"] = tid, ["product_id"] = product, ["end_status"] = 0 };
				List("receipts").Add(receipt);
				r["receipt"] = receipt.DeepClone();
				return null;
			};
			_handlers["Charge/reflectReceiptAndroid"] = (d, r) => {
				if (!ReceiptCheckPasses) return "rc_crystal_buy_cancel";
				JsonObject last = null;
				foreach (JsonObject rc in List("receipts").Select(n => n.AsObject()).Where(n => I(n["end_status"]) == 0))
				{
					JsonObject c = Rows("sd_crystal").First(x => S(x["product_id"]) == S(rc["product_id"]));
					AddPc("real_money_point_cost", I(c["rate_cost"]));
					AddPc("real_money_point_free", I(c["rate_free"]));
					AddPc("real_money_point", I(c["rate_cost"]) + I(c["rate_free"]));
					string month = DateTime.UtcNow.ToString("yyyy-MM");
					if (S(_state["charge_month"]) != month) { _state["charge_month"] = month; _state["charge_spent"] = 0; }
					_state["charge_spent"] = I(_state["charge_spent"]) + I(c["realprice"]);
					rc["end_status"] = 1;
					last = rc;
				}
				if (last != null) r["receipt"] = last.DeepClone();
				PutPc(r);
				return null;
			};

			// ---- Town ----
			// The map page reads its badges and the login bonus flag (mypage) from this reply.
			_handlers["Town/index"] = (d, r) => { PutTown(r); PutPc(r); PutItems(r); PutMypage(r); return null; };
			_handlers["Town/buyMaterial"] = (d, r) => {
				List<int[]> buys = new List<int[]>();
				for (int i = 0; i + 1 < d.Count; i += 2) buys.Add(new[] { I(d[i]), I(d[i + 1]) });
				if (buys.Any(b => Row("sd_item", b[0]) == null || b[1] <= 0)) return "rc_item_not_enough";
				// Priced in crystals as DialogMixCheck and DialogUpgradeCheck price a shortfall: real_money each.
				if (!TakeCrystals(buys.Sum(b => I(Row("sd_item", b[0])["real_money"]) * b[1]))) return "rc_building_crystal_update";
				foreach (int[] b in buys) AddItem(b[0], b[1]);
				Progress(17, 0, buys.Sum(b => b[1]));
				PutItems(r);
				PutPc(r);
				return null;
			};
			_handlers["Town/buildStart"] = (d, r) => {
				Settle();
				JsonObject b = Building(I(At(d, 0)));
				if (b == null || I(b["open_time"]) > Now()) return "rc_building_buildings_update";
				JsonObject next = Rows("sd_building").FirstOrDefault(x => I(x["type"]) == I(b["type"]) && I(x["lv"]) == I(b["level"]) + 1);
				if (next == null || I(Pc["level"]) < I(next["player_lv"])) return "rc_building_buildings_update";
				JsonArray mat = next["material"].AsArray();
				if (mat.Any(m => ItemCount(I(m["id"])) < I(m["num"]))) return "rc_building_item_update";
				if (I(Pc["coin"]) < I(next["release_money"])) return "rc_enhance_gold_required";
				foreach (JsonNode m in mat) AddItem(I(m["id"]), -I(m["num"]));
				AddPc("coin", -I(next["release_money"]));
				b["next_id"] = I(next["ID"]);
				b["open_time"] = Now() + I(next["finish_time"]);
				Settle();
				Progress(25, 0, 1);
				PutTown(r);
				PutPc(r);
				PutItems(r);
				return null;
			};
			_handlers["Town/buildInstant"] = (d, r) => {
				JsonObject b = Building(I(At(d, 0)));
				if (b == null || I(b["open_time"]) <= Now()) return "rc_building_buildings_update";
				int need = InstantCrystals(I(b["open_time"]) - Now());
				if (I(At(d, 1)) < need || !TakeCrystals(I(At(d, 1)))) return "rc_building_crystal_update";
				b["open_time"] = Now();
				Settle();
				PutTown(r);
				PutPc(r);
				return null;
			};
			_handlers["Town/mixStartNum"] = (d, r) => MixStart(I(At(d, 0)), Math.Max(1, I(At(d, 1))), r);
			_handlers["Town/mixInstant"] = (d, r) => {
				JsonObject b = Building(I(At(d, 0)));
				if (b == null || MixList(b).Count == 0) return "rc_building_buildings_update";
				int left = MixEnd(b) - Now();
				if (left > 0)
				{
					if (!TakeCrystals(InstantCrystals(left))) return "rc_building_crystal_update";
					b["mix_begin"] = I(b["mix_begin"]) - left;
				}
				PutTown(r);
				PutPc(r);
				return null;
			};
			_handlers["Town/mixAccept"] = (d, r) => {
				JsonObject b = Building(I(At(d, 0)));
				if (b == null || MixList(b).Count == 0 || MixEnd(b) > Now()) return "rc_building_buildings_update";
				// Room for one more, as the client checks before it asks.
				if (MixList(b).Any(m => !Fits(S(Row("sd_itemmix", I(m["id"]))["item_id"]), 1))) return "rc_shop_item_max";
				JsonArray got = new JsonArray();
				foreach (JsonNode m in MixList(b))
				{
					JsonObject row = Row("sd_itemmix", I(m["id"]));
					Give(S(row["item_id"]), I(m["num"]), r);
					got.Add(new JsonObject { ["item_id"] = S(row["item_id"]), ["num"] = I(m["num"]) });
				}
				b["mix"] = new JsonArray();
				b["mix_begin"] = 0;
				r["mix_accept"] = got;
				PutTown(r);
				PutItems(r);
				PutWeapons(r);
				return null;
			};
			_handlers["Town/orderAccept"] = (d, r) => {
				JsonObject o = Find(List("town_order"), "id", I(At(d, 0)));
				if (o == null) return "rc_shop_end";
				JsonArray need = o["need_items"].AsArray();
				if (need.Any(n => !Has(S(n["item_id"]), I(n["num"])))) return "rc_item_not_enough";
				foreach (JsonNode n in need) Take(S(n["item_id"]), I(n["num"]));
				AddPc("coin", I(o["reward_money"]));
				AddPc("friendship_point", I(o["reward_fp"]));
				GivePlayerExp(I(o["reward_exp"]));
				ReplaceOrder(o);
				PutTown(r);
				PutPc(r);
				PutItems(r);
				return null;
			};
			_handlers["Town/orderDelete"] = (d, r) => {
				JsonObject o = Find(List("town_order"), "id", I(At(d, 0)));
				if (o == null) return "rc_shop_end";
				ReplaceOrder(o);
				PutTown(r);
				return null;
			};
			_handlers["Town/orderReload"] = (d, r) => {
				JsonObject o = Find(List("town_order"), "id", I(At(d, 0)));
				if (o == null) return "rc_shop_end";
				if (!TakeCrystals(DEF_default.order_reload_price)) return "rc_item_not_enough";
				ReplaceOrder(o);
				// Paid for: the new request need not wait.
				o["reload"] = 0;
				PutTown(r);
				PutPc(r);
				return null;
			};
			_handlers["Town/storePurchase"] = (d, r) => StorePurchase(I(At(d, 0)), "store_lineup", I(At(d, 2)), I(At(d, 1)), r);
			_handlers["Town/storePurchaseInfinity"] = (d, r) => StorePurchase(I(At(d, 0)), "infinity_lineup", I(At(d, 1)), -1, r);
			_handlers["Town/getAds"] = (d, r) => { PutAds(r); return null; };
			_handlers["Town/acceptAds"] = (d, r) => {
				// The present the odeum shows: the first unused one that is not an ad (the map's town_object[0]).
				JsonNode o = List("town_object").FirstOrDefault(x => I(x["ad_flag"]) == 0 && I(x["used_flag"]) == 0);
				if (o != null)
				{
					Give(S(o["item_id"]), I(o["item_num"]), r);
					o["used_flag"] = 1;
				}
				// The map's sparkle (dd_DataPool.GetKiraStatus) waits an interval from now.
				_state["town_ads"]["update_time"] = Now();
				PutTown(r);
				PutPc(r);
				PutItems(r);
				return null;
			};
			_handlers["Town/movieCallback"] = (d, r) => {
				JsonObject o = Find(List("town_object"), "id", I(At(d, 0)));
				if (o == null || I(o["used_flag"]) != 0) return "rc_shop_end";
				Give(S(o["item_id"]), I(o["item_num"]), r);
				o["used_flag"] = 1;
				PutAds(r);
				PutPc(r);
				PutItems(r);
				return null;
			};

			// ---- Transfer ----
			_handlers["Transfer/index"] = (d, r) => {
				JsonObject t = _state["transfer"] as JsonObject;
				if (t == null) { t = new JsonObject { ["code"] = "C" + S(_state["uid"]).Substring(0, 8).ToUpperInvariant() }; _state["transfer"] = t; }
				r["transfer"] = t.DeepClone();
				r["transfer_info"] = TransferInfo();
				return null;
			};
			_handlers["Transfer/update"] = (d, r) => {
				JsonObject t = _state["transfer"] as JsonObject ?? new JsonObject { ["code"] = "C" + S(_state["uid"]).Substring(0, 8).ToUpperInvariant() };
				t["password"] = NewPassword();
				_state["transfer"] = t;
				r["transfer"] = t.DeepClone();
				return null;
			};
		}

		// ---------- user data ----------

		void UserData(JsonObject r)
		{
			Settle();
			r["dataver"] = DataVer;
			r["uid"] = _state["uid"].DeepClone();
			r["name"] = S(Pc["name"]);
			PutPc(r);
			PutDecks(r);
			PutCharas(r);
			PutItems(r);
			PutWeapons(r);
			PutMypage(r);
			// The start (ScreenDownload) takes a negative value for no open quest.
			r["quest_ongoing"] = _state["ongoing"] is JsonObject ? I(_state["ongoing"]["battle_result_id"]) : -1;
			r["login_bonus"] = new JsonArray();
			r["mission"] = Arr(MissionList());
			r["present"] = List("present").DeepClone();
			r["town_ads"] = (_state["town_ads"] ?? new JsonObject()).DeepClone();
			// The crash reporter's switch holds for the whole server, as maintenance does.
			r["smartbeat_active"] = I(State["smartbeat_active"]);
			r["ticker"] = List("ticker").DeepClone();
			r["banner"] = List("banner").DeepClone();
			r["card_flag"] = Flags("chara", "sd_chara");
			r["weapon_flag"] = Flags("weapon", "sd_weapon");
			r["material_flag"] = Flags("material", "sd_item");
			r["google_play_store_url"] = "market://details?id=stand.in";
			r["chara_deleted"] = new JsonArray();
		}

		JsonObject TransferInfo()
		{
			return new JsonObject { ["id"] = S(_state["uid"]), ["name"] = S(Pc["name"]), ["level"] = I(Pc["level"]), ["last_login_time"] = Now(), ["uuid"] = S(_state["uuid"]) };
		}

		string NewPassword() { return _rnd.Next(10000000, 99999999).ToString(); }

		// ---------- quests ----------

		void PutQuestList(JsonObject r)
		{
			JsonObject cleared = _state["cleared"] as JsonObject ?? new JsonObject();
			HashSet<int> clearedSeq = new HashSet<int>(Rows("sd_dungeon").Where(x => I(cleared[S(x["ID"])]) > 0).Select(x => I(x["seq"])));
			JsonArray list = new JsonArray();
			foreach (JsonObject row in Rows("sd_dungeon"))
			{
				if (I(row["seq_need"]) != 0 && !clearedSeq.Contains(I(row["seq_need"]))) continue;
				if (I(Pc["level"]) < I(row["player_lv"])) continue;
				list.Add(new JsonObject { ["id"] = I(row["ID"]), ["status"] = I(cleared[S(row["ID"])]), ["begin"] = 0, ["end"] = 0, ["event_type"] = 1, ["event_end"] = 0, ["portal"] = Math.Max(1, I(Endless()["floor"])) });
			}
			r["quest_available"] = list;
			JsonArray helpers = new JsonArray();
			foreach (JsonObject p in Friends()) { JsonObject h = Helper(p); h["point"] = 10; h["state"] = 1; helpers.Add(h); }
			foreach (JsonObject p in List("players").Select(n => n.AsObject()).Where(p => !List("friend").Any(f => S(f) == S(p["id"])))) { JsonObject h = Helper(p); h["point"] = 5; helpers.Add(h); }
			r["quest_helper"] = helpers;
			r["quest_ongoing"] = _state["ongoing"] is JsonObject ? I(_state["ongoing"]["battle_result_id"]) : -1;
			PutPc(r);
		}

		JsonObject Ongoing(int battleResultId)
		{
			JsonObject q = _state["ongoing"] as JsonObject;
			return q != null && I(q["battle_result_id"]) == battleResultId ? q : null;
		}

		/// <summary>[questID, helperID, deckID, helperLeaderID, ["itN","n",...], [weapon ids], floor?]: takes AP and hands out the map.</summary>
		string StartQuest(JsonArray d, JsonObject r, int floor)
		{
			JsonObject row = Row("sd_dungeon", I(At(d, 0)));
			if (row == null) return "rc_dungeon_select_not_find";
			JsonObject tmp = new JsonObject();
			PutQuestList(tmp);
			if (!tmp["quest_available"].AsArray().Any(q => I(q["id"]) == I(row["ID"]))) return "rc_dungeon_select_closed";
			JsonObject deck = Find(List("deck"), "deck_id", I(At(d, 2)));
			if (deck == null) return "rc_party_breaker_update";
			JsonArray bag = At(d, 4) as JsonArray ?? new JsonArray();
			for (int i = 0; i + 1 < bag.Count; i += 2) if (!Has(S(bag[i]), I(bag[i + 1]))) return "rc_dungeon_select_item_update";
			// A stage that takes keys (use_item) spends its price of them.
			string key = S(row["use_item"]);
			if (!string.IsNullOrEmpty(key) && !Has(key, I(row["price"]))) return "rc_item_not_enough";
			if (!TakeAp(I(row["consumeap"]))) return "rc_item_not_enough";
			if (!string.IsNullOrEmpty(key)) Take(key, I(row["price"]));
			int id = NextId("battle_result");
			JsonObject map = QuestMap(row, deck, Player(S(At(d, 1))), id, floor);
			_state["ongoing"] = new JsonObject {
				["battle_result_id"] = id, ["quest_id"] = I(row["ID"]), ["deck_id"] = I(At(d, 2)), ["helper"] = S(At(d, 1)), ["floor"] = floor, ["score"] = 0,
				["knapsack"] = bag.DeepClone(), ["weapons"] = (At(d, 5) ?? new JsonArray()).DeepClone(), ["map"] = map.DeepClone(),
			};
			r["quest_map"] = map;
			r["quest_ongoing"] = id;
			r["quest_open_object"] = null;
			PutPc(r);
			PutItems(r);
			return null;
		}

		JsonObject BtlChar(int id, int attr, int job, int level, int hp, int atk, int def, int mag, int res, int spd, int skill, int awake)
		{
			return new JsonObject { ["char_id"] = id, ["attribute"] = attr, ["type"] = job, ["hp"] = hp, ["maxhp"] = hp, ["atk"] = atk, ["def"] = def, ["mag"] = mag,
				["res"] = res, ["spd"] = spd, ["skill"] = new JsonArray(skill), ["awake"] = awake, ["level"] = level };
		}

		JsonObject CharaBtl(JsonObject c)
		{
			JsonObject sd = Row("sd_chara", I(c["chara_id"]));
			return BtlChar(I(c["chara_id"]), I(sd?["attribute"]), I(sd?["job"]), I(c["level"]), I(c["hp"]), I(c["atk"]), I(c["def"]),
				I(c["mag"]), I(c["res"]), I(c["spd"]), I(sd?["a_skill"]), I(c["awake"]));
		}

		JsonObject EnemyBtl(int enemyId, int level)
		{
			JsonObject e = Row("sd_enemy", enemyId);
			int k = 100 + 10 * (level - 1);
			return BtlChar(enemyId, I(e["attribute"]), I(e["job"]), level, I(e["hp"]) * k / 100, I(e["atk"]) * k / 100, I(e["def"]) * k / 100, I(e["mag"]) * k / 100,
				I(e["res"]) * k / 100, I(e["spd"]), I(e["a_skill"]), 0);
		}

		JsonArray Seeds()
		{
			return Ints(Enumerable.Range(0, 4).Select(i => _rnd.Next(1, int.MaxValue)));
		}

		// The tutorial quest's maze (TutorialController PHASE_DUNGEON_02 and _03, as DigMaze digs these seeds): the start is
		// (0,0) facing east; the first battle's fixed enemy is the next cell, the path then runs through (2,1) and (2,2), where
		// the tutorial speaks, to the second battle's enemy at (1,2) and on to the boss at (1,1).
		static readonly int[] TutorialSeeds = { 1029774417, 649670498, 1208201876, 1222320529 };

		static JsonObject FixedEnemy(int x, int y, int form)
		{
			return new JsonObject { ["x"] = x, ["y"] = y, ["gimmick_type"] = 6, ["gra"] = "0",
				["objects"] = new JsonArray(new JsonObject { ["id"] = 0, ["type"] = 15, ["value"] = form }) };
		}

		/// <summary>The maze of one floor: its size grows with the stage, its formations (type_t 1, slots index enemies)
		/// come from the quest's enemy_table and enemy_num, and the last formation is the boss (bosstblid).</summary>
		JsonObject QuestMap(JsonObject row, JsonObject deck, JsonObject helper, int battleResultId, int floor)
		{
			int level = Math.Max(1, I(row["enemylevel"])) + Math.Max(0, floor - 1);
			JsonArray table = row["enemy_table"].AsArray(), counts = row["enemy_num"].AsArray();
			JsonArray enemies = new JsonArray(), forms = new JsonArray();
			for (int f = 0; f < counts.Count; f++)
			{
				JsonArray slot = new JsonArray();
				for (int k = 0; k < I(counts[f]); k++)
				{
					slot.Add(enemies.Count);
					enemies.Add(EnemyBtl(I(table[(f + k) % table.Count]), level));
				}
				forms.Add(new JsonObject { ["type_t"] = 1, ["slot"] = slot, ["opt_item_id"] = Strs(new[] { S(row["item_id"]) }), ["opt_item_num"] = Ints(new[] { 1 }), ["opt_item_seq"] = Ints(new[] { 0 }) });
			}
			forms.Add(new JsonObject { ["type_t"] = 1, ["slot"] = new JsonArray(enemies.Count), ["opt_item_id"] = new JsonArray(), ["opt_item_num"] = new JsonArray(), ["opt_item_seq"] = new JsonArray() });
			enemies.Add(EnemyBtl(I(row["bosstblid"]), level + 2));

			JsonArray players = new JsonArray(), pslot = new JsonArray();
			foreach (JsonNode cid in deck["deck"].AsArray())
			{
				JsonObject c = Find(List("chara"), "id", I(cid));
				if (c == null) continue;
				pslot.Add(players.Count);
				players.Add(CharaBtl(c));
			}
			if (helper != null && helper["chara"] is JsonObject)
			{
				pslot.Add(players.Count);
				players.Add(CharaBtl(helper["chara"].AsObject()));
			}
			bool tutorial = I(row["ID"]) == 1011 && I(Pc["tutorial"]) != 9999;
			// In the tutorial the quest's own helpers (helper_chara_id, at level 1) fill the reel beside the starter.
			if (tutorial)
				foreach (JsonNode id in row["helper_chara_id"].AsArray())
				{
					JsonObject guest = new JsonObject { ["chara_id"] = I(id), ["level"] = 1, ["type"] = 1, ["equip"] = new JsonArray() };
					CharaStats(guest);
					pslot.Add(players.Count);
					players.Add(CharaBtl(guest));
				}
			// The wheel has ten slots (PlayerRoll.DECK_LENGTH): the party's cards take them in turn.
			for (int i = pslot.Count; i < 10 && players.Count > 0; i++)
				pslot.Add(I(pslot[i % players.Count]));
			int size = 3 + I(row["stage"]) + floor / 5;
			// The objects of the quest (sd_dungeonobject by objectid) and each formation but the boss's, as a fixed enemy
			// (gimmick 6, object 15, value the formation), stand on cells of their own; a chest's item is one of the
			// quest's treasures (treasureid).
			List<int> cells = Enumerable.Range(0, size * size).OrderBy(c => _rnd.Next()).ToList();
			JsonArray attrs = new JsonArray();
			int seq = 0;
			JsonObject Attr(int gimmick, string gra, JsonObject o, JsonArray objects)
			{
				int c = cells[attrs.Count % cells.Count];
				return new JsonObject { ["x"] = c % size, ["y"] = c / size, ["gimmick_type"] = gimmick, ["gra"] = gra, ["objects"] = objects, ["keyitem"] = I(o?["keyitem"]),
					["text_check"] = I(o?["objecttext_check"]), ["text_again"] = I(o?["objecttext_again"]), ["text_dryup"] = I(o?["objecttext_dryup"]) };
			}
			foreach (JsonObject o in (row["objectid"] as JsonArray ?? new JsonArray()).Select(id => Row("sd_dungeonobject", I(id))).Where(o => o != null))
			{
				JsonArray objects = new JsonArray(), kinds = o["phenomenon"].AsArray(), values = o["phenomenon_value"].AsArray(), treasures = row["treasureid"].AsArray();
				for (int i = 0; i < kinds.Count; i++)
				{
					bool item = I(kinds[i]) == 3 || I(kinds[i]) == 13;
					objects.Add(new JsonObject { ["id"] = ++seq, ["type"] = I(kinds[i]), ["value"] = I(values[i]), ["text"] = I(o["objecttext_result"][i]), ["action_score"] = I(o["action_score"]),
						["item_id"] = item && treasures.Count > 0 ? "it" + I(treasures[_rnd.Next(treasures.Count)]) : "", ["item_num"] = item ? Math.Max(1, I(values[i])) : 0, ["item_seq"] = 0 });
				}
				attrs.Add(Attr(I(o["gimmick_type"]), S(o["objectgra"]), o, objects));
			}
			for (int f = 0; f + 1 < forms.Count; f++)
				attrs.Add(Attr(6, "0", null, new JsonArray(new JsonObject { ["id"] = ++seq, ["type"] = 15, ["value"] = f })));
			int[] portals = (row["portals"] as JsonArray ?? new JsonArray()).Select(I).ToArray();
			return new JsonObject {
				["rnd_seed"] = new JsonObject { ["seeds"] = tutorial ? Ints(TutorialSeeds) : Seeds() }, ["width"] = size, ["height"] = size, ["texture"] = S(row["floor_texture"]), ["portal_offset"] = 0,
				["map_attr"] = tutorial ? new JsonArray(FixedEnemy(1, 0, 0), FixedEnemy(1, 2, 1)) : attrs, ["portal_bonus"] = new JsonArray(), ["players"] = players,
				["player_form"] = new JsonObject { ["type_t"] = 0, ["slot"] = pslot, ["opt_item_id"] = new JsonArray(), ["opt_item_num"] = new JsonArray(), ["opt_item_seq"] = new JsonArray() },
				["enemies"] = enemies, ["enemy_form"] = forms, ["battle_result_id"] = battleResultId, ["event_type"] = 1,
				["floor"] = floor,
				["scenario_start"] = Talk(row["start_talk"]), ["scenario_boss_before"] = Talk(row["boss_before_talk"]), ["scenario_boss_after"] = Talk(row["boss_after_talk"]), ["boss_effect"] = I(row["boss_effect"]),
				["ceiling_prefab"] = S(row["ceiling_prefab"]), ["ceiling_texture"] = S(row["ceiling_texture"]), ["ceiling_normal"] = S(row["ceiling_normal"]),
				["floor_prefab"] = S(row["floor_prefab"]), ["floor_texture"] = S(row["floor_texture"]), ["floor_normal"] = S(row["floor_normal"]),
				["wall_prefab"] = S(row["wall_prefab"]), ["wall_texture"] = S(row["wall_texture"]), ["wall_normal"] = S(row["wall_normal"]),
				["pillar_prefab"] = S(row["pillar_prefab"]), ["pillar_texture"] = S(row["pillar_texture"]), ["pillar_normal"] = S(row["pillar_normal"]),
				["floor_type"] = I(row["floor_type"]), ["floor_score"] = 100 * floor, ["enemy_score_correction"] = 100,
				["next_is_portal"] = portals.Contains(floor + 1) ? 1 : 0, ["is_last"] = I(row["dungeon_type"]) == 3 ? 0 : 1, ["bgm"] = I(row["bgm"]), ["boss_bgm"] = I(row["boss_bgm"]),
				["is_lucky"] = I(Rows("sd_endlessdungeon").FirstOrDefault(x => I(x["dungeon_id"]) == I(row["ID"]) && I(x["floor"]) == floor)?["is_lucky"]),
			};
		}

		/// <summary>A quest's talk (a scenario, as the client plays it) by its id in sd_dungeon; none for 0.</summary>
		static string Talk(JsonNode id)
		{
			string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Talk", "talk_" + I(id) + ".json");
			return I(id) != 0 && System.IO.File.Exists(file) ? System.IO.File.ReadAllText(file) : "";
		}

		/// <summary>endQuest: [id, goal, got "itN","n" pairs, used pairs, got weapon master ids, lost weapon ids, equipped, score, comment, scores, missions, log]
		/// (or [id, goal, got, log]); nextFloor is the same without the comment and goes on to the next floor.</summary>
		string EndQuest(JsonArray d, JsonObject r, bool next)
		{
			JsonObject q = Ongoing(I(At(d, 0)));
			if (q == null) return "rc_dungeon_select_not_find";
			JsonObject row = Row("sd_dungeon", I(q["quest_id"]));
			// Code 2 is an escape (MazeBuilder): it costs the 5 crystals its dialog names and keeps what was found, but is no clear.
			bool escape = I(At(d, 1)) == 2, goal = I(At(d, 1)) != 0 && !escape;
			if (escape && !TakeCrystals(5)) return "rc_item_not_enough";
			JsonArray got = At(d, 2) as JsonArray ?? new JsonArray();
			bool full = d.Count > 4;
			JsonArray used = full ? At(d, 3) as JsonArray ?? new JsonArray() : new JsonArray();
			JsonArray gotWeapons = full ? At(d, 4) as JsonArray ?? new JsonArray() : new JsonArray();
			JsonArray lostWeapons = full ? At(d, 5) as JsonArray ?? new JsonArray() : new JsonArray();
			int score = full ? I(At(d, 7)) : 0;

			for (int i = 0; i + 1 < used.Count; i += 2)
				if (S(used[i]).StartsWith("it")) AddItem(IdOf(S(used[i])), -Math.Min(I(used[i + 1]), ItemCount(IdOf(S(used[i])))));
			List<int> lost = lostWeapons.Select(I).ToList();
			foreach (int w in lost) { JsonObject o = Find(List("weapon"), "id", w); if (o != null) List("weapon").Remove(o); }
			Unequip(lost);

			List<string> ids = new List<string>();
			List<int> values = new List<int>();
			if (goal || next || escape)
			{
				// Only what the floor's map could give is credited: its objects' items (a locked chest's once opened) and its
				// enemies' drops.
				Dictionary<string, int> loot = new Dictionary<string, int>();
				foreach (JsonNode o in q["map"]["map_attr"].AsArray().SelectMany(a => a["objects"].AsArray()).Concat(q["map"]["portal_bonus"].AsArray()))
					if (I(o["type"]) == 3 || I(o["type"]) == 13 && (q["opened"] as JsonArray ?? new JsonArray()).Any(x => I(x) == I(o["id"])))
						loot[S(o["item_id"])] = (loot.TryGetValue(S(o["item_id"]), out int had) ? had : 0) + I(o["item_num"]);
				foreach (JsonNode f in q["map"]["enemy_form"].AsArray())
					for (int i = 0; i < f["opt_item_id"].AsArray().Count; i++)
						loot[S(f["opt_item_id"][i])] = (loot.TryGetValue(S(f["opt_item_id"][i]), out int had) ? had : 0) + I(f["opt_item_num"][i]);
				int Credit(string goods, int n)
				{
					n = Math.Min(n, loot.TryGetValue(goods, out int left) ? left : 0);
					loot[goods] = left - n;
					if (n > 0) { Give(goods, n, r); ids.Add(goods); values.Add(n); }
					return n;
				}
				for (int i = 0; i + 1 < got.Count; i += 2) Credit(S(got[i]), I(got[i + 1]));
				Progress(16, 0, gotWeapons.Sum(w => Credit("wp" + I(w), 1)));
			}
			if (goal && !next)
			{
				JsonObject cleared = _state["cleared"] as JsonObject ?? new JsonObject();
				_state["cleared"] = cleared;
				cleared[S(row["ID"])] = I(cleared[S(row["ID"])]) + 1;
				AddPc("coin", I(row["getmoney"]));
				ids.Add("it3"); values.Add(I(row["getmoney"]));
				GivePlayerExp(I(row["getplayerexp"]));
				JsonObject deck = Find(List("deck"), "deck_id", I(q["deck_id"]));
				if (deck != null)
					foreach (JsonNode cid in deck["deck"].AsArray()) { JsonObject c = Find(List("chara"), "id", I(cid)); if (c != null) GiveCharaExp(c, I(row["getcharaexp"])); }
				if (!string.IsNullOrEmpty(S(q["helper"])) && Friends().All(p => S(p["id"]) != S(q["helper"]))) AddPc("friendship_point", 5);
				else if (!string.IsNullOrEmpty(S(q["helper"]))) AddPc("friendship_point", 10);
				Progress(5, 0, 1);
				Progress(4, I(row["ID"]), 1);
				// Clearing a story quest opens the challenge tab (the endless dungeon).
				if (I(row["dungeon_type"]) == 1) Pc["progress"] = Math.Max(I(Pc["progress"]), 1);
			}
			r["result_items"] = new JsonObject { ["ids"] = Strs(ids), ["values"] = Ints(values) };

			if (next)
			{
				int floor = I(q["floor"]) + 1;
				q["floor"] = floor;
				// The score sent is the run's running total (DungeonScore.GetSumScore).
				q["score"] = score;
				JsonObject best = Endless();
				bool newFloor = floor - 1 > I(best["floor"]), newScore = I(q["score"]) > I(best["score"]);
				if (newFloor) best["floor"] = floor - 1;
				if (newScore) best["score"] = I(q["score"]);
				r["dungeon_progress"] = new JsonObject { ["friend_ranking"] = 1 + Friends().Count(p => I(p["endless_score"]) > I(q["score"])), ["new_score"] = newScore ? 1 : 0,
					["new_floor"] = newFloor ? 1 : 0, ["floor"] = floor - 1, ["score"] = score, ["score_sum"] = I(q["score"]) };
				Progress(18, floor - 1, 1);
				JsonObject deck = Find(List("deck"), "deck_id", I(q["deck_id"]));
				JsonObject map = QuestMap(row, deck ?? new JsonObject { ["deck"] = new JsonArray() }, Player(S(q["helper"])), I(q["battle_result_id"]), floor);
				// A portal floor reached for the first time gives its breakthrough bonus: two of the quest's treasures.
				if (newFloor && row["portals"].AsArray().Any(p => I(p) == floor))
					map["portal_bonus"] = Arr(Enumerable.Range(0, 2).Select(k => (JsonNode)new JsonObject { ["id"] = k + 1, ["type"] = 3, ["value"] = 1,
						["item_id"] = "it" + I(row["treasureid"][_rnd.Next(row["treasureid"].AsArray().Count)]), ["item_num"] = 1, ["item_seq"] = 0 }));
				q["map"] = map.DeepClone();
				r["quest_map"] = map;
				r["quest_ongoing"] = I(q["battle_result_id"]);
			}
			else
			{
				if (full && score > 0)
				{
					JsonObject best = Endless();
					int sum = score;
					bool newScore = sum > I(best["score"]);
					if (newScore) best["score"] = sum;
					// Leaving through the portal after a floor's boss reaches the portal's floor, which the list then offers.
					bool newFloor = goal && I(q["map"]["next_is_portal"]) == 1 && I(q["floor"]) + 1 > I(best["floor"]);
					if (newFloor) best["floor"] = I(q["floor"]) + 1;
					r["dungeon_progress"] = new JsonObject { ["friend_ranking"] = 1 + Friends().Count(p => I(p["endless_score"]) > sum), ["new_score"] = newScore ? 1 : 0,
						["new_floor"] = newFloor ? 1 : 0, ["floor"] = I(q["floor"]), ["score"] = score, ["score_sum"] = sum };
				}
				_state["ongoing"] = null;
				r["quest_ongoing"] = -1;
				PutQuestList(r);
			}
			PutPc(r);
			PutCharas(r);
			PutItems(r);
			PutWeapons(r);
			r["mission"] = Arr(MissionList());
			return null;
		}

		JsonObject Endless()
		{
			JsonObject e = _state["endless"] as JsonObject;
			if (e == null) { e = new JsonObject { ["floor"] = 0, ["score"] = 0 }; _state["endless"] = e; }
			return e;
		}

		// ---------- decks, weapons ----------

		/// <summary>[deck_id, breaker ids..., leader, friend] (the arena deck sends a fixed 5 last); an empty slot is 0.</summary>
		string SetDeck(JsonArray d, JsonObject r, string key, bool current)
		{
			if (d.Count < 3) return "rc_party_breaker_update";
			int deckId = I(d[0]);
			List<int> cards = d.Skip(1).Take(d.Count - 3).Select(I).ToList();
			List<int> members = cards.Where(c => c != 0).ToList();
			if (members.Any(c => Find(List("chara"), "id", c) == null) || members.Count == 0 || members.Distinct().Count() < members.Count) return "rc_party_breaker_update";
			JsonObject deck = Find(List(key), "deck_id", deckId);
			if (deck == null) { deck = new JsonObject { ["deck_id"] = deckId }; List(key).Add(deck); }
			deck["deck"] = Ints(cards);
			deck["leader"] = I(d[d.Count - 2]);
			deck["friend"] = current ? I(d[d.Count - 1]) : 0;
			if (current) Pc["current_deck"] = deckId;
			PutDecks(r);
			PutPc(r);
			return null;
		}

		/// <summary>Empties the slots that hold these weapons (-1 keeps the other slots in place); the stats follow.</summary>
		void Unequip(List<int> weaponIds)
		{
			foreach (JsonNode c in List("chara"))
			{
				c["equip"] = Ints(((c["equip"] as JsonArray) ?? new JsonArray()).Select(I).Select(w => weaponIds.Contains(w) ? -1 : w));
				CharaStats(c.AsObject());
			}
		}

		// ---------- gacha ----------

		static int Weight(JsonObject chara) { return new[] { 0, 6, 3, 1, 1, 1 }[Math.Min(5, Math.Max(0, I(chara["rarity"])))]; }

		JsonObject Draw(List<JsonObject> pool)
		{
			int roll = _rnd.Next(pool.Sum(Weight));
			foreach (JsonObject c in pool) { roll -= Weight(c); if (roll < 0) return c; }
			return pool[pool.Count - 1];
		}

		bool Owned(string kind, int id)
		{
			JsonArray l = (_state["book"] as JsonObject)?[kind] as JsonArray;
			return l != null && l.Any(n => I(n) == id);
		}

		List<JsonObject> GachaPool(int group)
		{
			return Rows("sd_chara").Where(c => (c["gacha_group"] as JsonArray)?.Any(x => I(x) == group) == true).ToList();
		}

		/// <summary>
		/// Takes one prize out of a box: a rarity by what is left of each, then one of its special prizes by what is
		/// left of them, or else a character of that rarity from the pool.
		/// </summary>
		JsonObject DrawFromBox(JsonObject box, List<JsonObject> pool)
		{
			JsonArray rest = box["rarity_rest"].AsArray();
			int roll = _rnd.Next(rest.Sum(I)), rarity = 0;
			while (roll >= I(rest[rarity])) roll -= I(rest[rarity++]);
			rest[rarity] = I(rest[rarity]) - 1;
			List<int> specials = Enumerable.Range(0, box["special_ids"].AsArray().Count)
				.Where(i => I(Row("sd_chara", I(box["special_ids"][i]))?["rarity"]) == rarity + 1).ToList();
			roll = _rnd.Next(I(rest[rarity]) + 1);
			foreach (int i in specials)
			{
				if (roll >= I(box["special_rest"][i])) { roll -= I(box["special_rest"][i]); continue; }
				box["special_rest"][i] = I(box["special_rest"][i]) - 1;
				return Row("sd_chara", I(box["special_ids"][i]));
			}
			List<JsonObject> others = pool.Where(c => I(c["rarity"]) == rarity + 1 && !specials.Any(i => I(box["special_ids"][i]) == I(c["ID"]))).ToList();
			return others.Count > 0 ? others[_rnd.Next(others.Count)] : Row("sd_chara", I(box["special_ids"][specials[0]]));
		}

		void PutGachaInfo(JsonObject r)
		{
			JsonArray groups = new JsonArray();
			foreach (var g in Rows("sd_gacha").Where(x => I(x["enable_flag"]) != 0).GroupBy(x => I(x["group"])))
			{
				JsonObject first = g.First();
				string group = g.Key.ToString();
				int tier = I(first["type"]) == 6 ? I(_state["stepup"][group]) + 1 : 1;
				groups.Add(new JsonObject {
					["list"] = Arr(g.Select(x => (JsonNode)new JsonObject { ["ID"] = I(x["ID"]), ["group"] = I(x["group"]), ["begin"] = I(x["begin"]), ["end"] = I(x["end"]), ["name"] = S(x["name"]),
						["type"] = I(x["type"]), ["price"] = I(x["price" + tier]), ["use_item"] = S(x["use_item"]), ["gra_id"] = Ints(x["gra_id"].AsArray().Select(n => int.Parse(S(n)))) })),
					["box"] = I(first["type"]) == 5 ? _state["box"][group].DeepClone() : null,
					["stepup"] = I(first["type"]) == 6 ? new JsonObject { ["current_step"] = tier - 1, ["message"] = "Step " + tier + ": " + g.Sum(x => I(x["price" + tier])) + " crystals" } : null,
					["type"] = I(first["type"]), ["gra_id"] = S(first["gra_id"]?[0]),
				});
			}
			r["gacha_info"] = new JsonObject { ["groups"] = groups };
		}

		// ---------- arena ----------

		JsonArray Rivals()
		{
			if (!(_state["rivals"] is JsonArray))
				_state["rivals"] = Arr(List("players").Select(p => (JsonNode)RankEntry(p.AsObject(), I(p["arena_point"]))));
			return _state["rivals"].AsArray();
		}

		JsonObject RankEntry(JsonObject p, int point)
		{
			if (p == null)
				return new JsonObject { ["id"] = S(_state["uid"]), ["level"] = I(Pc["level"]), ["name"] = S(Pc["name"]), ["chara"] = Leader()?.DeepClone(), ["arena_rank"] = I(Pc["arena_rank"]),
					["is_win"] = 0, ["is_battled"] = 0, ["point"] = point, ["total_atk"] = 0, ["total_hp"] = 0, ["score"] = point, ["rank_before"] = 0 };
			JsonObject c = p["chara"] as JsonObject;
			return new JsonObject { ["id"] = S(p["id"]), ["level"] = I(p["level"]), ["name"] = S(p["name"]), ["chara"] = c?.DeepClone(), ["arena_rank"] = 0, ["is_win"] = 0, ["is_battled"] = 0,
				["point"] = point, ["total_atk"] = I(c?["atk"]), ["total_hp"] = I(c?["hp"]), ["score"] = point, ["rank_before"] = 0 };
		}

		JsonObject Leader()
		{
			JsonObject c = Find(List("chara"), "id", I(_state["leader"]));
			return c ?? (List("chara").Count > 0 ? List("chara")[0].AsObject() : null);
		}

		/// <summary>
		/// The arena on now, kept in the state ("arena": its term and rewards). The first one opens when it is first
		/// asked for, from the start of that day; when one is over the next begins where it ended, and the player's
		/// standing in the ended one becomes his last arena's.
		/// </summary>
		JsonObject ArenaPeriod()
		{
			JsonObject a = _state["arena"].AsObject();
			if (a["ID"] == null) { a["ID"] = 1; a["start_time"] = Now() - Now() % 86400; a["end_time"] = I(a["start_time"]) + I(a["term"]); }
			while (I(a["end_time"]) < Now())
			{
				bool joined = I(Pc["arena_id"]) == I(a["ID"]);
				Pc["last_arena_id"] = joined ? I(a["ID"]) : 0;
				Pc["last_arena_point"] = joined ? I(Pc["arena_point"]) : 0;
				Pc["last_arena_rank"] = joined ? I(Pc["arena_rank"]) : 0;
				foreach (string f in new[] { "arena_id", "arena_point", "arena_rank", "arena_win", "arena_lose", "arena_streak_win", "arena_combo_time" }) Pc[f] = 0;
				Pc["arena_ticket_num"] = I(Pc["arena_ticket_max"]);
				Pc["shuffle_ticket_num"] = I(Pc["shuffle_ticket_max"]);
				_state.Remove("rivals");
				a["ID"] = I(a["ID"]) + 1;
				a["start_time"] = I(a["end_time"]);
				a["end_time"] = I(a["start_time"]) + I(a["term"]);
			}
			return a;
		}

		void PutArena(JsonObject r)
		{
			JsonObject a = ArenaPeriod();
			JsonArray top = Arr(List("players").Select(p => (JsonNode)RankEntry(p.AsObject(), I(p["arena_point"]))).Append(RankEntry(null, I(Pc["arena_point"])))
				.OrderByDescending(x => I(x["point"])));
			for (int i = 0; i < top.Count; i++) top[i]["arena_rank"] = i + 1;
			foreach (JsonNode rival in Rivals()) rival["arena_rank"] = I(FindS(top, "id", S(rival["id"]))?["arena_rank"]);
			JsonObject self = top.First(x => S(x["id"]) == S(_state["uid"])).AsObject();
			Pc["arena_rank"] = I(self["arena_rank"]);
			r["arena"] = new JsonObject {
				["list"] = new JsonArray(new JsonObject { ["ID"] = I(a["ID"]), ["name"] = S(a["name"]), ["start_time"] = I(a["start_time"]), ["end_time"] = I(a["end_time"]),
					["is_joined"] = I(Pc["arena_id"]) == I(a["ID"]) ? 1 : 0, ["grade_min_rank"] = a["grade_min_rank"].DeepClone(), ["reward_disp_list"] = a["reward_disp_list"].DeepClone(),
					["total_reward_disp_list"] = a["total_reward_disp_list"].DeepClone(),
					["paramup_job"] = new JsonArray(), ["paramup_attr"] = new JsonArray(), ["paramup_type"] = new JsonArray(), ["paramup_rate"] = 0,
					["pointup"] = (a["pointup"] ?? new JsonArray()).DeepClone(), ["pointup_rate"] = I(a["pointup_rate"]),
					["pointup_chara"] = new JsonArray(), ["pointup_chara_rate"] = new JsonArray(), ["gra_id"] = S(a["gra_id"]), ["coin_item_id"] = 3 }),
				["countdown_mode"] = 0, ["countdown_time"] = Math.Max(0, I(a["end_time"]) - Now()), ["ranking_top"] = top, ["ranking_self"] = new JsonArray(self.DeepClone()),
			};
			r["arena_battle_list"] = Arr(Rivals());
			PutDecks(r);
			PutPc(r);
		}

		/// <summary>One side of an arena battle: the wheel's ten slots take the deck's members in turn.</summary>
		JsonObject ArenaForm(JsonArray chars, List<JsonObject> members)
		{
			int first = chars.Count;
			foreach (JsonObject c in members) chars.Add(CharaBtl(c));
			return new JsonObject { ["type_t"] = 0, ["slot"] = Ints(Enumerable.Range(0, 10).Select(i => first + i % members.Count)),
				["opt_item_id"] = new JsonArray(), ["opt_item_num"] = new JsonArray(), ["opt_item_seq"] = new JsonArray() };
		}

		/// <summary>
		/// A battle against the rival at that place of the battle list: takes an arena ticket, hands the battle's seed
		/// and both sides, plays it as the client will (ArenaReplay) and scores it: the win or loss, the rival's level and
		/// arena points, raised for the arena's point-up characters; then the bonuses for the wins against losses, every
		/// tenth win, the streak, and a chain of wins inside the combo time. A win pays the arena's win reward; crossing a
		/// total-point line hands its reward.
		/// </summary>
		string ArenaBattle(int index, JsonObject r)
		{
			JsonObject a = ArenaPeriod();
			if (I(a["ID"]) != I(Pc["arena_id"])) return "rc_arena_closed";
			JsonArray rivals = Rivals();
			if (index < 0 || index >= rivals.Count) return "rc_arena_closed";
			JsonObject rival = rivals[index].AsObject();
			JsonObject p = Player(S(rival["id"]));
			if (p == null || I(rival["is_battled"]) != 0) return "rc_arena_closed";
			JsonObject deck = List("arenadeck").Count > 0 ? List("arenadeck")[0].AsObject() : null;
			List<JsonObject> mine = deck == null ? new List<JsonObject>() : deck["deck"].AsArray().Select(n => Find(List("chara"), "id", I(n))).Where(c => c != null).ToList();
			if (mine.Count < 2) return "rc_party_breaker_update";
			if (I(Pc["arena_ticket_num"]) <= 0) return "rc_bp_required";
			AddPc("arena_ticket_num", -1);
			List<JsonObject> theirs = new List<JsonObject> { p["chara"].AsObject() };
			JsonArray chars = new JsonArray();
			JsonObject playerForm = ArenaForm(chars, mine), enemyForm = ArenaForm(chars, theirs);
			JsonObject btlData = new JsonObject { ["req_type"] = 1, ["rnd_seed"] = new JsonObject { ["seeds"] = Seeds() }, ["btl_chars"] = chars, ["player_form"] = playerForm, ["enemy_form"] = enemyForm };
			bool win = ArenaReplay.PlayerWins(_masterText, btlData.ToJsonString());
			r["btl_request_data"] = new JsonObject { ["btl_data"] = btlData };
			int before = I(Pc["arena_point"]);
			int now = Now();
			int[] basePoint = { win ? 20 : 5, win ? I(p["level"]) : 0, win ? I(rival["point"]) / 10 : 0 };
			// Each card of the arena's point-up characters (pointup: dd_Character shows its arrow) adds pointup_rate percent.
			int pointupRate = mine.Count(c => (a["pointup"] as JsonArray ?? new JsonArray()).Any(x => I(x) == I(c["chara_id"]))) * I(a["pointup_rate"]);
			int[] basePointup = basePoint.Select(x => x * pointupRate / 100).ToArray();
			AddPc(win ? "arena_win" : "arena_lose", 1);
			Pc["arena_streak_win"] = win ? I(Pc["arena_streak_win"]) + 1 : 0;
			if (win) AddPc("arena_total_win", 1);
			int winBonus = win ? Math.Max(0, I(Pc["arena_win"]) - I(Pc["arena_lose"])) : 0;
			int totalWinBonus = win && I(Pc["arena_total_win"]) % 10 == 0 ? 50 : 0;
			int streakBonus = win && I(Pc["arena_streak_win"]) > 1 ? 5 * (I(Pc["arena_streak_win"]) - 1) : 0;
			int comboRate = win && I(Pc["arena_combo_time"]) >= now ? 120 : 100;
			Pc["arena_combo_time"] = win ? now + 600 : 0;
			int total = (basePoint.Sum() + basePointup.Sum() + winBonus + totalWinBonus + streakBonus) * comboRate / 100;
			AddPc("arena_point", total);
			AddPc("arena_left_battle", -1);
			rival["is_battled"] = 1;
			rival["is_win"] = win ? 1 : 0;
			// A win pays the arena's win reward.
			JsonNode pay = win ? a["win_reward"] : null;
			JsonArray winIds = (pay?["item_id"] ?? new JsonArray()).DeepClone().AsArray(), winNums = (pay?["item_num"] ?? new JsonArray()).DeepClone().AsArray();
			if (win) Progress(27, 0, 1);
			for (int i = 0; i < winIds.Count; i++) Give(S(winIds[i]), I(winNums[i]), r);
			List<JsonObject> reached = a["total_reward_disp_list"].AsArray().Select(n => n.AsObject())
				.Where(x => I(x["grade_min_rank"]) > before && I(x["grade_min_rank"]) <= I(Pc["arena_point"])).OrderBy(x => I(x["grade_min_rank"])).ToList();
			JsonArray rewardIds = new JsonArray(), rewardNums = new JsonArray(), rewardPoints = new JsonArray();
			foreach (JsonObject x in reached)
				for (int i = 0; i < x["item_id"].AsArray().Count; i++)
				{
					Give(S(x["item_id"][i]), I(x["item_num"][i]), r);
					rewardIds.Add(S(x["item_id"][i]));
					rewardNums.Add(I(x["item_num"][i]));
					rewardPoints.Add(I(x["grade_min_rank"]));
				}
			r["arena_result"] = new JsonObject { ["base_point"] = Ints(basePoint), ["base_pointup"] = Ints(basePointup), ["streak_win_bonus"] = streakBonus,
				["total_win_bonus"] = totalWinBonus, ["win_bonus"] = winBonus, ["combo_bonus_rate"] = comboRate, ["total_point"] = total,
				["reward_item_id"] = winIds, ["reward_item_num"] = winNums,
				["point_reward_item_id"] = rewardIds, ["point_reward_item_num"] = rewardNums, ["point_reward_point"] = rewardPoints };
			PutArena(r);
			PutItems(r);
			PutCharas(r);
			PutWeapons(r);
			return null;
		}

		// ---------- friends ----------

		JsonObject Player(string id)
		{
			if (string.IsNullOrEmpty(id)) return null;
			return List("players").Select(n => n.AsObject()).FirstOrDefault(p => S(p["id"]) == id);
		}

		List<JsonObject> Friends() { return List("friend").Select(f => Player(S(f))).Where(p => p != null).ToList(); }

		List<JsonObject> Requests() { return List("friend_request").Select(f => Player(S(f))).Where(p => p != null).ToList(); }

		JsonObject Helper(JsonObject p)
		{
			return new JsonObject { ["id"] = S(p["id"]), ["level"] = I(p["level"]), ["name"] = S(p["name"]), ["time"] = I(p["time"]), ["chara"] = p["chara"]?.DeepClone(),
				["equip"] = (p["equip"] ?? new JsonArray()).DeepClone(), ["state"] = 0, ["point"] = 0 };
		}

		// ---------- presents, missions, exchange ----------

		void AddPresent(string goods, int num, string message)
		{
			List("present").Add(new JsonObject { ["id"] = NextId("present"), ["create_time"] = Now(), ["expire_time"] = Now() + 30 * 86400, ["item_id"] = goods,
				["item_num"] = num, ["chara_type"] = 0, ["message"] = message });
		}

		/// <summary>Moves a present to the player and into the log; one past its expiry time only goes
		/// (rc_present_item_over_time), one with no room in the box stays (rc_present_item_over_all).</summary>
		string AcceptPresent(JsonObject p, JsonObject r)
		{
			if (I(p["expire_time"]) < Now())
			{
				List("present").Remove(p);
				return "rc_present_item_over_time";
			}
			if (!Fits(S(p["item_id"]), I(p["item_num"]))) return "rc_present_item_over_all";
			Give(S(p["item_id"]), I(p["item_num"]), r);
			List("present").Remove(p);
			List("present_log").Insert(0, new JsonObject { ["create_time"] = Now(), ["item_id"] = S(p["item_id"]), ["item_num"] = I(p["item_num"]), ["message"] = S(p["message"]) });
			return null;
		}

		void PutPresents(JsonObject r)
		{
			r["present"] = List("present").DeepClone();
			r["present_log"] = List("present_log").DeepClone();
			PutPc(r);
			PutItems(r);
			PutCharas(r);
			PutWeapons(r);
			PutMypage(r);
		}

		/// <summary>Counts progress for every running mission of a type (and target, when the mission has one).</summary>
		void Progress(int type, int target, int n)
		{
			foreach (JsonNode m in List("mission"))
			{
				JsonObject row = Row("sd_mission", I(m["mission"]));
				if (row == null || I(m["done"]) != 0 || S(row["type"]) != type.ToString()) continue;
				if (I(row["target"]) != 0 && I(row["target"]) != target) continue;
				m["progress"] = I(m["progress"]) + n;
				if (I(m["progress"]) >= I(row["progress"])) Pc["mission_reward"] = 1;
			}
		}

		List<JsonObject> MissionList()
		{
			List<JsonObject> l = new List<JsonObject>();
			foreach (JsonNode m in List("mission"))
			{
				JsonObject row = Row("sd_mission", I(m["mission"]));
				if (row == null) continue;
				bool done = I(m["done"]) != 0;
				l.Add(new JsonObject { ["type"] = int.Parse(S(row["type"])), ["progress"] = I(m["progress"]),
					["achieved"] = I(m["progress"]) >= I(row["progress"]) ? 1 : 0, ["data"] = row.DeepClone(), ["hidden"] = done ? 1 : 0 });
			}
			return l;
		}

		List<JsonObject> ExchangeList()
		{
			JsonObject bought = _state["exchange_bought"] as JsonObject ?? new JsonObject();
			return Rows("sd_exchange").Select(x => {
				JsonObject o = x.DeepClone().AsObject();
				if (I(x["limit_num"]) > 0) o["limit_num"] = I(x["limit_num"]) - I(bought[S(x["ID"])]);
				return o;
			}).ToList();
		}

		// ---------- town ----------

		JsonObject Building(int type) { return Find(List("town_building"), "type", type); }

		/// <summary>Finishes building work whose time is up.</summary>
		void Settle()
		{
			foreach (JsonNode b in List("town_building"))
			{
				if (I(b["open_time"]) <= 0 || I(b["open_time"]) > Now()) continue;
				JsonObject row = Row("sd_building", I(b["next_id"]));
				b["id"] = I(row["ID"]);
				b["level"] = I(row["lv"]);
				b["open_time"] = 0;
				b["next_id"] = I(Rows("sd_building").FirstOrDefault(x => I(x["type"]) == I(row["type"]) && I(x["lv"]) == I(row["lv"]) + 1)?["ID"]);
				Progress(24, 0, 1);
			}
		}

		/// <summary>The crystals that finish work now (dd_DataPool.GetInstantCrystalNum): one for each started
		/// DEF_default.instant_finish_per_crystal seconds left.</summary>
		static int InstantCrystals(int seconds) { return (seconds + DEF_default.instant_finish_per_crystal - 1) / DEF_default.instant_finish_per_crystal; }

		static JsonArray MixList(JsonObject b) { return b["mix"] as JsonArray ?? new JsonArray(); }

		int MixEnd(JsonObject b)
		{
			return I(b["mix_begin"]) + MixList(b).Sum(m => I(Row("sd_itemmix", I(m["id"]))?["finish_time"]) * I(m["num"]));
		}

		string MixStart(int mixId, int num, JsonObject r)
		{
			JsonObject row = Row("sd_itemmix", mixId);
			if (row == null) return "rc_building_buildings_update";
			JsonObject b = Building(I(row["type"]));
			if (b == null || I(b["level"]) < I(row["lv"])) return "rc_building_buildings_update";
			JsonArray mat = row["material"].AsArray();
			if (mat.Any(m => ItemCount(I(m["id"])) < I(m["num"]) * num)) return "rc_building_item_update";
			foreach (JsonNode m in mat) AddItem(I(m["id"]), -I(m["num"]) * num);
			if (MixList(b).Count == 0) b["mix_begin"] = Now();
			JsonArray mix = MixList(b);
			mix.Add(new JsonObject { ["id"] = mixId, ["num"] = num });
			b["mix"] = mix;
			PutTown(r);
			PutItems(r);
			return null;
		}

		// A new request from a row of the master data's sd_order: its title, text, client and material together.
		void ReplaceOrder(JsonObject o)
		{
			List<JsonObject> orders = Rows("sd_order").ToList();
			JsonObject row = orders[_rnd.Next(orders.Count)];
			JsonObject need = Row("sd_item", I(row["delivery_item_id"]));
			int n = 1 + _rnd.Next(I(row["delivery_num_rand"]));
			o["id"] = NextId("order") + 100;
			o["need_items"] = new JsonArray(new JsonObject { ["item_id"] = "it" + I(need["ID"]), ["num"] = n });
			o["reward_money"] = I(need["sell_money"]) * n * 3;
			o["reward_exp"] = 10 * n;
			o["reward_fp"] = 5;
			foreach (string key in new[] { "message", "message_title", "message_result", "chara_id", "type" })
				o[key] = row[key].DeepClone();
			o["data_id"] = I(row["ID"]);
			o["reload"] = Now() + DEF_default.order_reload_time;
		}

		string StorePurchase(int type, string lineup, int index, int refresh, JsonObject r)
		{
			JsonObject b = Building(type);
			JsonArray list = b?[lineup] as JsonArray;
			if (list == null || index < 0 || index >= list.Count) return "rc_shop_end";
			if (refresh >= 0 && refresh != I(b["store_refresh_time"])) return "rc_shop_end";
			JsonNode it = list[index];
			if (refresh >= 0 && I(it["num"]) <= 0) return "rc_shop_end";
			int count = Math.Max(1, I(it["num"]));
			// The price ButtonShopItem shows for the row: the item's sell_money.
			int cost = I(Row("sd_item", IdOf(S(it["item_id"])))?["sell_money"]);
			if (I(Pc["coin"]) < cost) return "rc_enhance_gold_required";
			if (!Fits(S(it["item_id"]), count)) return "rc_shop_item_max";
			AddPc("coin", -cost);
			Give(S(it["item_id"]), count, r);
			if (refresh >= 0) it["num"] = 0;
			PutTown(r);
			PutPc(r);
			PutItems(r);
			return null;
		}

		void PutTown(JsonObject r)
		{
			Settle();
			r["town_building"] = List("town_building").DeepClone();
			// The map's present: the first unused object that is not an ad.
			r["town_object"] = Arr(List("town_object").Where(o => I(o["ad_flag"]) == 0 && I(o["used_flag"]) == 0));
			r["town_order"] = List("town_order").DeepClone();
			PutAds(r);
		}

		void PutAds(JsonObject r)
		{
			r["town_ad_list"] = Arr(List("town_object").Where(o => I(o["ad_flag"]) != 0 && I(o["used_flag"]) == 0));
			r["town_ads"] = (_state["town_ads"] ?? new JsonObject()).DeepClone();
		}
	}
}
