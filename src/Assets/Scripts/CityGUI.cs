/*
 * Shows a clicked city's details and, for cities in the player's territory, the market, trade-zone
 * and specialty commands, all drawn with Unity's immediate-mode GUI. A click on the object stores
 * the city found by the object's name, and the OnGUI hook then builds one detail window for that
 * selection. Each command button opens a modal window through a fluent builder; confirming it
 * deducts the cost from the city's clan, calls the matching City method and reports the result in
 * an alert. The selected city and the slider's specialty cost are shared between the frame
 * callbacks and these window lambdas.
 */
using System.Collections.Generic;
using UnityEngine;

public class CityGUI : ApplicationGUI
{
    /// <summary>
    /// Assigned to GUI.skin on every OnGUI pass when set; left null, whatever skin is current stays
    /// in use.
    /// </summary>
    public GUISkin customSkin;
    /// <summary>
    /// Instantiated once per trade-zone or specialty dialog so that a fresh ModalWindow component
    /// can be attached and passed on as that dialog's opener.
    /// </summary>
    public GameObject dummyWindowPrefab;

    /// <summary>
    /// Looked up once in TemplateAwake; the null checks there keep values that were already
    /// assigned.
    /// </summary>
    private AudioSource クリックSE, 市場拡大SE;

    private Rect bgRect, detailRect, commandsRect;
    private List<City> cities;
    private City selectedCity;
    /// <summary>
    /// Guards OnDetailAndOnCommands so the detail window is built once per selection rather than on
    /// every OnGUI call; a click clears it so the next selection builds a new window.
    /// </summary>
    private bool renderedDetail = false;

    /// <summary>
    /// Kept as a field because the slider lambda runs on every OnGUI pass and must keep the chosen
    /// cost between passes. It is never reset, so the last chosen cost carries over to the next
    /// dialog, even for another city.
    /// </summary>
    private int 特産品開発費用_画面用 = 特産品開発Command.最低費用;

