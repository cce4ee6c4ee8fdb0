/*
 * Shows a modal window describing the siege on the clicked position and, when the player is the
 * attacking clan, buttons for the four siege commands. A click on this object looks up the Siege
 * for the Position named like the object and clears open GUI. TemplateOnGUI then builds the window
 * once per click, skipping it while a field operation runs or no siege is set. Each command calls
 * a Siege method and reports the outcome through chained AlertWindows, whose OK callbacks show
 * RenderCommandResult. If the siege has ended in an attack victory, those callbacks also run
 * 攻囲戦勝利時処理, which updates markers, city colour and ownership, and destroys the defending clan and
 * its units when isDownfall() is true.
 */
using System;
using System.IO;
using UnityEngine;
using Bitverse.Unity.Gui;

/// <summary>
/// 攻囲戦の情報とコマンドを表示するGUI
/// </summary>
public class SiegeGUI : ApplicationGUI {
  /// <summary>
  /// Siege on display. It is set on click, and OnPlayerLost clears it when the player is the
  /// attacker. No window is built while it is null.
  /// </summary>
  private Siege siege;
  /// <summary>
  /// Set once RenderMain has queued the window, so the builder runs once per click rather than on
  /// every OnGUI call. The click handler resets it.
  /// </summary>
  private bool isGUIRendered = false;
  private bool isUnderFieldOperation = false;
  /// <summary>
  /// The three audio sources are found by scene object name in TemplateAwake.
  /// </summary>
  AudioSource 交戦SE;
  AudioSource 勝利BGM;
  AudioSource クリックSE;

  public SiegeGUI() {}

  /// <summary>
  /// Each source is looked up only if still unassigned. The scene must contain objects named クリック,
  /// 交戦 and 勝利 with an AudioSource, otherwise GetComponent is called on the null result of
  /// GameObject.Find and throws.
  /// </summary>
  protected override void TemplateAwake() {
    if (クリックSE == null) {
      クリックSE = GameObject.Find("クリック").GetComponent<AudioSource>();
    }
    if (交戦SE == null) {
      交戦SE = GameObject.Find("交戦").GetComponent<AudioSource>();
    }
    if (勝利BGM == null) {
      勝利BGM = GameObject.Find("勝利").GetComponent<AudioSource>();
    }
  }

  /// <summary>
  /// Ignored in position choice mode. GUIManager.DestroyAll closes any open windows. Resetting
  /// isGUIRendered lets the next OnGUI pass build the window for the newly chosen siege.
  /// </summary>
  protected override void TemplateOnMouseUpAsButton() {
    if (PositionChoiceManager.IsChoiceMode()) return;
    if (this.name == null) return;
    siege = Siege.FindByPositionName(Position.FindByObjectName<Position>(this.name).Name);
    GUIManager.DestroyAll();
    isGUIRendered = false;
  }

  /// <summary>
  /// Each guard must pass in turn; only the first pass after a click reaches RenderMain.
  /// </summary>
  protected override void TemplateOnGUI() {
    if (PositionChoiceManager.IsChoiceMode()) return;
    if (this.name == null) return;
    if (siege == null) return;
    if (isUnderFieldOperation) return;
    if (isGUIRendered) return;
    RenderMain();
    isGUIRendered = true;
  }

  public void OnStartFieldOperation() {
    isUnderFieldOperation = true;
  }

  public void OnEndFieldOperation() {
    isUnderFieldOperation = false;
  }

  /// <summary>
  /// The siege is dropped only when the player was the attacker, which stops TemplateOnGUI from
  /// rendering it again.
  /// </summary>
  public void OnPlayerLost() {
    if (siege.AttackClan == Global.Player) siege = null;
  }

