/*
 * Lets a map position open a battle window for the field operation there and run that battle. A
 * click outside position-choice mode looks up the operation and notifies SiegeGUI. It then closes
 * every open GUI layer and resets the flags, so the next OnGUI pass builds one modal window
 * comparing both sides' troop counts and equipment technologies. When the player owns the first
 * side, the window offers battle, retreat and close. Battle runs as a coroutine that calls Attack
 * every two seconds and shows an alert when the operation ends. 非表示戦闘 resolves the same operation
 * at once, with no UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FieldOperationGUI : ApplicationGUI {
    private FieldOperation fieldOperation;
    private bool isGUIRendered;
    private SiegeGUI siegeGUI;
    private bool isCloseButtonEnabled;
    private AudioSource 交戦SE;
    private AudioSource 勝利BGM;
    private AudioSource クリックSE;
    /// <summary>
    /// These two flags stop the victory music and VictoryGUI from starting twice; each click on the
    /// position resets them.
    /// </summary>
    private bool is勝利BGMPlayed;
    private bool isRenderedVictory;
    private GUICloser guiCloser;

    /// <summary>
    /// Audio sources are found by GameObject name, and a reference that is already set is kept.
    /// </summary>
    protected override void TemplateAwake() {
        if (クリックSE == null) { クリックSE = GameObject.Find("クリック").GetComponent<AudioSource>(); }
        if (交戦SE == null) { 交戦SE = GameObject.Find("交戦").GetComponent<AudioSource>(); }
        if (勝利BGM == null) { 勝利BGM = GameObject.Find("勝利").GetComponent<AudioSource>(); }
    }

    protected override void TemplateStart() {
        siegeGUI = this.GetComponent<SiegeGUI>();
        guiCloser = GameObject.Find("GUICloser").GetComponent<GUICloser>();
    }

    /// <summary>
    /// Runs when a mouse press and release both land on this object's collider. If no operation
    /// exists at the position, fieldOperation stays null and TemplateOnGUI draws nothing.
    /// </summary>
    private void OnMouseUpAsButton() {
        if (PositionChoiceManager.IsChoiceMode()) { return; }
        if (this.name == null) { return; }

        // The object's name resolves to a Position, and that Position's Name is the key for the
        // operation lookup.
        fieldOperation = FieldOperation.FindByPositionName(Position.FindByObjectName<Position>(this.name).Name);
        if (fieldOperation != null) {
            siegeGUI.SendMessage("OnStartFieldOperation");
        }

        // Runs after SiegeGUI is notified. Clearing isGUIRendered afterwards makes the next OnGUI
        // pass build a fresh window.
        GUIManager.DestroyAll();
        isGUIRendered = false;
        isCloseButtonEnabled = true;
        is勝利BGMPlayed = false;
        isRenderedVictory = false;
    }

    protected override void TemplateOnGUI() {
        if (PositionChoiceManager.IsChoiceMode()) { return; }
        if (this.name == null) { return; }
        if (fieldOperation == null) { return; }
        // RenderGUI builds a new ModalWindow each time it is called, so this flag limits it to one
        // build per click.
        if (isGUIRendered) { return; }

        RenderGUI();

        isGUIRendered = true;
    }

    private void RenderGUI() {
        Size windowSize = new Size(650, 400);
        Point offset = new Point(80, 80);
        // Centred on screen; for example, 1280x720 gives a window origin of (315, 160).
        Rect windowRect = new Rect((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);
        Size buttonSize = new Size(100, 30);
        Size labelSize = new Size(100, 30);
        Point padding = new Point(10, 5);

        ModalWindow.GetBuilder()
            .SetWindowRect(windowRect)
            .SetDepth(-1)
            .SetIsRenderOkButton(false)
            .SetIsRenderCancelButton(false)
            .SetIsRenderCloseButton(false)
            .SetRenderWindow(() => {
                Size titleLabelSize = new Size(300, 40);

                // Title x is (650 - 300) / 2 = 175 from windowRect.width, and y is the 80 px
                // offset.
                Rect titleLabelRect = new Rect((windowRect.width - titleLabelSize.W) / 2, offset.Y, titleLabelSize.W, titleLabelSize.H);
                GUI.Label(titleLabelRect, fieldOperation.Position.Name + "の戦い", "TitleLabel");

                Rect myBaseRect = new Rect(offset.X, titleLabelRect.y + titleLabelRect.height, 200, 40);
                GUI.Box(myBaseRect, fieldOperation.Clan1.Lord().Name + "軍");

                Rect myArmyGroupRect = new Rect(myBaseRect.x, myBaseRect.y + myBaseRect.height, myBaseRect.width, 150);
                GUI.BeginGroup(myArmyGroupRect);

                Rect myTechnologyRect = new Rect(0, padding.Y, 130, 120);
                Rect myTechnologyGroupRect = new Rect(myTechnologyRect.x, myTechnologyRect.y, myTechnologyRect.width, myTechnologyRect.height + padding.Y);
                GUI.BeginGroup(myTechnologyGroupRect);
                GUI.Box(myTechnologyRect, string.Empty, "BoldOutlineText");
                // Only EquipmentTechnology entries are listed, one per 30 px row starting at y =
                // 5, so rows fall at 5, 35, 65 and 95 inside the 120 px box.
                fieldOperation.Clan1.開発済技術.FindAll(technology => technology is EquipmentTechnology).ForEachWithIndex((technology, i) => {
                    GUI.Label(new Rect(padding.X, 30 * i + padding.Y, myTechnologyRect.width, 30), technology.Name, "PlainText");
                });
                GUI.EndGroup();

                // The counts column starts at x = 130, right of the technology box. Militiamen sit
                // at y = 5 and knights at y = 55, in line with the 市民兵 and 騎士 labels at 15 and 65
                // in the next group.
                Rect myMilitiamanRect = new Rect(myTechnologyRect.x + myTechnologyRect.width, myTechnologyRect.y, 60, 50);
                GUI.Label(myMilitiamanRect, fieldOperation.BattleArmy1.Militiaman.Count.ToString(), "PlainTextCenter");

                Rect myKnightRect = new Rect(myMilitiamanRect.x, myMilitiamanRect.y + myMilitiamanRect.height, myMilitiamanRect.width, 50);
                GUI.Label(myKnightRect, fieldOperation.BattleArmy1.Knight.Count.ToString(), "PlainTextCenter");

                GUI.EndGroup();

                Rect myArmyLabelGroupRect = new Rect(myArmyGroupRect.x + myArmyGroupRect.width, myArmyGroupRect.y, 100, myArmyGroupRect.height);
                GUI.BeginGroup(myArmyLabelGroupRect);
                GUI.Label(new Rect(0, 15, myArmyLabelGroupRect.width, 30), "市民兵", "BoldOutlineText");
                GUI.Label(new Rect(0, 65, myArmyLabelGroupRect.width, 30), "騎士", "BoldOutlineText");
                GUI.EndGroup();

                // The enemy column starts at x = 80 + 200 + 100 = 380, after the player's column
                // and the label column.
                Rect enemyBaseRect = new Rect(myBaseRect.x + myBaseRect.width + myArmyLabelGroupRect.width, titleLabelRect.y + titleLabelRect.height, 200, 40);
                GUI.Box(enemyBaseRect, fieldOperation.Clan2.Lord().Name + "軍");

                Rect enemyGroupRect = new Rect(enemyBaseRect.x, enemyBaseRect.y + enemyBaseRect.height, enemyBaseRect.width, 150);
                GUI.BeginGroup(enemyGroupRect);

                Rect enemyMilitiamanRect = new Rect(0, 5, myMilitiamanRect.width, 50);
                GUI.Label(enemyMilitiamanRect, fieldOperation.BattleArmy2.Militiaman.Count.ToString(), "PlainTextCenter");

                Rect enemyKnightRect = new Rect(enemyMilitiamanRect.x, enemyMilitiamanRect.y + enemyMilitiamanRect.height, enemyMilitiamanRect.width, 50);
                GUI.Label(enemyKnightRect, fieldOperation.BattleArmy2.Knight.Count.ToString(), "PlainTextCenter");

                // The enemy technology box starts at x = 60 - 30 = 30 inside the enemy group. Its
                // rows are indented a further 10 + 30 = 40 px inside their own group.
                Rect enemyTechnologyRect = new Rect(enemyMilitiamanRect.width - 30, padding.Y, 140, 120);
                Rect enemyTechnologyGroupRect = new Rect(enemyTechnologyRect.x, enemyTechnologyRect.y, enemyTechnologyRect.width + 50, enemyTechnologyRect.height + padding.Y);
                GUI.BeginGroup(enemyTechnologyGroupRect);

                GUI.Box(enemyTechnologyRect, string.Empty, "BoldOutlineText");
                fieldOperation.Clan2.開発済技術.FindAll(technology => technology is EquipmentTechnology).ForEachWithIndex((technology, i) => {
                    GUI.Label(new Rect(padding.X + 30, 30 * i + padding.Y, enemyTechnologyRect.width, 30), technology.Name, "PlainText");
                });

                GUI.EndGroup();

                GUI.EndGroup();

                // Command buttons appear only when the first clan is the player. Otherwise the
                // window shows just the comparison and has no button of its own.
                if (fieldOperation.Clan1 == Global.Player) {
                    Size commandButtonSize = new Size(120, 30);
                    // Three 120 px buttons are centred across the window: (650 - 360) / 2 = 145.
                    Rect commandButtonGroupRect = new Rect((windowSize.W - commandButtonSize.W * 3) / 2, myArmyGroupRect.y + myArmyGroupRect.height, commandButtonSize.W * 3, commandButtonSize.H);
                    GUI.BeginGroup(commandButtonGroupRect);
                    // Starting a battle clears isCloseButtonEnabled, which greys out 戦闘 and 閉じる
                    // and disables the right-click closer. This keeps the window open until Battle
                    // re-enables the closer when the operation ends.
                    GUI.enabled = isCloseButtonEnabled;
                    if (GUI.Button(new Rect(0, 0, commandButtonSize.W, commandButtonSize.H), "戦闘")) {
                        クリックSE.Play();
                        isCloseButtonEnabled = false;
                        guiCloser.IsCloserEnabled = false;
                        StartBattle();
                    }
                    GUI.enabled = true;
                    // Retreat is not tied to isCloseButtonEnabled, so it stays clickable during a
                    // battle; it opens a confirmation at depth -3.
                    if (GUI.Button(new Rect(commandButtonSize.W, 0, commandButtonSize.W, commandButtonSize.H), "撤退")) {
                        クリックSE.Play();
                        ConfirmWindow.GetBuilder()
                            .SetDepth(-3)
                            .SetMessage("撤退します。撤退にリスクはありません。よろしいですか？")
                            .SetOnOk(() => {
                                // On confirm, the first side's armies are pulled back and the
                                // operation is destroyed, along with any siege at the same
                                // position. Then the top GUI layer closes and the map markers are
                                // refreshed.
                                isCloseButtonEnabled = false;
                                fieldOperation.PullArmies1();
                                fieldOperation.Destroy();

                                var siege = Siege.FindByPositionName(fieldOperation.Position.Name);
                                if (siege != null) {
                                    siege.Destroy();
                                }
                                GUIManager.Destroy();
                                WarPositionMarker.UpdateAllMarks();

                            })
                            .BuildAndRender();
                    }

                    GUI.enabled = isCloseButtonEnabled;
                    if (GUI.Button(new Rect(commandButtonSize.W * 2, 0, commandButtonSize.W, commandButtonSize.H), "閉じる")) {
                        クリックSE.Play();
                        GUIManager.Destroy();
                    }
                    GUI.enabled = true;

                    GUI.EndGroup();
                }
            })
            .BuildAndRender();
    }

    private void StartBattle() {
        // The coroutine is started by its name string, so it must match the Battle method name.
        StartCoroutine("Battle");
    }

    IEnumerator Battle() {
        // The loop keeps ticking every two seconds after the operation ends, until the alert's OK
        // sets isAlertClicked. isRenderedAlert keeps those extra passes from creating another
        // alert or History entry.
        bool isRenderedAlert = false;
        bool isAlertClicked = false;
        VictoryGUI victory = null;

        while (!isAlertClicked) {
            yield return new WaitForSeconds(2f);

            // The check comes before Attack, so the tick that ends the battle still plays the
            // clash sound.
            if (!fieldOperation.IsEnded()) {
                交戦SE.Play();
            }

            fieldOperation.Attack();

            if (fieldOperation.IsEnded()) {
                // Right-click closing is re-enabled once the operation has ended.
                guiCloser.IsCloserEnabled = true;

                if (fieldOperation.IsArmies1Victory()) {
                    if (!is勝利BGMPlayed) { 勝利BGM.Play(); }
                    if (!isRenderedVictory) { victory = VictoryGUI.Load(); }
                    is勝利BGMPlayed = true;
                    isRenderedVictory = true;
                    if (!isRenderedAlert) {
                        isRenderedAlert = true;

                        History.Create(fieldOperation.Position.Name + "における戦いに勝利");

                        AlertWindow.GetBuilder()
                            .SetMessage("我が軍の勝利です！")
                            .SetOnOk(() => {
                                // The OK handler removes the VictoryGUI loaded for this win,
                                // closes the top GUI layer, destroys the operation and tells
                                // SiegeGUI the field operation is over.
                                Destroy(victory);
                                isAlertClicked = true;
                                GUIManager.Destroy();
                                fieldOperation.Destroy();
                                siegeGUI.SendMessage("OnEndFieldOperation");
                            })
                            .BuildAndRender();
                    }
                } else if (fieldOperation.IsArmies2Victory() && !isRenderedAlert) {
                    isRenderedAlert = true;

                    History.Create(fieldOperation.Position.Name + "における戦いに敗北");

                    var siege = Siege.FindByPositionName(fieldOperation.Position.Name);
                    if (siege != null) {
                        siege.Destroy();
                    }

                    AlertWindow.GetBuilder()
                        .SetMessage("我が軍の敗北です。")
                        .SetOnOk(() => {
                            isAlertClicked = true;
                            GUIManager.Destroy();
                            fieldOperation.Destroy();
                            // SiegeGUI receives OnPlayerLost before OnEndFieldOperation.
                            siegeGUI.SendMessage("OnPlayerLost");
                            siegeGUI.SendMessage("OnEndFieldOperation");
                            WarPositionMarker.UpdateAllMarks();
                        })
                        .BuildAndRender();
                }
            }
        }
    }

    /// <summary>
    /// Calls Attack back to back until the operation ends, then destroys it. It writes no History,
    /// plays no sound and shows no alert, and it needs fieldOperation to be set already.
    /// </summary>
    public void 非表示戦闘() {
        while (!fieldOperation.IsEnded()) {
            fieldOperation.Attack();
        }
        fieldOperation.Destroy();
    }
}