    /// <summary>
    /// GameObject.Find returns null when no object has the given name, so the GetComponent call
    /// would then throw; both sound objects must exist in the scene when this runs.
    /// </summary>
    protected override void TemplateAwake()
    {
        // 各SE
        if(クリックSE == null)
        {
            クリックSE = GameObject.Find("クリック").GetComponent<AudioSource>();
        }
        if(市場拡大SE == null)
        {
            市場拡大SE = GameObject.Find("市場拡大").GetComponent<AudioSource>();
        }
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    protected override void TemplateStart()
    {
        cities = City.Cities;

        // Anchored at a quarter of the screen size. The height starts at 0 and is set below once
        // the inner rects are known.
        bgRect = new Rect(Screen.width / 4, Screen.height / 4, 470, 0);
        detailRect = new Rect(0, 0, bgRect.width, 230);
        // The commands area starts 10 below the detail area, at y = 230 + 10 = 240 inside the
        // window.
        commandsRect = new Rect(detailRect.x, detailRect.y + detailRect.height + 10, detailRect.width, 160);

        // 230 + 160 gives a window height of 390.
        bgRect.height = detailRect.height + commandsRect.height;
    }

    /// <summary>
    /// Runs when the city object is clicked and released; the object's name is the key for finding
    /// the City.
    /// </summary>
    protected override void TemplateOnMouseUpAsButton()
    {
        // While a position is being chosen elsewhere, clicks must not change the selection.
        if(PositionChoiceManager.IsChoiceMode()) return;
        if(name == null) return;

        // クリックした都市を選択する
        selectedCity = Position.FindByObjectName<City>(name);

        // 他に表示しているものがあったら消す
        GUIManager.DestroyAll();

        // Clearing the flag lets the next OnGUI pass build a window for the newly selected city.
        renderedDetail = false;
    }

    protected override void TemplateOnGUI()
    {
        // Nothing is drawn in choice mode, so the detail window does not cover the map being
        // picked from.
        if(PositionChoiceManager.IsChoiceMode()) return;

        if(customSkin != null) GUI.skin = customSkin;

        // 都市が選択されていなかったら何も表示しない
        if(selectedCity == null) return;

        // 都市の詳細欄とその中の各情報のコマンドを表示する
        OnDetailAndOnCommands();
    }

    /// <summary>
    /// 都市の詳細欄とその中の各情報のコマンドを表示する
    /// </summary>
    private void OnDetailAndOnCommands()
    {
        // Without this guard a new window would be requested on every OnGUI call while a city
        // stays selected.
        if(renderedDetail) return;

        // 都市情報詳細窓
        NormalWindow.GetBuilder()
            .SetWindowRect(bgRect)
            .SetRenderWindow(() => {
                // 都市情報詳細と実行コマンド欄
                OnDetail();
                // Other clans' cities show only their details; the command buttons are drawn only
                // for the player's own territory.
                if(!Global.Player.IsTerritory(selectedCity)) return;
                OnCommands();
            })
            .BuildAndRender();

        renderedDetail = true;
    }

    /// <summary>
    /// 都市情報詳細
    /// </summary>
    private void OnDetail()
    {
        // グループ初期位置座標
        var groupOffset = new Point(40, 80);
        // 行の間隔
        int offset = 40;
        // インターバル
        int interval = 10;
        // 文字列Box
        Size boxFirstSize = new Size(100, 30);
        Size boxSecondSize = new Size(60, 30);

        // Coordinates below are relative to detailRect. Each row has label, value, label, value at
        // x = 40, 150, 260 and 370, that is 40 + 100 + 10 and so on. Rows sit at y = 120, 160 and
        // 200 below the heading at 80, so the last row ends at 230, the group's height.
        GUI.BeginGroup(detailRect);
        // 見出し
        GUI.Box(new Rect(0, groupOffset.Y, detailRect.width, boxFirstSize.Height), selectedCity.DependentClan().Lord().Name + "領　" + selectedCity.Name + "（都市）", "PlainTextCenter");

        // 人口
        Rect population = new Rect(groupOffset.X, groupOffset.Y + offset, boxFirstSize.W, boxFirstSize.H);
        GUI.Box(new Rect(population), "人口", "BoldOutLineText");
        // Box(Rect 位置x 位置y 幅 高さ, string Boxの表示文字, GUIStyle BoxのStyle)
        GUI.Box(new Rect(population.x + boxFirstSize.W + interval, population.y, boxSecondSize.W, boxSecondSize.H), selectedCity.人口 + "人", "PlainTextCenter");

        // 市場の大きさ
        GUI.Box(new Rect(population.x + boxFirstSize.W * 2 + interval * 2, population.y, boxFirstSize.W, boxFirstSize.H), "市場の大きさ", "BoldOutLineText");
        // Shown as current size over its maximum, for example "3/10".
        GUI.Box(new Rect(population.x + boxFirstSize.W * 3 + interval * 3, population.y, boxSecondSize.W, boxSecondSize.H), selectedCity.市場の大きさ + "/" + selectedCity.市場の大きさ最大値, "PlainTextCenter");

        // 特産品
        Rect specialty = new Rect(groupOffset.X, groupOffset.Y + offset * 2, boxFirstSize.W, boxFirstSize.H);
        GUI.Box(new Rect(specialty), "特産品", "BoldOutLineText");
        GUI.Box(new Rect(specialty.x + boxFirstSize.W + interval, specialty.y, boxSecondSize.W, boxSecondSize.H), selectedCity.GetSpecialty().Name, "PlainTextCenter");

        // 特産品価値
        GUI.Box(new Rect(specialty.x + boxFirstSize.W * 2 + interval * 2, specialty.y, boxFirstSize.W, boxFirstSize.H), "特産品価値", "BoldOutLineText");
        GUI.Box(new Rect(specialty.x + boxFirstSize.W * 3 + interval * 3, specialty.y, boxSecondSize.W, boxSecondSize.H), selectedCity.GetSpecialty().Rank.ToString(), "PlainTextCenter");

        // 包囲した場合に必要な人数（市場の大きさで変わる)
        Rect encirclement = new Rect(groupOffset.X, groupOffset.Y + offset * 3, boxFirstSize.W, boxFirstSize.H);
        GUI.Box(new Rect(encirclement), "包囲必要人数", "BoldOutLineText");
        GUI.Box(new Rect(encirclement.x + boxFirstSize.W + interval, encirclement.y, boxSecondSize.W, boxSecondSize.H), selectedCity.包囲必要人数.ToString(), "PlainTextCenter");

        // 交易圏情報表示ボタン
        if(GUI.Button(new Rect(encirclement.x + boxFirstSize.W * 2 + interval * 2, encirclement.y, 150, 30), "交易圏情報")) {
            // GUI.Button is true only on the pass where the click happens, so the sound and the
            // trade-zone window are triggered once per click.
            クリックSE.Play();
            // 交易圏情報を表示する
            交易圏情報();
        }
        GUI.EndGroup();
    }

    /// <summary>
    /// 交易圏情報を表示する
    /// </summary>
    private void 交易圏情報()
    {
        // The window is centred on the screen: for a 1280-wide screen x = (1280 - 400) / 2 = 440.
        var windowSize = new Size(400, 500);
        var windowRect = new Rect((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);

        var offset = new Point(40, 100);
        var captionSize = new Size(100, 30);

        // The OK button is hidden because this window only lists cities.
        ModalWindow.GetBuilder()
            .SetDepth(-2)
            .SetWindowRect(windowRect)
            .SetIsRenderOkButton(false)
            .SetRenderWindow(() => {
                // 交易圏 見出し部分
                Rect header = new Rect(offset.X, offset.Y, windowSize.W, captionSize.H);
                GUI.BeginGroup(header);
                GUI.Label(new Rect(0, 0, 250, captionSize.H), "この都市の特産品交易圏", "BoldOutLineText");
                GUI.EndGroup();

                // 交易圏リスト
                Rect tradeZoneList = new Rect(header.x, header.y + header.height, windowSize.W, 150);
                GUI.BeginGroup(tradeZoneList);
                // Names fill a three-column grid: index i goes to column i % 3 and row i / 3, so i
                // = 4 lands at x = 100, y = 30. The group is 150 high, so five rows of 30 fit;
                // later names are clipped by the group.
                selectedCity.GetTradeZoneCities().ForEachWithIndex((city, i) => {
                    GUI.Label(new Rect(captionSize.W * (i % 3), captionSize.H * (i / 3), captionSize.W, captionSize.H), city.Name, "PlainText");
                });
                GUI.EndGroup();

                // この都市を交易圏にしている都市 見出し部分
                Rect tradedHeader = new Rect(tradeZoneList.x, tradeZoneList.y + tradeZoneList.height, windowSize.W, captionSize.H);
                GUI.BeginGroup(tradedHeader);
                GUI.Label(new Rect(0, 0, 250, captionSize.H), "この都市を交易圏にしている都市", "BoldOutLineText");
                GUI.EndGroup();

                // この都市を交易圏にしている都市リスト
                Rect tradedZoneList = new Rect(tradedHeader.x, tradedHeader.y + tradedHeader.height, windowSize.W, 150);
                GUI.BeginGroup(tradedZoneList);
                // Same grid for the reverse direction, the cities that have this city in their
                // trade zone.
                selectedCity.GetTradeZonedCities().ForEachWithIndex((city, i) => {
                    GUI.Label(new Rect(captionSize.W * (i % 3), captionSize.H * (i / 3), captionSize.W, captionSize.H), city.Name, "PlainText");
                });
                GUI.EndGroup();
            })
            .BuildAndRender();
    }

    /// <summary>
    /// 各コマンド
    /// </summary>
    private void OnCommands()
    {
        // グループ初期位置座標
        var groupOffset = new Point(40, 0);
        int offset = 10;
        var buttonSize = new Size(120, 40);
        // The three buttons sit at x = 40, 170 and 300, each 120 wide with 10 between.
        GUI.BeginGroup(commandsRect);

        // 市場拡大コマンド
        GUI.enabled = selectedCity.CanUse(CityCommand.Commands.市場拡大);
        var 市場拡大Content = new GUIContent("市場拡大", selectedCity.GetTooltipString(CityCommand.Commands.市場拡大));
        if(GUI.Button(new Rect(groupOffset.X, 0, buttonSize.W, buttonSize.H), 市場拡大Content)) {
            クリックSE.Play();
            On市場拡大();
        }
        // GUI.enabled is set from CanUse just before each button, so a command that can't be used
        // is greyed out; restoring true keeps the next control from inheriting the disabled state.
        GUI.enabled = true;

        // 交易圏拡大コマンド
        GUI.enabled = selectedCity.CanUse(CityCommand.Commands.交易圏拡大);
        var 交易圏拡大Content = new GUIContent("交易圏拡大", selectedCity.GetTooltipString(CityCommand.Commands.交易圏拡大));
        if(GUI.Button(new Rect(groupOffset.X + buttonSize.W + offset, 0, buttonSize.W, buttonSize.H), 交易圏拡大Content)) {
            クリックSE.Play();
            On交易圏拡大();
        }
        GUI.enabled = true;

        // 特産品開発コマンド
        GUI.enabled = selectedCity.CanUse(CityCommand.Commands.特産品開発);
        var 特産品開発Content = new GUIContent("特産品開発", selectedCity.GetTooltipString(CityCommand.Commands.特産品開発));
        if(GUI.Button(new Rect(groupOffset.X + buttonSize.W * 2 + offset * 2, 0, buttonSize.W, buttonSize.H), 特産品開発Content)) {
            クリックSE.Play();
            On特産品開発();
        }
        // This restore also keeps the tooltip label below enabled. GUI.tooltip holds the tooltip
        // of the control under the pointer, here the reason text from GetTooltipString, so the
        // label is drawn after the buttons.
        GUI.enabled = true;

        // ツールチップ
        GUI.Label(new Rect(groupOffset.X, 10, bgRect.width - 80, 90), GUI.tooltip, "PlainText");
        GUI.EndGroup();
    }

    /// <summary>
    /// 市場拡大コマンド
    /// </summary>
    private void On市場拡大()
    {
        // Layout is relative to the modal window: the title at y = 40, the cost row at 40 + 40 =
        // 80.
        var offset = new Point(40, 40);
        var windowSize = new Size(300, 200);
        var titleSize = new Size(windowSize.Width - 60, 40);
        var captionSize = new Size(100, 30);
        var contentSize = new Size(60, 30);

        var windowRect = new Rect((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);

        ModalWindow.GetBuilder()
            .SetWindowRect(windowRect)
            .SetDepth(-1)
            .SetRenderWindow(() => {
                GUI.Label(new Rect(30, offset.Y, titleSize.W, titleSize.H), "市場拡大", "TitleLabel");
                GUI.Label(new Rect(offset.X, offset.Y + titleSize.H, captionSize.W, captionSize.H), "費用", "BoldOutLineText");
                GUI.Label(new Rect(offset.X + captionSize.W + 10, offset.Y + titleSize.H, contentSize.W, contentSize.H), selectedCity.市場拡大費用().ToString(), "PlainTextCenter");
            })
            .SetOnOk(() => {
                // The cost is deducted before 市場拡大 is called, so the clan pays the price shown in
                // the window even if the expansion changes what 市場拡大費用 would return.
                市場拡大SE.Play();
                selectedCity.DependentClan().Money -= selectedCity.市場拡大費用();
                int increasedSize = selectedCity.市場拡大();

                string alertContent = "";
                // The new size is read after the expansion, and the returned increase is shown
                // next to it, for example "5(+2)".
                alertContent += "市場の大きさが" + selectedCity.市場の大きさ + "(+" + increasedSize + ")になりました。";

                // 警告ダイアログ
                AlertWindow.GetBuilder()
                    .SetMessage(alertContent)
                    .SetDepth(-1)
                    .BuildAndRender();
            })
            .BuildAndRender();
    }

    /// <summary>
    /// 交易圏拡大コマンド
    /// </summary>
    private void On交易圏拡大()
    {
        // offset is a tenth of the width and a fifth of the height, (45, 90), so the title is 450
        // - 90 = 360 wide.
        var windowSize = new Size(450, 450);
        var windowRect = new Rect((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);

        var offset = new Point(windowSize.W / 10, windowSize.H / 5);
        var titleSize = new Size(windowSize.W - offset.X * 2, 40);
        var captionSize = new Size(100, 30);
        var nameSize = new Size(150, 30);
        var contentSize = new Size(80, 30);

        // A separate window object is created so the same ModalWindow can be handed both to this
        // builder and, as opener, to each row's confirm dialog.
        var opener = ((GameObject)Instantiate(dummyWindowPrefab)).AddComponent<ModalWindow>();

        ModalWindow.GetBuilder(opener)
            .SetWindowRect(windowRect)
            .SetDepth(-1)
            .SetIsRenderOkButton(false)
            .SetRenderWindow(() => {

                GUI.Label(new Rect(offset.X, offset.Y, titleSize.W, titleSize.H), "交易圏拡大", "TitleLabel");
                GUI.Label(new Rect(offset.X, offset.Y + titleSize.H, titleSize.W, 30), "どの都市に拡大しますか？", "PlainText");

                // キャプション部分
                GUI.Label(new Rect(offset.X, offset.Y + titleSize.H * 2, nameSize.W, nameSize.H), "都市名", "PlainText");
                GUI.Label(new Rect(offset.X + contentSize.W, offset.Y + titleSize.H * 2, captionSize.W, captionSize.H), "拡大度", "PlainTextCenter");
                GUI.Label(new Rect(offset.X + contentSize.W * 2, offset.Y + titleSize.H * 2, captionSize.W, captionSize.H), "費用", "PlainTextCenter");

                // Candidates are fetched on every OnGUI pass, so the list follows changes made by
                // a confirmed expansion.
                var 交易圏拡大候補 = selectedCity.TradeZoneCandidates();
                Point listPoint = new Point(offset.X, offset.Y + titleSize.H * 2 + captionSize.H);
                // Rows start at y = 90 + 80 + 30 = 200 and step by 30. The columns are name at 45,
                // level at 125, cost at 205 and the button at 285.
                交易圏拡大候補.ForEachWithIndex((candidate, i) => {
                    // 費用が足りない場合の文字列
                    string 費用が足りないメッセージ = (selectedCity.Is今月交易圏拡大コマンド実行後(candidate)) ? "今月はすでに実行済みです。" : string.Empty;
                    // The message collects both reasons the row's button is disabled: already run
                    // this month, and not enough money. When neither holds it stays empty and the
                    // row shows no tooltip.
                    if(selectedCity.DependentClan().IsNotEnoughMoney(selectedCity.交易圏拡大費用(candidate.Id))) {
                        費用が足りないメッセージ += "\n金が足りません";
                    }
                    // The same message is the tooltip of all three labels, so hovering anywhere on
                    // the row explains a disabled button in the label below.
                    GUI.Label(new Rect(listPoint.X, listPoint.Y + contentSize.H * i, nameSize.W, nameSize.H), new GUIContent(candidate.Name, 費用が足りないメッセージ), "PlainText");
                    GUI.Label(new Rect(listPoint.X + contentSize.W, listPoint.Y + contentSize.H * i, contentSize.W, contentSize.H), new GUIContent(selectedCity.GetTargetTradeZone(candidate.Id).ExperiencePoint.ToString(), 費用が足りないメッセージ), "PlainTextCenter");
                    GUI.Label(new Rect(listPoint.X + contentSize.W * 2, listPoint.Y + contentSize.H * i, contentSize.W, contentSize.H), new GUIContent(selectedCity.交易圏拡大費用(candidate.Id).ToString(), 費用が足りないメッセージ), "PlainTextCenter");
                    render交易圏拡大実行ボタン(contentSize, opener, listPoint, candidate, i);
                });

                // ツールチップ
                GUI.Label(new Rect(40, 350, windowSize.Width - 40, 60), GUI.tooltip, "PlainText");
            })
            .BuildAndRender();
    }

    /// <summary>
    /// Draws one candidate's execute button in the fourth column of row i. A confirmed click pays
    /// for the expansion, raises its experience and reports the result.
    /// </summary>
    private void render交易圏拡大実行ボタン(Size contentSize, ModalWindow opener, Point listPoint, City candidate, int i)
    {
        // Enabled only when both conditions that fill the row's tooltip are false.
        GUI.enabled = !selectedCity.Is今月交易圏拡大コマンド実行後(candidate) && selectedCity.DependentClan().IsEnoughMoney(selectedCity.交易圏拡大費用(candidate.Id));
        if(GUI.Button(new Rect(listPoint.X + contentSize.W * 3, listPoint.Y + contentSize.H * i, contentSize.W, contentSize.H), "実行")) {
            クリックSE.Play();

            // The cost is read when the button is clicked, and read again in the confirm callback
            // below.
            string message = candidate.Name + "(" + "費用：" + selectedCity.交易圏拡大費用(candidate.Id) + ")に拡大を図ります。よろしいですか？";

            ConfirmWindow.GetBuilder()
                .SetMessage(message)
                .SetDepth(-2)
                .SetOpener(opener)
                .SetOnOk(() => {
                    市場拡大SE.Play();
                    // Money is taken before 交易圏拡大 runs, so the price is the one shown for the
                    // expansion rather than one computed after it.
                    selectedCity.DependentClan().Money -= selectedCity.交易圏拡大費用(candidate.Id);
                    // 交易圏拡大
                    int increasedExperiencePoint = selectedCity.交易圏拡大(candidate.Id);
                    // The total experience is read after the increase, so an expansion that takes
                    // it to 100 or more reports the city as a new trade zone.
                    int experiencePoint = selectedCity.GetTargetTradeZone(candidate.Id).ExperiencePoint;

                    string alertContent = "";
                    alertContent += candidate.Name + "への交易圏拡大経験が" + increasedExperiencePoint + "上がりました。";
                    if(experiencePoint >= 100) {
                        alertContent += candidate.Name + "が新たな交易圏となりました！";
                    }

                    AlertWindow.GetBuilder()
                    .SetMessage(alertContent)
                    .SetDepth(-1)
                    .BuildAndRender();
                })
                .BuildAndRender();
        }
        // Restored after every row so the next row's labels and the tooltip label are not left
        // disabled.
        GUI.enabled = true;
    }

    /// <summary>
    /// 特産品開発コマンド
    /// </summary>
    private void On特産品開発()
    {
        var windowSize = new Size(400, 300);
        var windowRect = new Rect((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);

        // offset works out to (40, 60), and the slider spans the 320-wide title width.
        var offset = new Point(windowSize.W / 10, windowSize.H / 5);
        var titleSize = new Size(windowSize.W - offset.X * 2, 40);
        var captionSize = new Size(100, 30);
        var contentSize = new Size(120, 30);
        var sliderSize = new Size(titleSize.W, 30);
        var messageSize = new Size(220, 30);

        // 行と行の間
        int rowSpace = 10;

        // Kept as the opener of the confirm dialog below. The window is built with
        // SetIsDestroyMyselfOnOk(false), so pressing OK here does not remove it before the confirm
        // dialog appears.
        ModalWindow opener = ((GameObject)Instantiate(dummyWindowPrefab)).AddComponent<ModalWindow>();

        ModalWindow.GetBuilder(opener)
            .SetWindowRect(windowRect)
            .SetDepth(-1)
            .SetIsDestroyMyselfOnOk(false)
            .SetRenderWindow(() => {
                GUI.Label(new Rect(offset.X, offset.Y, titleSize.W, titleSize.H), "特産品開発", "TitleLabel");
                GUI.Label(new Rect(offset.X, offset.Y + titleSize.H, captionSize.W, captionSize.H), "現特産品", "BoldOutLineText");
                GUI.Label(new Rect(offset.X + captionSize.W, offset.Y + titleSize.H, contentSize.W, contentSize.H), selectedCity.GetSpecialty().Name + " 価値：" + selectedCity.GetSpecialty().Rank, "PlainTextCenter");

                // Status
                GUI.Label(new Rect(offset.X, rowSpace + offset.Y + titleSize.H + captionSize.H, captionSize.W, captionSize.H), "費用", "BoldOutLineText");
                // The cost shown is the value the slider below stored on the previous pass. The
                // slider gets the cost divided by 費用間隔 with integer division, is limited to 1 to
                // 5, and its result is truncated to an int and multiplied back. A cost of 3
                // intervals puts the thumb at 3; dragging to 4.7 stores 4 intervals.
                GUI.Label(new Rect(offset.X + captionSize.W, rowSpace + offset.Y + titleSize.H + captionSize.H, contentSize.W, contentSize.H), 特産品開発費用_画面用.ToString(), "PlainTextCenter");

                // スライダー
                特産品開発費用_画面用 = (int)GUI.HorizontalSlider(new Rect(offset.X, rowSpace * 2 + offset.Y + titleSize.H + captionSize.H * 2, sliderSize.W, sliderSize.H), 特産品開発費用_画面用 / 特産品開発Command.費用間隔, 1f, 5f) * 特産品開発Command.費用間隔;

                // お金が足りないメッセージ
                if(selectedCity.DependentClan().Money < 特産品開発費用_画面用) {
                    // This is only a live hint; the OnCheck callback below is what blocks the
                    // command.
                    GUI.Label(new Rect(offset.X, rowSpace + offset.Y + titleSize.H + captionSize.H * 2 + sliderSize.H, messageSize.W, messageSize.H), "お金が足りません。", "PlainText");
                }
            })
            .SetOnCheck(() => {
                // お金が足りないのなら処理しない
                if(selectedCity.DependentClan().Money < 特産品開発費用_画面用) {
                    // Returning false after this alert stops the OK step, so no confirm dialog
                    // opens and no money is spent.
                    AlertWindow.GetBuilder()
                        .SetMessage("お金が足りません。")
                        .SetDepth(-2)
                        .BuildAndRender();

                    return false;
                }

                return true;
            })
            .SetOnOk(() => {
                // The field is read again inside the confirm callback, so the amount charged and
                // passed to 特産品開発 is the slider's value at the moment the confirm dialog's OK is
                // pressed.
                ConfirmWindow.GetBuilder()
                    .SetMessage("よろしいですか？")
                    .SetDepth(-2)
                    .SetOpener(opener)
                    .SetOnOk(() => {
                        // お金を減らす
                        selectedCity.DependentClan().Money -= 特産品開発費用_画面用;

                        // 特産品開発コマンド
                        selectedCity.特産品開発(特産品開発費用_画面用);

                        // Money is reduced before 特産品開発 is called, and the alert only reports the
                        // delay; the result of the development is not shown here.
                        AlertWindow.GetBuilder()
                            .SetMessage("開発完了は半年後です。")
                            .SetDepth(-1)
                            .BuildAndRender();
                    })
                    .BuildAndRender();
            })
            .BuildAndRender();
    }
}