  /// <summary>
  /// Centres an 800x600 window. For example, on a 1280x720 screen it is placed at x = (1280-800)/2
  /// = 240 and y = (720-600)/2 = 60. The render delegate reads the siege field when invoked rather
  /// than copying values here.
  /// </summary>
  private void RenderMain() {
    Size    size          = new Size (800, 600);
    Rect    windowRect    = new Rect ((UnityEngine.Screen.width - size.W) / 2, (UnityEngine.Screen.height - size.H) / 2, size.W, size.H);

    ModalWindow.GetBuilder()
      .SetWindowRect  (windowRect)
      .SetDepth       (-1)
      .SetIsRenderOkButton     (false)
      .SetIsRenderCancelButton (false)
      .SetRenderWindow(() => {
        Point   titlePoint    = new Point (100, 100);
        Size    titleSize     = new Size (400, 50);
        Position 拠点         = Position.Find<Position>(siege.TargetPositionId);

        // Title is centred inside the window: (800-400)/2 = 200.
        GUI.Label(new Rect ((windowRect.width - titleSize.W) / 2, titlePoint.Y, titleSize.W, titleSize.H), 拠点.Name + "攻囲戦", "TitleLabel");


        // Defence section starts 10 below the title, at y = 100+50+10 = 160.
        Point   defencePoint    = new Point (titlePoint.X, titlePoint.Y + titleSize.H + 10);

        Rect labelRect = new Rect (defencePoint.X, defencePoint.Y, 250, 30);
        GUI.Box(labelRect, "守備側情報(" + siege.DeffenceClan.Lord().Name+"軍)", "PlainText");

        Rect titleRect = new Rect (labelRect.x + labelRect.width, labelRect.y, 80, 30);
        GUI.Label(titleRect, "装備", "PlainText");


        // The crossbow name appears only if the defending clan has developed that technology;
        // otherwise the equipment slot stays blank.
        if (siege.DeffenceClan.Is技術開発済(Technology.Kinds.クロスボウ)) {
          GUI.Label(new Rect (titleRect.x + titleRect.width, titleRect.y, 120, 30), "クロスボウ", "PlainText");
        }

        Size    defenceSize     = new Size (600, 100);
        GUI.Box(new Rect (defencePoint.X, defencePoint.Y + 30, defenceSize.W, defenceSize.H), string.Empty);


        Size    labelSizeM     = new Size (120, 30);
        Size    valueSizeM     = new Size (80, 30);


        // The group sits 10 below the box top, so inner rows use group-relative coordinates
        // starting at (10,10).
        GUI.BeginGroup(new Rect(defencePoint.X, defencePoint.Y + 30 + 10, defenceSize.W, defenceSize.H));
          // Row cells alternate 120-wide labels and 80-wide values. Labels sit at x 0, 200 and
          // 400; values sit at x 120, 320 and 520.
          GUI.BeginGroup(new Rect(10, 10, 600, 30));
            GUI.Label(new Rect (0, 0, labelSizeM.W, labelSizeM.H), "包囲必要人数", "BoldOutLineText");
            GUI.Label(new Rect (labelSizeM.W, 0, valueSizeM.W, valueSizeM.H), siege.包囲必要人数 + "人", "PlainText");
            GUI.Label(new Rect (labelSizeM.W + valueSizeM.W, 0, labelSizeM.W, labelSizeM.H), "守備兵", "BoldOutLineText");
            GUI.Label(new Rect (labelSizeM.W * 2 + valueSizeM.W, 0, valueSizeM.W, valueSizeM.H), siege.守備兵数 + "人", "PlainText");
            GUI.Label(new Rect ((labelSizeM.W + valueSizeM.W) * 2, 0, labelSizeM.W, labelSizeM.H), "城壁規模", "BoldOutLineText");
            GUI.Label(new Rect ((labelSizeM.W + valueSizeM.W) * 2 + labelSizeM.W, 0, valueSizeM.W, valueSizeM.H), siege.城壁規模.ToString(), "PlainText");
          GUI.EndGroup();
          // Second row sits one row height (30) lower. The two opinion values sit at x 120 and
          // 240.
          GUI.BeginGroup(new Rect(10, 10 + valueSizeM.H, 600, 30));
            GUI.Label(new Rect (0, 0, labelSizeM.W, labelSizeM.H), "世論", "BoldOutLineText");
            GUI.Label(new Rect (labelSizeM.W, 0, valueSizeM.W, valueSizeM.H), "抗戦：" + siege.抗戦派割合, "PlainText");
            GUI.Label(new Rect (labelSizeM.W * 2, 0, valueSizeM.W, valueSizeM.H), "降伏：" + siege.降伏派割合, "PlainText");
          GUI.EndGroup();
        GUI.EndGroup();


        // Offence section starts at y = 100+50+100+50 = 300.
        Point   offencePoint    = new Point (titlePoint.X, titlePoint.Y + titleSize.H + defenceSize.H + 50);


        Rect offenceLabelRect = new Rect (offencePoint.X, offencePoint.Y, 250, 30);
        GUI.Box(offenceLabelRect, "攻撃側情報(" + siege.AttackClan.Lord().Name + "軍)", "PlainText");

        Rect offenceTitleRect = new Rect (offenceLabelRect.x + offenceLabelRect.width, offenceLabelRect.y, 80, 30);
        GUI.Label(offenceTitleRect, "装備", "PlainText");
        GUI.Label(new Rect (offenceTitleRect.x + offenceTitleRect.width, offenceTitleRect.y, 120, 30), siege.AttackClan.GetUseThrowStones().Name, "PlainText");


        Size    offenceSize     = new Size (600, 60);
        GUI.Box(new Rect (offencePoint.X, offencePoint.Y + 30, offenceSize.W, offenceSize.H), string.Empty);


        GUI.BeginGroup(new Rect(offencePoint.X, offencePoint.Y + 30 + 10, offenceSize.W, offenceSize.H));
          GUI.BeginGroup(new Rect(10, 10, 600, 30));
            GUI.Label(new Rect (0, 0, labelSizeM.W, labelSizeM.H), "市民兵", "BoldOutLineText");
            GUI.Label(new Rect (labelSizeM.W, 0, valueSizeM.W, valueSizeM.H), siege.攻撃側民兵人数 + "人", "PlainText");
            GUI.Label(new Rect (labelSizeM.W + valueSizeM.W, 0, labelSizeM.W, labelSizeM.H), "騎士", "BoldOutLineText");
            GUI.Label(new Rect (labelSizeM.W * 2 + valueSizeM.W, 0, valueSizeM.W, valueSizeM.H), siege.攻撃側騎士人数 + "人", "PlainText");
            GUI.Label(new Rect ((labelSizeM.W + valueSizeM.W) * 2, 0, labelSizeM.W, labelSizeM.H), "強襲成功率", "BoldOutLineText");
            GUI.Label(new Rect ((labelSizeM.W + valueSizeM.W) * 2 + labelSizeM.W, 0, valueSizeM.W, valueSizeM.H), siege.強襲成功確率 + "%", "PlainText");
          GUI.EndGroup();
        GUI.EndGroup();

        // Status line sits just below the offence box, at y = 300+30+10+60 = 400. It uses the red
        // style when the siege force is not besieging.
        if (!siege.IsBesieged()) {
          string text = "現状の兵力ではこの拠点を包囲することができません。";
          GUI.Label(new Rect (offencePoint.X, offencePoint.Y + 30 + 10 + offenceSize.H, 600, 30), text, "PlainTextRed");
        } else {
          string text = "現在拠点は包囲されています。";
          GUI.Label(new Rect (offencePoint.X, offencePoint.Y + 30 + 10 + offenceSize.H, 600, 30), text, "PlainText");
        }

        // Command area starts at y = 430 and is drawn only when the player is the attacking clan.
        if (siege.AttackClan == Global.Player) {
          // 残りのインターフェースを攻撃側プレイヤー領主専用のものとする
          GUI.BeginGroup(new Rect(offencePoint.X, offencePoint.Y + 30 + 10 + offenceSize.H + 30, 600, 120));
            Size buttonSize = new Size (150, 30);
            // Every command gets the player, the Position of this object and the siege.
            // CanUseButton drives GUI.enabled, and the tooltip string goes into the GUIContent so
            // hovering fills GUI.tooltip for the label below.
            Command surrenderCommand  = Command.Create<string>("降伏勧告", new object[] { Global.Player, Position.FindByObjectName<Position>(this.gameObject.name), siege});
            Command assaultCommand    = Command.Create<string>("強襲", new object[] { Global.Player, Position.FindByObjectName<Position>(this.gameObject.name), siege});
            Command conspireCommand   = Command.Create<string>("調略", new object[] { Global.Player, Position.FindByObjectName<Position>(this.gameObject.name), siege});
            Command retireCommand     = Command.Create<string>("撤退", new object[] { Global.Player, Position.FindByObjectName<Position>(this.gameObject.name), siege});

            // GUI.enabled is reset to true after every button, so one disabled command does not
            // disable the controls drawn after it.
            GUI.enabled = surrenderCommand.CanUseButton();
            if (GUI.Button(new Rect(0, 0, buttonSize.W, buttonSize.H), new GUIContent("降伏勧告", surrenderCommand.GetTooltipString()))) {
              クリックSE.Play();
              // On success the victory GUI stays loaded until the alert's OK callback destroys it.
              // A refusal only shows an alert at depth -2.
              Siege.CommandResult result = siege.降伏勧告();
              if (result.IsSuccess) {
                VictoryGUI victory = VictoryGUI.Load();
                AlertWindow.GetBuilder().SetMessage("敵は降伏を受諾しました。" + siege.TargetPosition.Name + "が我らが領土となりました。")
                                        .SetOnOk(()=>{
                                          UnityEngine.Object.Destroy(victory);
                                        })
                                        .BuildAndRender();
                Message.Create("敵は降伏を受諾しました。" + siege.TargetPosition.Name + "が我らが領土となりました。");
                History.Create(siege.DeffenceClan.Lord().Name + "領の" + siege.TargetPosition.Name + "を降伏させる");

                攻囲戦勝利時処理();
              } else {
                AlertWindow.GetBuilder().SetDepth(-2).SetMessage("敵は降伏勧告を拒否して参りました。").BuildAndRender();
              }
            }
            GUI.enabled = true;

            GUI.enabled = assaultCommand.CanUseButton();
            if (GUI.Button(new Rect(buttonSize.W, 0, buttonSize.W, buttonSize.H), new GUIContent("強襲", assaultCommand.GetTooltipString()))) {
              クリックSE.Play();
              交戦SE.Play();
              // Follow-up work runs inside the alert's OK callback. AlertWindow invokes OnOk from
              // OnDestroy, so the result window and the end-of-siege check happen after the first
              // alert closes.
              Siege.CommandResult result = siege.強襲();

              if (result.IsSuccess) {
                AlertWindow.GetBuilder().SetMessage("成功しました！敵に甚大な被害を与えました。").SetOnOk(()=>{
                  RenderCommandResult(result);
                  // Victory handling needs the siege both ended and won by the attacker; a
                  // successful assault alone does not capture the position.
                  if (siege.IsEnded() && siege.Result.IsAttackVictory) {
                    // 拠点が陥落した場合
                    VictoryGUI victory = VictoryGUI.Load();
                    AlertWindow.GetBuilder().SetMessage("さらに" + siege.TargetPosition.Name + "を陥落させました！勝利です！")
                                            .SetOnOk(()=>{
                                              UnityEngine.Object.Destroy(victory);
                                            })
                                            .BuildAndRender();

                    Message.Create(siege.TargetPosition.Name + "を陥落させました！");
                    History.Create(siege.DeffenceClan.Lord().Name + "領の" + siege.TargetPosition.Name + "を陥落させる");
                    攻囲戦勝利時処理();
                  }
                }).BuildAndRender();
              } else {
                AlertWindow.GetBuilder().SetMessage("残念ながら攻撃は撃退されてしまいました。").SetOnOk(()=>{
                  RenderCommandResult(result);
                  // A repelled assault can still end the siege either way: defeat closes the GUI,
                  // while an attack victory runs the same victory handling as a capture.
                  if (siege.IsEnded() && siege.Result.IsDeffenceVictory) {
                    // 自軍の敗北の場合
                    AlertWindow.GetBuilder().SetMessage("攻撃隊全滅です。残念ながら我々の敗北です。").BuildAndRender();
                    WarPositionMarker.UpdateAllMarks();
                    GUIManager.Destroy();
                  } else if (siege.IsEnded() && siege.Result.IsAttackVictory) {
                    // 自軍の勝利の場合
                    VictoryGUI victory = VictoryGUI.Load();
                    AlertWindow.GetBuilder().SetMessage("先の撃退は最後の抵抗だったようです。敵は力尽き、降伏して参りました。")
                                       .SetOnOk(()=>{
                                          UnityEngine.Object.Destroy(victory);
                                        })
                                        .BuildAndRender();
                    Message.Create(siege.TargetPosition.Name + "が降伏しました。");
                    History.Create(siege.DeffenceClan.Lord().Name + "領の" + siege.TargetPosition.Name + "を降伏させる");
                    攻囲戦勝利時処理();
                  }
                }).BuildAndRender();
              }
            }
            GUI.enabled = true;

            GUI.enabled = conspireCommand.CanUseButton();
            if (GUI.Button(new Rect(buttonSize.W * 2, 0, buttonSize.W, buttonSize.H), new GUIContent("調略", conspireCommand.GetTooltipString()))) {
              クリックSE.Play();
              // 調略 follows the same pattern as 強襲: on success the result window is shown first,
              // and victory handling runs only if the siege ended in an attack victory.
              Siege.CommandResult result = siege.調略();
              if (result.IsSuccess) {
                AlertWindow.GetBuilder().SetMessage("成功しました。何人かが降伏派に転向したようです。").SetOnOk(()=>{
                  RenderCommandResult(result);
                  if (siege.IsEnded() && siege.Result.IsAttackVictory) {
                    // 降伏になった場合
                    VictoryGUI victory = VictoryGUI.Load();
                    AlertWindow.GetBuilder().SetMessage("敵が降伏を申し込んで参りました。我らの勝利です！").SetOnOk(()=>{
                      UnityEngine.Object.Destroy(victory);
                    }).BuildAndRender();
                    Message.Create(siege.TargetPosition.Name + "が降伏を申し込んで参りました。");
                    History.Create(siege.DeffenceClan.Lord().Name + "領の" + siege.TargetPosition.Name + "を降伏させる");
                    攻囲戦勝利時処理();
                  }
                }).BuildAndRender();
              } else {
                AlertWindow.GetBuilder().SetMessage("残念ながら失敗しました。").SetOnOk(()=>{
                  RenderCommandResult(result);
                }).BuildAndRender();
              }
            }
            GUI.enabled = true;

            GUI.enabled = retireCommand.CanUseButton();
            if (GUI.Button(new Rect(buttonSize.W * 3, 0, buttonSize.W, buttonSize.H), new GUIContent("撤退", retireCommand.GetTooltipString()))) {
              クリックSE.Play();
              // The retreat happens only from the confirm window's OK callback. The GUI is
              // destroyed before siege.撤退 runs, and the markers are refreshed afterwards.
              ConfirmWindow.GetBuilder().SetDepth(-2).SetMessage("撤退すると取り消しできません。本当に撤退しますか？").SetOnOk(()=>{
                AlertWindow.GetBuilder().SetDepth(-2).SetMessage("無念です。次こそは雪辱を果たしましょう。").BuildAndRender();
                Message.Create("我が軍は" + siege.TargetPosition.Name+ "から撤退しました。");

                GUIManager.Destroy();
                siege.撤退();
                WarPositionMarker.UpdateAllMarks();
              }).BuildAndRender();
            }
            GUI.enabled = true;

            // The tooltip of the hovered button fills the remaining 90 pixels of the 120-high
            // command group.
            GUI.Label(new Rect(0, buttonSize.H, 600, 90), GUI.tooltip, "PlainText");
          GUI.EndGroup();
        }
      })
      .BuildAndRender();
  }

