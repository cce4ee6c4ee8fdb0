/*
 * Runs one full turn of the strategy map each time the 命令終了 button is clicked. Non-player clans
 * act first, then the month advances. Each clan then gets its income, pays upkeep and finishes its
 * projects, after which sieges, unit arrivals and field battles are resolved and fallen clans are
 * removed. Player-facing texts are gathered in the shared messages list during the turn, and
 * メッセージ表示 shows and empties it near the end. The sound sources are found by GameObject name in
 * TemplateAwake, so those objects must exist in the scene before any turn runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// Every step of a turn runs synchronously inside the single OnGUI pass in which the button click
/// is detected.
/// </summary>
public class YMGUI : ApplicationGUI {

	public GUISkin skin;

	/// <summary>
	/// The audio fields are filled once in TemplateAwake by looking up scene objects named 勝利,
	/// クリック, 出兵 and 交戦; a field that is already set is not looked up again.
	/// </summary>
	private AudioSource 勝利BGM;
	private AudioSource クリックSE;
	private AudioSource 出兵SE;
	private AudioSource 交戦SE;
	
	/// <summary>
	/// Alert texts queued during a turn. Steps that add here usually also call Message.Create, so
	/// the same text goes both to the log and to a popup.
	/// </summary>
	private List<string> messages = new List<string>();
	
	/// <summary>
	/// Drives GUI.enabled for the button. It is false only while the turn is being processed inside
	/// the click handler.
	/// </summary>
	private bool isEnabled命令終了 = true;
	
	/// <summary>
	/// Upper bound on command attempts per non-player clan per turn; an attempt that yields no
	/// command still uses up one of the ten.
	/// </summary>
	private static readonly int AI命令回数 = 10;
	/// <summary>
	/// Once Global.CurrentYM reaches StartYM plus 60 months, a click shows the trial-end alert.
	/// </summary>
	private static readonly int 体験版終了期間月数 = 60;
	/// <summary>
	/// Month number in which YearTax is added on top of MonthTax.
	/// </summary>
	private const int 単年度収入ゲットの月 = 9;
	
	protected override void TemplateAwake() {
		// GameObject.Find returns null when no object has that name, so each name must exist in
		// the loaded scene.
		if (出兵SE == null) {
			出兵SE = GameObject.Find("出兵").GetComponent<AudioSource>();
		}
		if (クリックSE == null) {
			クリックSE = GameObject.Find("クリック").GetComponent<AudioSource>(); 
		}
		if (勝利BGM == null) {
			勝利BGM = GameObject.Find("勝利").GetComponent<AudioSource>();
		}
		if (交戦SE == null) {
			交戦SE = GameObject.Find("交戦").GetComponent<AudioSource>();
		}
	}
	
	protected override void TemplateStart() {
		WarPositionMarker.LoadPrefabForMark();
	}
	
	protected override void TemplateOnGUI() {
		// The skin is reassigned on every OnGUI pass, before anything is drawn.
		GUI.skin = skin;
		
		// While a position is being chosen, the button is not drawn at all, so no turn can start.
		if (PositionChoiceManager.IsChoiceMode()) {
			return;
		}
		
		Size buttonSize = new Size(120, 30);
		
		GUI.enabled = isEnabled命令終了;
		// The x position is 50 + 120 × 3 = 410, with the button at y 60 and sized 120 × 30.
		if (GUI.Button(new Rect(50.0f + buttonSize.W * 3, 60.0f, buttonSize.W, buttonSize.H), "命令終了")) {
			クリックSE.Play();
			
			// The alert only loads the title scene when OK is pressed, so the rest of this turn
			// still runs after it is built.
			if (Global.CurrentYM >= Global.StartYM.AddMonths(体験版終了期間月数)) {
				AlertWindow.GetBuilder()
					.SetMessage("体験版はここで終了です。このゲームを遊んでいただきありがとうございました。")
					.SetOnOk(() =>
					{
						Application.LoadLevel("title");
					})
					.BuildAndRender();
			}
			
			isEnabled命令終了 = false;
			
			// This must run before GoNextMonth, because 他勢力軍編成チェック finds this turn's new armies by
			// matching CreateYM to the current month.
			他勢力戦略実行();
			他勢力軍編成チェック();

			Global.GoNextMonth();
						
			// Income is added before any upkeep is paid, so this month's tax can cover costs.
			// Non-sortie upkeep is settled before sortie upkeep, and both draw on the same Money.
			Clan.All.ForEach(clan =>
			{
				// 人口増加処理。年一回のみ
				人口増加(clan);
				// 収入をゲット
				収入ゲット(clan);
				// 維持費支払い
				非出兵維持費支払い(clan);
				出兵維持費支払い(clan);
				// 特産品開発終了
				特産品開発終了(clan);
				// 技術開発終了する
				技術開発終了(clan);
				// 技術導入終了する
				技術導入終了(clan);
				// 騎士育成完了する
				騎士育成完了(clan);
			});

			// The war markers are refreshed before sieges and battles change positions; those
			// steps refresh them again as they finish.
			交戦マーク表示();
			
			// Command counters are reset before siege processing so each siege starts the new
			// month with fresh counts.
			攻囲コマンドクリア();
			// Existing sieges are advanced before 部隊到着攻囲戦開始 creates new ones, so a siege opened
			// this turn takes its first action next turn.
			攻囲戦();
			部隊到着攻囲戦開始();

			交易圏拡大コマンドクリア();
			// 野戦会敵 creates or extends battles first; 自動野戦 then resolves every battle whose first
			// side is not the player.
			野戦会敵();
			自動野戦();
			
			// Runs after battles so that it sees the destinations left once fights are settled.
			自拠点部隊撤退();
						
			// Fallen clans are removed before the queued messages are shown, so their downfall
			// texts appear in this turn's alerts.
			勢力滅亡チェック();
			
			メッセージ表示();
			
			// The victory check runs last, after every capture made this turn.
			エンディング処理();
			
			isEnabled命令終了 = true;
		}
	}
	
	private void エンディング処理() {
		// Victory requires that exactly one clan remains and that it is Global.Player.
		if (Clan.All.Count == 1 && Clan.All.First() == Global.Player) {
			History.Create(Global.Player.Lord().Name + "が拠点を全て占領、統一成る。");
			
			勝利BGM.Play();
			
			AlertWindow.GetBuilder()
				.SetMessage("すべての拠点を我らがものとしました。おめでとうございます。")
				.SetOnOk(() =>
				{
					Application.LoadLevel("ending");
				}).BuildAndRender();
		}
	}
	
	private void 交易圏拡大コマンドクリア() {
		City.Cities.ForEach(city => city.交易圏拡大コマンド実行回数クリア());
	}
	
	/// <summary>
	/// For example, if only clan A's units are heading to a position that A holds, they all call
	/// 帰還; if clan B's units share that destination, nobody is sent back.
	/// </summary>
	private void 自拠点部隊撤退() {
		// 目的地へ向かっているのが一つの勢力の部隊だけで
		// その目的地が自領だった場合撤退
		
		// 目的地でパーティションする
		Dictionary<int, List<Unit>> dictionaryByDestinationPositionId = Unit.All.PartitionedDictionary(unit => unit.Army.DestinationPositionId);
		foreach (KeyValuePair<int, List<Unit>> pair in dictionaryByDestinationPositionId) {
			Position destination = Position.Find<Position>(pair.Key);
			
			// 目的地にいるのが一つの勢力でかつ、目的地の勢力とその部隊所属の勢力の
			// 勢力が同じ場合は撤退をする
			Dictionary<int, List<Unit>> dictionaryByClanId = pair.Value.PartitionedDictionary(unit => unit.Army.ClanId);
			if (dictionaryByClanId.Count == 1) {
				Clan clan = Clan.Find(dictionaryByClanId.First().Key);
				if (clan == destination.DependentClan()) {
					List<Unit> units = dictionaryByClanId.Values.First();
					units.ForEach(unit => unit.帰還());
				}
			}
		}
	}
	
	private static void 攻囲コマンドクリア() {
		Siege.All.ForEach(siege => siege.コマンド実行回数クリア());
	}
	
	private void 他勢力軍編成チェック() {
		// Picks armies that belong to other clans and were created in the current month, which
		// means this turn's AI step.
		IEnumerable<Army> 他勢力が編成した出兵軍 = Army.All.Where(army => army.Clan != Global.Player && army.CreateYM == Global.CurrentYM);
		
		if (0 == 他勢力が編成した出兵軍.Count()) {
			return;
		}

		
		foreach (Army army in 他勢力が編成した出兵軍) {
			// The sortie sound plays once for every such army.
			出兵SE.Play();
			
			Position destination = army.Destination;
			// Only sorties aimed at player territory are queued as popups; all others go to the
			// log alone.
			if (destination.DependentClan() == Global.Player) {
				string message = "大変です！" + army.Clan.Lord().Name + "が我らが領土の" + destination.Name + "へ出兵したようです！";
				Message.Create(message);
				messages.Add(message);
			} else {
				Message.Create(army.Clan.Lord().Name + "が" + destination.DependentClan().Lord().Name + "領の" + destination.Name + "へ出兵しました。");
			}
		}
		
	}
	
	private void 出兵維持費支払い(Clan clan) {
		// Adds up 維持費 over every unit of the clan; for example, units costing 30 and 20 give 50.
		int 出兵維持費 = clan.Units.Inject(0, (result, unit) => {
			result += unit.維持費;
			return result;
		});
		
		// Payment is all or nothing. If Money falls short, nothing is spent and every unit of the
		// clan is sent home instead.
		if (clan.IsEnoughMoney(出兵維持費)) {
			clan.SpendMoney(出兵維持費);
		} else {
			// 出兵中の部隊の維持費が支払えないので部隊全て自領に強制送還
			clan.Units.ForEach(unit => unit.帰還());
			if (clan == Global.Player) {
				string message = "我が出兵中兵士の維持費が支払えないため撤退しました。";
				messages.Add(message);
				Message.Create(message);
			} else {
				Message.Create(clan.Lord().Name + "軍が撤退しました。どうやら金が尽きたようです。");
			}
		}
	}
	
	/**
	 * 非出兵分に使用される維持費。
	 * なので領地にいるすべての部隊の維持費とかではない。
	 */
	private void 非出兵維持費支払い(Clan clan) {
		// When Money covers the full amount, it is paid in one go and the method returns.
		int 非出兵維持費 = clan.非出兵分維持費;
		
		if (clan.IsEnoughMoney(非出兵維持費)) {
			// 資金が足りていれば維持費支払い
			clan.SpendMoney(非出兵維持費);
			return;
		}
		
		// 足りない分を、兵士がいる拠点から足していく
		int 削減兵士数 = (int)((非出兵維持費 - clan.Money) / Knight.平時コスト);
		// Only castles with at least one 攻撃用兵士数 are used, and the largest garrisons are drawn on
		// first.
		IEnumerable<Castle> 支払い用拠点 = clan.TerritoryCastles()
			.FindAll(castle => castle.攻撃用兵士数 > 0)
			.OrderByDescending(castle => castle.攻撃用兵士数);
		foreach (Castle castle in 支払い用拠点) {
			if (castle == null) {
				break;
			}
			
			if (削減兵士数 <= 0) {
				break;
			}
			
			// With 60 to cut and castles holding 50 and 30, the first castle drops to 0 and the
			// second drops to 20.
			if (castle.攻撃用兵士数 >= 削減兵士数) {
				castle.攻撃用兵士数 -= 削減兵士数;
				break;
			} else {
				削減兵士数 -= castle.攻撃用兵士数;
				castle.攻撃用兵士数 = 0;
			}
		}
		
		// After the cut, the clan's remaining Money is used up in full.
		clan.Money = 0;
	}
	
	private void 交戦マーク表示() {
		WarPositionMarker.UpdateAllMarks();
	}
	
	private void 人口増加(Clan clan) {
		// Population grows only in month 1, once a year.
		if (Global.CurrentYM.Month != 1) {
			return;
		}
		
		clan.Territories().ForEach(position => position.人口増加());
	}
	
	private static void 他勢力戦略実行() {
		// Global.Player is skipped by Id; every other clan gets up to AI命令回数 attempts.
		Clan.All.Reject(clan => clan.Id == Global.Player.Id).ForEach(clan => {
			for (int i = 0; i < AI命令回数; i++) {
				// The clan stops issuing commands once it can no longer cover 常備すべき維持費, so its
				// standing upkeep is kept in reserve.
				if (clan.IsNotEnoughMoney(clan.常備すべき維持費())) {
					break;
				}
				Command command = new Order(clan.Id).DecideCommand();
				if (command == null) {
					continue;
				}
				command.Execute();
			}
		});
	}
	
	private void メッセージ表示() {
		// Each message becomes its own popup. Clearing the list afterwards keeps texts from
		// appearing again next turn.
		messages.ForEach(message => {
			AlertWindow.GetBuilder().SetMessage(message).BuildAndRender();
		});
		messages.Clear();
	}
	
	private void 攻囲戦() {
		// Sieges that have already ended are skipped.
		IEnumerable<Siege> 進行中の攻囲戦 = Siege.All.Reject(siege => siege.IsEnded());
		
		foreach (Siege siege in 進行中の攻囲戦) {
			// When either side's clan is deleted, every unit of the arrived armies is destroyed
			// along with the siege.
			if (siege.AttackClan.IsDeleted() || siege.DeffenceClan.IsDeleted()) {
				// どちらかが滅んたので、攻囲戦終了
				List<Army> arrivedArmies = siege.ArrivedArmies;
				arrivedArmies.ForEach(army => {
					army.Units.ForEach(unit => unit.destroy());
				});
				siege.Destroy();
				continue;
			}
			// 包囲攻撃 is skipped at positions with a field battle, but 他勢力攻囲戦 below still runs for
			// them.
			if (!siege.TargetPosition.IsFieldOperation()) {
				siege.包囲攻撃();
	
				// An attack victory goes through 攻囲戦勝利時処理. A defence victory only destroys the
				// siege, and a siege that has not ended simply carries on.
				if (siege.IsEnded() && siege.Result.IsAttackVictory) {
					// 攻囲戦勝利
					if (siege.Result.AttackClan == Global.Player) {
						// プレイヤーの勝利
						勝利BGM.Play();
						
						string message = "我が軍の攻撃により" + siege.TargetPosition.Name + "が降伏しました！勝利です！";
						
						messages.Add(message);
						Message.Create(message);
						History.Create(siege.TargetPosition.Name + "を降伏させる");
					} else if (siege.Result.DeffenceClan == Global.Player) {
						// プレイヤーの敗北
						string message = "我らが領土の" + siege.TargetPosition.Name + "が" + siege.Result.AttackClan.Lord().Name + "に降伏しました！我らは領土を失いました！";
						
						messages.Add(message);
						Message.Create(message);
						History.Create(siege.AttackClan.Lord().Name + "軍により" + siege.TargetPosition.Name + "が降伏");
					} else {
						// 他勢力同士の戦いの決着
						string message = siege.Result.AttackClan.Lord().Name + "により" + siege.TargetPosition.Name + "が降伏したようです。";
						Message.Create(message);
					}
					
					攻囲戦勝利時処理(siege);
				} else if (siege.IsEnded() && siege.Result.IsDeffenceVictory) {
					// 攻囲戦敗北
					siege.Destroy();
				} else {
					// 攻囲戦の継続
				}
			}
			
			// This is reached even for a siege that ended above; 他勢力攻囲戦 returns at once in that
			// case.
			他勢力攻囲戦(siege);
		}
	}
	
	private void 他勢力攻囲戦(Siege siege) {
		if (siege.IsEnded()) {
			return;
		}
		
		if (siege.AttackClan == Global.Player) {
			// プレイヤーが攻めてる時は他勢力の処理は見るだけ。
			return;
		}
		
		// 包囲維持できなくなった場合撤退
		if (siege.TargetPosition.AimedAttackUnits().Sum(unit => unit.兵士数) < siege.包囲必要人数) {
			siege.撤退();
			Message.Create(siege.Result.AttackClan.Lord().Name + "軍は" + siege.TargetPosition.Name + "への包囲を解き撤退しました。");
			if (siege != null) {
				siege.Destroy();
			}
			return;
		}
		
		// Surrender is tried first when 降伏派割合 is 60 or more; an assault follows only if 強襲成功確率 is
		// 80 or more. For example, 55 and 85 leads to an assault, while 55 and 70 does nothing
		// this turn.
		if (siege.降伏派割合 >= 60) {
			// 降伏勧告
			siege.降伏勧告();
			if (siege.IsEnded() && siege.Result.IsAttackVictory) {
				if (siege.Result.DeffenceClan == Global.Player) {
					string message = "無念です！我が領土の" + siege.TargetPosition.Name + "が" + siege.Result.AttackClan.Lord().Name + "に降伏しました！";
					messages.Add(message);
					Message.Create(message);
					History.Create(siege.TargetPosition.Name + "が" + siege.Result.AttackClan.Lord().Name + "に降伏");
				} else {
					Message.Create(siege.TargetPosition.Name + "が降伏し、" + siege.Result.AttackClan.Lord().Name + "軍が入城したようです。");
				}
				攻囲戦勝利時処理(siege);
			}
			return;
		}
		
		if (siege.強襲成功確率 >= 80) {
			// 必ず強襲
			string message = (siege.DeffenceClan == Global.Player ? "我らが領土の" : siege.DeffenceClan.Lord().Name + "領の") + siege.TargetPosition.Name + "を包囲していた" + siege.AttackClan.Lord().Name + "軍が強襲！";
			Siege.CommandResult result = siege.強襲();
			if (result.IsSuccess) {
				message += "強襲は成功し、";
			} else {
				message += "強襲は失敗し、";
			}
			// 守備兵数 and 降伏派割合 are read after 強襲, so they show the new values, with this assault's
			// change in parentheses.
			message += "守備兵は" + (siege.守備兵数) + "人(-" + result.守備兵被害
			 + ")、降伏派が" + siege.降伏派割合 + "(+" + result.抗戦派割合変動値 + ")となりました。";
			Message.Create(message);
			if (siege.IsEnded() && siege.Result.IsAttackVictory) {
				if (siege.DeffenceClan == Global.Player) {
					string message2 = "我が領土の" + siege.TargetPosition.Name + "が" + siege.Result.AttackClan.Lord().Name + "軍により攻め落とされました！";
					messages.Add(message2);
					Message.Create(message2);
					History.Create(siege.TargetPosition.Name + "が" + siege.Result.AttackClan.Lord().Name + "に降伏");
				} else {
					Message.Create(siege.Result.AttackClan.Lord().Name + "軍が" + siege.TargetPosition.Name + "を陥落させました。");
				}
				攻囲戦勝利時処理(siege);
			} else if (siege.IsEnded() && siege.Result.IsDeffenceVictory) {
				siege.Destroy();
			}
			return;
		}
	}
	
	/// <summary>
	/// Shared by all three victory paths: it refreshes markers, recolours the city name, resets the
	/// captured position for its new clan and destroys the siege.
	/// </summary>
	private void 攻囲戦勝利時処理(Siege siege) {
		WarPositionMarker.UpdateAllMarks();
		
		PositionName.都市表示色変更(siege);
		
		siege.TargetPosition.ResetOnChangedClan();
		
		siege.Destroy();
	}
	
	private void 勢力滅亡チェック() {
		// The player is left out here and handled by the game-over alert below.
		List<Clan> downfallClans = Clan.All.Reject(clan => clan == Global.Player).FindAll(clan => clan.isDownfall());
		downfallClans.ForEach(clan => {
			messages.Add(clan.Lord().Name + "はその領地をすべて失った。\n没落は避けられないだろう…。");
			Message.Create(clan.Lord().Name + "が滅亡しました。");
			History.Create(clan.Lord().Name + "が滅亡");
			// The clan's units are destroyed before the clan itself.
			clan.Units.ForEach(unit => unit.destroy());
			clan.Destroy();
		});
		
		// The player clan is only destroyed, and the gameover scene only loaded, when OK is
		// pressed.
		if (Global.Player.isDownfall()) {
			AlertWindow.GetBuilder()
				.SetMessage("我々は領地をすべて奪われました。もはやこれまでです…。")
				.SetOnOk(() => {
					GUIManager.DestroyAll();
					Global.Player.Destroy();
					Application.LoadLevel("gameover");
			})
				.BuildAndRender();
		}
	}
	
	private void 部隊到着攻囲戦開始() {
		List<Unit> arrivedUnits = Unit.All.FindAll(unit => unit.IsArrived());

		if (arrivedUnits.IsEmpty()) {
			return;
		}
		
		// Arrived units are grouped by destination so that each target gets one siege.
		Dictionary<int, List<Unit>> partitionedByDestinationId = arrivedUnits.PartitionedDictionary(unit => unit.Army.Destination.Id);

		foreach (int destinationId in partitionedByDestinationId.Keys) {
			Position destination = Position.Find<Position>(destinationId);
			List<Unit> targetUnits = partitionedByDestinationId[destinationId];

			// 目的地の領土の勢力と違う勢力で部隊を分ける
			List<int> attackArmyIds = new List<int>(targetUnits.ConvertAll(unit => {
				return unit.ArmyId;
			}).Distinct()).Reject(armyId => Army.Find(armyId).Clan == destination.DependentClan());
			
			if (attackArmyIds.IsEmpty()) {
				continue;
			}

			// The first unit's army supplies the destination name for the lookup and the clan name
			// for messages.
			Army attackArmy = targetUnits.First().Army;

			string message = null;
			// Any existing siege is found by the destination's name.
			Siege siege = Siege.FindByPositionName(attackArmy.Destination.Name);
			if (siege == null) {
				// その目的地に対する戦闘がない場合
				siege = new Siege(attackArmy.Destination.Id, attackArmyIds, targetUnits.ConvertAll(unit => unit.Id));
				if (siege.AttackClan == Global.Player) {
					// Playerが攻め込む時の処理
					message = attackArmy.Destination.Name + "へ部隊が到着しました。";
					if (!destination.IsFieldOperation()) {
						message += siege.IsBesieged() ? "包囲したので攻撃を開始します。" : "まだ包囲できていません。";
					}
				} else if (siege.DeffenceClan == Global.Player) {
					message = "我らの拠点である" + attackArmy.Destination.Name + "へ" + attackArmy.Clan.Lord().Name + "軍の部隊が到着しました。";
					if (!destination.IsFieldOperation()) {
						message += siege.IsBesieged() ? "包囲されました。手を打たなければ落とされかねません。" : "まだ包囲はされておりません。";
					}
				} else {
					// 攻囲戦メッセージは出さない
				}
			} else {
				// すでに戦闘しており増援が来た場合
				targetUnits = targetUnits.Reject(unit => siege.ArrivedUnitIds.Contains(unit.Id));
				attackArmyIds = attackArmyIds.Reject(armyId => siege.ArrivedArmyIds.Contains(armyId));
					
				// 区別した後空の場合はスルー
				if (targetUnits.IsNotEmpty()) {
					if (attackArmyIds.IsNotEmpty()) {
						siege.AddArmies(attackArmyIds);
					}
					siege.AddUnits(targetUnits.ConvertAll(unit => unit.Id));

					if (siege.AttackClan == Global.Player) {
						message = attackArmy.Destination.Name + "へ部隊が到着しました。";
						if (!destination.IsFieldOperation()) {
							message += siege.IsBesieged() ? "包囲したので攻撃を開始します。" : "まだ包囲できていません。";
						}
					} else if (siege.DeffenceClan == Global.Player) {
						message = attackArmy.Destination.Name + "へさらに" + attackArmy.Clan.Lord().Name + "軍の増援が到着しました。";
						if (!destination.IsFieldOperation()) {
							message += siege.IsBesieged() ? "包囲されました。手を打たなければ落とされかねません。" : "まだ包囲はされておりません。";
						}
					} else {
						// 攻囲戦メッセージは出さない
					}
				}
			}
			
			if (message != null) {
				Message.Create(message);
			}
		}
	}
	
	private static void 野戦会敵() {
		// Handles positions that already have a field battle, adding any newly arrived units to
		// one of its two sides.
		foreach (Position position in Position.All.FindAll(position => position.IsFieldOperation())) {
			List<Unit> arrivedUnits = position.AimedAllUnits().FindAll(unit => unit.IsArrived());
			
			if (arrivedUnits.IsEmpty()) {
				// 野戦がすでにあり、何もない場合。
			} else {
				// 野戦中に増援がくる、野戦ではじめて到着する場合を含む
				
				FieldOperation fieldOperation = FieldOperation.FindByPositionName(position.Name);
				
				// More than two clans arriving at one battle throws an exception.
				Dictionary<int, List<Unit>> partitionedByClanId = arrivedUnits.PartitionedDictionary(unit => unit.Army.ClanId);
				
				if (partitionedByClanId.Count == 0) {
					return;
				} else if (partitionedByClanId.Count > 2) {
					throw new Exception("ありえない");
				} else {
					// A group whose clan is Clan1 joins side 1 and any other group joins side 2.
					// If neither group is Clan1, only the first group is added, and it goes to
					// side 2.
					if (partitionedByClanId.Keys.ElementAt(0) == fieldOperation.Clan1.Id) {
						var units = partitionedByClanId.Values.ElementAt(0);
						// Units already on a side are filtered out first, so the same unit is not
						// added twice.
						units = units.Reject(unit => fieldOperation.UnitIds1.Contains(unit.Id));
						var armies = new List<Army>(units.ConvertAll(unit => unit.Army).Distinct());
						armies.ForEach(army => fieldOperation.AddArmy1(army.Id));
						units.ForEach(unit => fieldOperation.AddUnit1(unit.Id));
						if (partitionedByClanId.Keys.Count >= 2) {
							var units2 = partitionedByClanId.Values.ElementAt(1);
							units2 = units2.Reject(unit => fieldOperation.UnitIds2.Contains(unit.Id));
							var armies2 = new List<Army>(units2.ConvertAll(unit => unit.Army).Distinct());
							armies2.ForEach(army => fieldOperation.AddArmy2(army.Id));
							units2.ForEach(unit => fieldOperation.AddUnit2(unit.Id));
						}
					} else if (partitionedByClanId.Keys.Count >= 2 && partitionedByClanId.Keys.ElementAt(1) == fieldOperation.Clan1.Id) {
						var units = partitionedByClanId.Values.ElementAt(1);
						units = units.Reject(unit => fieldOperation.UnitIds1.Contains(unit.Id));
						var armies = new List<Army>(units.ConvertAll(unit => unit.Army).Distinct());
						units.ConvertAll(unit => unit.Army.Id).ForEach(armyId => fieldOperation.AddArmy1(armyId));
						units.ForEach(unit => fieldOperation.AddUnit1(unit.Id));
						
						var units2 = partitionedByClanId.Values.ElementAt(0);
						units2 = units2.Reject(unit => fieldOperation.UnitIds2.Contains(unit.Id));
						var armies2 = new List<Army>(units2.ConvertAll(unit => unit.Army).Distinct());
						units2.ConvertAll(unit => unit.Army.Id).ForEach(armyId => fieldOperation.AddArmy2(armyId));
						units2.ForEach(unit => fieldOperation.AddUnit2(unit.Id));
					} else {
						var units = partitionedByClanId.Values.ElementAt(0);
						units = units.Reject(unit => fieldOperation.UnitIds2.Contains(unit.Id));
						var armies = new List<Army>(units.ConvertAll(unit => unit.Army).Distinct());
						units.ConvertAll(unit => unit.Army.Id).ForEach(armyId => fieldOperation.AddArmy2(armyId));
						units.ForEach(unit => fieldOperation.AddUnit2(unit.Id));
					}
				}
			}
		}

		// At positions without a battle, a new FieldOperation starts only when exactly two clans
		// have arrived units there.
		Position.All.Reject(position => position.IsFieldOperation()).ForEach(position => {
			Dictionary<int, List<Unit>> dictionaryByClan = position.ArrivedUnitsEachClan();
			if (dictionaryByClan.Count == 2) {
				
				Clan clan1 = Clan.Find(dictionaryByClan.ElementAt(0).Key);
				List<Unit> units1 = dictionaryByClan.ElementAt(0).Value;
				var armies1 = units1.ConvertAll(unit => unit.Army);

				Clan clan2 = Clan.Find(dictionaryByClan.ElementAt(1).Key);
				List<Unit> units2 = dictionaryByClan.ElementAt(1).Value;
				var armies2 = units2.ConvertAll(unit => unit.Army);
				
				if (clan1 == Global.Player || clan2 == Global.Player) {
					// 操作武将がいる場合
					if (clan1 == Global.Player) {
						FieldOperation.Create(position.Id, armies1.ConvertAll(army => army.Id), armies2.ConvertAll(army => army.Id), units1.ConvertAll(unit => unit.Id), units2.ConvertAll(unit => unit.Id));
						string message = "我が軍と" + clan2.Lord().Name + "の軍が" + position.Name + "にて遭遇しました！";
						AlertWindow.GetBuilder().SetMessage(message).BuildAndRender();
						Message.Create(message);
					} else {
						FieldOperation.Create(position.Id, armies2.ConvertAll(army => army.Id), armies1.ConvertAll(army => army.Id), units2.ConvertAll(unit => unit.Id), units1.ConvertAll(unit => unit.Id));
						string message = "我が軍と" + clan1.Lord().Name + "の軍が" + position.Name + "にて遭遇しました！";
						AlertWindow.GetBuilder().SetMessage(message).BuildAndRender();
						Message.Create(message);
					}
				} else {
					// 自動野戦の場合
					FieldOperation.Create(position.Id, armies1.ConvertAll(army => army.Id), armies2.ConvertAll(army => army.Id), units1.ConvertAll(unit => unit.Id), units2.ConvertAll(unit => unit.Id));
					
					Message.Create(clan1.Lord().Name + "の軍と" + clan2.Lord().Name + "の軍が" + position.Name + "にて遭遇しました！");
				}
			}
		});
	}
	
	private void 自動野戦() {
		// Battles whose first side is the player are left alone here.
		List<FieldOperation> fieldOperations = FieldOperation.All.FindAll(fo => fo.Clan1 != Global.Player);
		fieldOperations.ForEach(fieldOperation => {
			交戦SE.Play();
			// Attack is called repeatedly until the battle reports that it has ended, so the whole
			// battle is settled in this one turn.
			while (!fieldOperation.IsEnded()) {
				fieldOperation.Attack();
			}
			
			string message = fieldOperation.Clan1.Lord().Name + "軍と" + fieldOperation.Clan2.Lord().Name + "軍との戦いは";
			if (fieldOperation.IsArmies1Victory()) {
				message = message + fieldOperation.Clan1.Lord().Name + "軍が勝利したようです。";
			} else {
				message = message + fieldOperation.Clan2.Lord().Name + "軍が勝利したようです。";
			}
			Message.Create(message);
			
			// Each battle is destroyed once it has been reported, and the markers are refreshed
			// after each one.
			fieldOperation.Destroy();
			
			WarPositionMarker.UpdateAllMarks();
		});
	}
	
	private void 収入ゲット(Clan clan) {
		// MonthTax is added every month, with YearTax added in month 9. The sum is cast to int, so
		// 120.7 + 300.5 = 421.2 adds 421.
		double 収入 = clan.MonthTax();
		
		if (Global.CurrentYM.Month == 単年度収入ゲットの月) {
			収入 = 収入 + clan.YearTax();
		}
		
		clan.Money += (int)収入;
	}

	/** その一巡の間に騎士育成が完了したかどうか */
	private void 騎士育成完了(Clan clan) {
		// Each castle whose training has finished adds the count returned by 騎士育成完了; only the
		// player gets a popup.
		clan.TerritoryCastles().ForEach(castle => {
			if (castle.Is騎士育成完了()) {
				int count = castle.騎士育成完了();
				if (clan == Global.Player) {
					string message = castle.Name + "にて騎士育成が完了し、騎士が" + count + "増えました。";
					messages.Add(message);
					Message.Create(message);
				}
			}
		});
	}

	/** その一巡の間に技術導入が完了したかどうか */
	private void 技術導入終了(Clan clan) {
		// Every technology still being introduced is checked separately, so several can finish at
		// one castle in the same turn.
		clan.TerritoryCastles().ForEach(castle => {
			castle.Get導入中技術().ForEach(technology => {
				if (castle.Is技術導入完了(technology.Kind)) {
					castle.技術導入完了(technology);
					if (clan == Global.Player) {
						string message = castle.Name + "にて" + technology.Name + "の導入が終了しました。";
						messages.Add(message);
						Message.Create(message);
					}
				}
			});
		});
	}
	
	/** その一巡の間に技術開発が完了したかどうか */
	private void 技術開発終了(Clan clan) {
		// Technologies finished by the player are also written to History; other clans complete
		// theirs silently.
		clan.Get開発中技術().ForEach(technology => {
			if (clan.Is技術開発完了(technology.Kind)) {
				clan.技術開発完了(technology);
				if (clan == Global.Player) {
					string message = technology.Name + "の開発が終了しました。";
					messages.Add(message);
					Message.Create(message);
					History.Create(technology.Name + "の開発が完了");
				}
			}
		});
	}
	
	/** その一巡の間に特産品開発が完了したかどうか */
	private void 特産品開発終了(Clan clan) {
		// 特産品開発確定 runs before GetSpecialty, so the message names the newly fixed specialty.
		clan.TerritoryCities()
			.FindAll(city => city.Is特産品開発終了())
			.ForEach(city => {
				
				city.特産品開発確定();
				
				Specialty specialty = city.GetSpecialty();
				
				if (clan == Global.Player) {
					string message = city.Name + "にて" + specialty.Name + "(価値：" + specialty.Rank + ")の開発に成功しました。";
					messages.Add(message);
					Message.Create(message);
				}
			});
	}
}