  /// <summary>
  /// Order matters: markers, city colour and the position's clan-change reset are updated before
  /// the defender's downfall check. In that case the defender's units are destroyed before the clan
  /// itself.
  /// </summary>
  private void 攻囲戦勝利時処理() {
    勝利BGM.Play();
    WarPositionMarker.UpdateAllMarks();
    PositionName.都市表示色変更(siege);
    siege.TargetPosition.ResetOnChangedClan();
    GUIManager.Destroy();

    if (siege.Result.DeffenceClan.isDownfall()) {
      AlertWindow.GetBuilder().SetMessage(siege.Result.DeffenceClan.Lord().Name + "はその領地をすべて失った。\n" + "没落は避けられないだろう…。").BuildAndRender();
      Message.Create(siege.Result.DeffenceClan.Lord().Name + "が滅亡しました。");
      History.Create(siege.DeffenceClan.Lord().Name + "が滅亡");
      siege.DeffenceClan.Units.ForEach(unit => unit.destroy());
      siege.DeffenceClan.Destroy();
    }
  }

  /// <summary>
  /// Centres a 400x600 result window at depth -2 with no OK button. Defender losses and the opinion
  /// change sit in the upper box; attacker losses sit in a lower box starting at y = 100+50+100+50
  /// = 300.
  /// </summary>
  private void RenderCommandResult(Siege.CommandResult result) {
    Size windowSize      = new Size (400, 600);
    Rect windowRect      = new Rect ((UnityEngine.Screen.width - windowSize.W) / 2, (UnityEngine.Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);

    ModalWindow.GetBuilder()
      .SetDepth(-2)
      .SetIsRenderOkButton(false)
      .SetWindowRect(windowRect)
      .SetRenderWindow(() => {
        Point   titlePoint     = new Point (50, 100);
        Size    titleSize      = new Size (300, 50);

        GUI.Label(new Rect ((windowRect.width - titleSize.W) / 2, titlePoint.Y, titleSize.W, titleSize.H), "実行結果", "TitleLabel");

        Size    defenceBoxSize     = new Size (300, 100);
        Point   defencePoint    = new Point (titlePoint.X, titlePoint.Y + titleSize.H + 10);

        GUI.Box(new Rect (defencePoint.X, defencePoint.Y, 120, 30), "守備側被害", "PlainText");
        GUI.Box(new Rect (defencePoint.X, defencePoint.Y + 30, defenceBoxSize.W, defenceBoxSize.H), string.Empty);

        Size    labelSize     = new Size (120, 30);
        Size    valueSize     = new Size (120, 30);

        GUI.BeginGroup(new Rect(defencePoint.X, defencePoint.Y + 30 + 10, defenceBoxSize.W, defenceBoxSize.H));
          GUI.BeginGroup(new Rect(10, 10, 300, 60));
            GUI.Label(new Rect (0, 0, labelSize.W, labelSize.H), "守備側被害", "BoldOutLineText");
            GUI.Label(new Rect (labelSize.W, 0, valueSize.W, valueSize.H), result.守備兵被害 + "人", "PlainText");
            GUI.Label(new Rect (0, labelSize.H, labelSize.W, labelSize.H), "世論", "BoldOutLineText");
            GUI.Label(new Rect (labelSize.W, labelSize.H, valueSize.W, valueSize.H), "降伏派" + result.抗戦派割合変動値 + "増加", "PlainText");
          GUI.EndGroup();
        GUI.EndGroup();

        Size    offenceBoxSize     = new Size (300, 100);
        Point   offencePoint    = new Point (titlePoint.X, titlePoint.Y + titleSize.H + defenceBoxSize.H +  50);

        GUI.Box(new Rect (offencePoint.X, offencePoint.Y, 120, 30), "攻撃側被害", "PlainText");
        GUI.Box(new Rect (offencePoint.X, offencePoint.Y + 30, offenceBoxSize.W, offenceBoxSize.H), string.Empty);


        GUI.BeginGroup(new Rect(offencePoint.X, offencePoint.Y + 30 + 10, offenceBoxSize.W, offenceBoxSize.H));
          GUI.BeginGroup(new Rect(10, 10, 600, 30));
            GUI.Label(new Rect (0, 0, labelSize.W, labelSize.H), "攻撃側被害", "BoldOutLineText");
            GUI.Label(new Rect (labelSize.W, 0, valueSize.W, valueSize.H), (result.攻撃兵被害 + "人"), "PlainText");
          GUI.EndGroup();

        GUI.EndGroup();

      })
      .BuildAndRender();
  }
}
