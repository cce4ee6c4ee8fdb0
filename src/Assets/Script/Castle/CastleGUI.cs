/*
 * Shows a detail window for a castle the player clicks, and adds command buttons when that castle
 * is the player's territory. A click picks the castle by this object's name and clears the flag,
 * so the next OnGUI pass builds exactly one window whose render callback draws the details and,
 * for the player's own territory, the commands. Each command opens a centred modal window at depth
 * -1. Confirm handlers spend the clan's money and then change the castle. Sound effects are looked
 * up from scene objects when the component wakes and are shared by all the handlers.
 */
using UnityEngine;
using System.Collections.Generic;


public class CastleGUI : ApplicationGUI {
    // skin
    public GUISkin customSkin;
    // prefabs
    public GameObject dummyWindowPrefab;
    // SE
    AudioSource クリックSE;
    /// <summary>
    /// Each sound handle is filled in TemplateAwake only while it is still null.
    /// </summary>
    AudioSource 開墾SE;
    AudioSource 技術開発導入SE;
    // data
    List<Castle> castles;
    /// <summary>
    /// Set by a click. It stays null until then, so OnGUI draws nothing before the first selection.
    /// </summary>
    Castle selectedCastle;

    /// <summary>
    /// Filled in TemplateStart. For example, the height is 230 + 160 = 390.
    /// </summary>
    Rect bgRect;
    Rect detailRect, commandsRect;

    /// <summary>
    /// Guards against building a new window on every OnGUI call. A click resets it to false.
    /// </summary>
    bool renderedDetail;
    /// <summary>
    /// Chosen knight cost, kept as a field so the slider value survives between frames and between
    /// openings of the window. The slider holds it to multiples of 100, from 100 to 1000.
    /// </summary>
    float 騎士育成費用_画面用 = 100F;

    /// <summary>
    /// Each lookup uses GameObject.Find by the object's name, so an object with that name and an
    /// AudioSource must exist in the scene.
    /// </summary>
    protected override void TemplateAwake() {
        if (クリックSE == null) {
            クリックSE = GameObject.Find("クリック").GetComponent<AudioSource>();
        }
        if (開墾SE == null) {
            開墾SE = GameObject.Find("開墾").GetComponent<AudioSource>();
        }
        if (技術開発導入SE == null) {
            技術開発導入SE = GameObject.Find("技術開発導入").GetComponent<AudioSource>();
        }
    }

    /// <summary>
    /// Anchors the window at a quarter of the screen size, 450 wide. The commands area starts 10
    /// below the 230-high detail area, at y = 240.
    /// </summary>
    protected override void TemplateStart() {
        castles = Castle.Castles;

        bgRect = new Rect(Screen.width / 4, Screen.height / 4, 450, 0);

        detailRect = new Rect(0, 0, bgRect.width, 230);
        commandsRect = new Rect(0, detailRect.height + 10, detailRect.width, 160);

        bgRect.height = detailRect.height + commandsRect.height;
    }

    /// <summary>
    /// Ignored while a position is being chosen. Otherwise every open GUI window is closed and the
    /// flag is reset, so the next OnGUI renders fresh details for the new castle.
    /// </summary>
    protected override void TemplateOnMouseUpAsButton() {
        if (PositionChoiceManager.IsChoiceMode()) {
            return;
        }
        if (name == null) {
            return;
        }
        // The castle is found from the name of the clicked object.
        selectedCastle = Position.FindByObjectName<Castle>(name);
        GUIManager.DestroyAll();
        renderedDetail = false;
    }

    /// <summary>
    /// Builds the detail window once per selection. The builder is given a callback rather than
    /// drawn content, so the flag only stops repeated builds.
    /// </summary>
    protected override void TemplateOnGUI() {
        // after point choice
        if (PositionChoiceManager.IsChoiceMode()) {
            return;
        }
        // custom skin
        GUI.skin = customSkin;
        // if not castle, continue
        if (selectedCastle == null) {
            return;
        }
        // if already rendered window, continue
        if (renderedDetail) {
            return;
        }
        // rendered detail
        NormalWindow.GetBuilder().
            SetWindowRect(bgRect).
            SetRenderWindow(() => {
            OnDetailAndCommands();
        }).
        BuildAndRender();
        renderedDetail = true;
    }

    /// <summary>
    /// Other clans' castles get the details only. The player's own territory also gets the command
    /// row.
    /// </summary>
    void OnDetailAndCommands() {
        // 共通で配置する
        OnDetail();

        // show detail only
        if (!Global.Player.IsTerritory(selectedCastle)) {
            return;
        }
        //領地のみ、御用聞きあり
        OnCommands();
    }

    /// <summary>
    /// Rows are 40 apart, starting at y = 80. In each row the first caption sits at x = 40, its
    /// value at 150, the second caption at 220 and the second value at 330. These come from adding
    /// the caption and content widths plus 10-pixel gaps.
    /// </summary>
    void OnDetail() {
        Point pos = new Point(40, 40 * 2);
        int space = 40;
        int offsetX = 10;
        Size captionSize = new Size(100, 30);
        Size contentSize = new Size(60, 30);
        // All the coordinates below are relative to detailRect.
        GUI.BeginGroup(detailRect);

        // title
        GUI.Label(new Rect(0, pos.Y, detailRect.width, captionSize.Height), selectedCastle.DependentClan().Lord().Name + "領　" + selectedCastle.Name + "（荘園）", "PlainTextCenter");
        // content
        var captionLeftRect1 = new Rect(pos.X, pos.Y + space, captionSize.W, captionSize.H);
        GUI.Box(new Rect(captionLeftRect1), "人口", "BoldOutLineText");
        GUI.Box(new Rect(captionLeftRect1.x + captionSize.W + offsetX, captionLeftRect1.y, contentSize.W, contentSize.H), selectedCastle.人口 + "人", "PlainTextCenter");

        GUI.Box(new Rect(captionLeftRect1.x + captionSize.W + contentSize.W + offsetX * 2, captionLeftRect1.y, captionSize.W, captionSize.H), "農場の広さ", "BoldOutLineText");
        GUI.Box(new Rect(captionLeftRect1.x + captionSize.W * 2 + contentSize.W + offsetX * 3, captionLeftRect1.y, contentSize.W, contentSize.H), selectedCastle.農場の広さ + "/" + selectedCastle.農場の広さ最大値, "PlainTextCenter");

        // content 2
        var captionLeftRect2 = new Rect(pos.X, pos.Y + space * 2, captionSize.W, captionSize.H);
        GUI.Box(new Rect(captionLeftRect2), "総騎士数", "BoldOutLineText");
        GUI.Box(new Rect(captionLeftRect2.x + captionSize.W + offsetX, captionLeftRect2.y, contentSize.W, contentSize.H), selectedCastle.攻撃用兵士数.ToString(), "PlainTextCenter");

        GUI.Box(new Rect(captionLeftRect2.x + captionSize.W + contentSize.W + offsetX * 2, captionLeftRect2.y, captionSize.W, captionSize.H), "包囲必要人数", "BoldOutLineText");
        GUI.Box(new Rect(captionLeftRect2.x + captionSize.W * 2 + contentSize.W + offsetX * 3, captionLeftRect2.y, contentSize.W, contentSize.H), selectedCastle.包囲必要人数.ToString(), "PlainTextCenter");

        // Buttons
        GUI.BeginGroup(new Rect(pos.X, pos.Y + space * 3, 160, 30));
        var buttonRect = new Rect(0, 0, 160, 30);
        if (GUI.Button(buttonRect, "技術導入状況")) {
            クリックSE.Play();
            OnTechnologyImportationStatus();
        }
        // Closes the button group first and then the detail group. Begin and end calls must pair
        // up in this order.
        GUI.EndGroup();
        GUI.EndGroup();
    }

    /// <summary>
    /// Opens a read-only modal with no OK button. It lists the castle's imported technologies three
    /// to a row, in cells 100 by 30.
    /// </summary>
    void OnTechnologyImportationStatus() {
        Size windowSize = new Size(400, 300);
        Rect windowRect = new Rect((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);
        Point offset = new Point(40, 40 + 10);
        Size captionSize = new Size(100, 30);

        ModalWindow.GetBuilder(null).
            SetDepth(-1).
            SetWindowRect(windowRect).
            SetIsRenderOkButton(false).
            SetRenderWindow(() => {
            GUI.BeginGroup(new Rect(offset.X, offset.Y, windowSize.W, windowSize.H));
            GUI.Label(new Rect(0, 0, captionSize.W, captionSize.H), "導入済技術", "BoldOutLineText");
            GUI.BeginGroup(new Rect(0, captionSize.H, 400, 250));
            selectedCastle.Get導入済技術().ForEachWithIndex((technology, i) => {
                // The index gives the column (i % 3) and the row (i / 3). For example, i = 4 lands
                // at x = 100, y = 30.
                GUI.Label(new Rect(captionSize.W * (i % 3), captionSize.H * (i / 3), captionSize.W, captionSize.H), technology.Name, "PlainText");
            });
            GUI.EndGroup();
            GUI.EndGroup();
        }).
        BuildAndRender();
    }

    /// <summary>
    /// Buttons sit at x = 40, 170 and 300. Each button carries its tooltip in a GUIContent, and the
    /// label at the bottom shows GUI.tooltip for the control under the mouse.
    /// </summary>
    void OnCommands() {
        Point pos = new Point(40, 0);
        int space = 10;
        Size buttonSize = new Size(120, 40);

        GUI.BeginGroup(commandsRect);

        //コマンド関連
        //騎士育成
        GUI.enabled = selectedCastle.CanUse(CastleCommand.Commands.騎士育成);
        if (GUI.Button(new Rect(pos.X, 0, buttonSize.W, buttonSize.H), new GUIContent("騎士育成", selectedCastle.GetTooltipString(CastleCommand.Commands.騎士育成)))) {
            クリックSE.Play();
            On騎士育成();
        }
        GUI.enabled = true;
        //開墾
        GUI.enabled = selectedCastle.CanUse(CastleCommand.Commands.開墾);
        if (GUI.Button(new Rect(pos.X + buttonSize.W + space, 0, buttonSize.W, buttonSize.H), new GUIContent("開墾", selectedCastle.GetTooltipString(CastleCommand.Commands.開墾)))) {
            クリックSE.Play();
            On開墾();
        }
        GUI.enabled = true;
        //技術導入
        var technologyRect = new Rect(pos.X + (buttonSize.W + space) * 2, 0, buttonSize.W, buttonSize.H);
        // Unlike the other two commands, this button is never disabled.
        if (GUI.Button(technologyRect, "技術導入")) {
            クリックSE.Play();
            On技術導入();
        }
        GUI.Label(new Rect(pos.X, buttonSize.H + 10, bgRect.width - 80, 60), GUI.tooltip, "PlainText");
        GUI.EndGroup();
    }

    /// <summary>
    /// Shows the cost in a modal window. On OK it plays the sound, charges the clan, expands the
    /// farm, and reports the new size and the gain.
    /// </summary>
    void On開墾() {
        // window
        Size windowSize = new Size(300, 200);
        Point offset = new Point(40, 40);
        Size titleSize = new Size(windowSize.Width - offset.X * 2, 40);
        Size captionSize = new Size(100, 30);
        Size contentSize = new Size(60, 30);

        Rect windowRect = new Rect((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);
        ModalWindow.GetBuilder(null).
            SetWindowRect(windowRect).
            SetDepth(-1).
            SetRenderWindow(() => {
            GUI.Label(new Rect(offset.X, offset.Y, titleSize.W, titleSize.H), "開墾", "TitleLabel");
            GUI.Label(new Rect(offset.X, offset.Y + titleSize.H, captionSize.W, captionSize.H), "費用", "BoldOutLineText");
            GUI.Label(new Rect(offset.X + captionSize.W + 10, offset.Y + titleSize.H, contentSize.W, contentSize.H), selectedCastle.開墾費用().ToString(), "PlainTextCenter");
        }).
        SetOnOk(() => {
            開墾SE.Play();
            // Reads the cost before 開墾 is called, so the charge uses the value shown in the
            // window.
            selectedCastle.DependentClan().SpendMoney(selectedCastle.開墾費用());
            // The return value is the increase that the message shows next to the new 農場の広さ.
            int advance = selectedCastle.開墾();
            string message = "農場の広さが" + selectedCastle.農場の広さ + "(+" + advance + ")になりました。";
            AlertWindow.GetBuilder().SetMessage(message).
                SetDepth(-1).
                BuildAndRender();
        }).
        BuildAndRender();
    }

    /// <summary>
    /// Shows every castle technology in a paged table. The layout is a title, a header row, five
    /// rows per page, a pager and a tooltip area.
    /// </summary>
    void On技術導入() {
        Size windowSize = new Size(600, 550);
        // With a 600 by 550 window, the offset is (60, 110).
        Point offset = new Point(windowSize.W / 10, windowSize.H / 5);
        Size titleSize = new Size(windowSize.Width - offset.X * 2, 40);
        Size captionSize = new Size(100, 30);
        Size contentSize = new Size(100, 30);
        int rowSizeH = 40;
        int colSpace = 10;
        // This local is captured by the render callback. Changing it inside the callback changes
        // which page is built on the next render pass.
        int currentPage = 1;

        Rect windowRect = new Rect((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);
        ModalWindow.GetBuilder(null).SetWindowRect(windowRect).
            SetIsRenderOkButton(false).
            SetDepth(-1).
            SetRenderWindow(() => {
            Rect titleRect = new Rect(offset.X, offset.Y, titleSize.W, titleSize.H);
            GUI.Label(titleRect, "技術導入", "TitleLabel");
            Rect captionRect = new Rect(titleRect.x, titleRect.y + titleRect.height + rowSizeH, (captionSize.W + colSpace) * 4 + colSpace, captionSize.H);
            GUI.BeginGroup(captionRect);
            GUI.Label(new Rect(0, 0, captionSize.W, captionSize.H), "技術名", "BoldOutLineText");
            GUI.Label(new Rect(captionSize.W + colSpace, 0, captionSize.W, captionSize.H), "導入費用", "BoldOutLineText");
            GUI.Label(new Rect((captionSize.W + colSpace) * 2, 0, captionSize.W, captionSize.H), "導入期間", "BoldOutLineText");
            GUI.Label(new Rect((captionSize.W + colSpace) * 3, 0, captionSize.W, captionSize.H), "Status", "BoldOutLineText");
            GUI.EndGroup();
            int pageSize = 5;
            // A new paginator is made on every render, so it always reflects the latest
            // currentPage and the latest technology list.
            var paginator = new Paginator<CastleImportationTechnology>(Technology.CastleImportationTechnologies, pageSize, currentPage);
            // Five rows of 30 give a height of 150. With the header at y = 190, the rows span 220
            // to 370.
            Rect contentRect = new Rect(captionRect.x, captionRect.y + captionRect.height, (captionSize.W + colSpace) * 4 + colSpace, captionSize.H * 5);
            GUI.BeginGroup(contentRect);
            paginator.GetPaginatedData().ForEachWithIndex((technology, i) => {
                // All three text cells carry the same tooltip: the effect plus the extra import
                // condition.
                GUI.Label(new Rect(0, captionSize.H * i, captionSize.W, captionSize.H), new GUIContent(technology.Name, technology.Effect + "\n導入追加条件：" + technology.ImportationConditionDescription()), "PlainTextCenter");
                GUI.Label(new Rect(captionSize.W + colSpace, captionSize.H * i, captionSize.W, captionSize.H), new GUIContent(technology.導入費用.ToString(), technology.Effect + "\n導入追加条件：" + technology.ImportationConditionDescription()), "PlainTextCenter");
                GUI.Label(new Rect((captionSize.W + colSpace) * 2, captionSize.H * i, captionSize.W, captionSize.H), new GUIContent(technology.導入期間 + "ヶ月", technology.Effect + "\n導入追加条件：" + technology.ImportationConditionDescription()), "PlainTextCenter");
                // The status cell is drawn by the technology's import view, which is given the
                // castle and both sound effects.
                TechnologyImportationView.Create(new Rect((contentSize.W + colSpace) * 3 , captionSize.H * i, contentSize.W, contentSize.H), technology, selectedCastle).RenderImportationState(技術開発導入SE, クリックSE);
            });
            GUI.EndGroup();
            // The pager is right-aligned 60 from the window edge (x = 360) and sits just below the
            // rows (y = 370).
            Rect paginatorRect = new Rect(windowSize.W - 180 - offset.X, contentRect.y + contentRect.height, 180, captionSize.H);
            GUI.BeginGroup(paginatorRect);
            GUI.Label(new Rect(0, 0, 40, 30), "page", "PlainText");
            GUI.Label(new Rect(40, 0, 40, 30), paginator.Page.ToString(), "PlainText");
            // The previous and next buttons are disabled at the first and last page. GUI.enabled
            // is reset after each one.
            GUI.enabled = paginator.hasPreviousPage();
            if (GUI.Button(new Rect(80, 0, 50, 30), "<")) {
                currentPage--;
            }
            GUI.enabled = true;
            GUI.enabled = paginator.hasNextPage();
            if (GUI.Button(new Rect(130, 0, 50, 30), ">")) {
                currentPage++;
            }
            GUI.enabled = true;
            GUI.EndGroup();
            // The tooltip area starts at y = 370 + 30 - 10 = 390.
            GUI.Label(new Rect(captionRect.x, paginatorRect.y + paginatorRect.height - 10, windowSize.W, 90), GUI.tooltip, "PlainText");
        }).BuildAndRender();
    }

    /// <summary>
    /// Lets the player pick a cost with a slider and warns when money is short. A check step blocks
    /// the order with an alert, and OK charges the clan and starts training for that amount.
    /// </summary>
    void On騎士育成() {
        // window
        Size windowSize = new Size(400, 300);
        Rect windowRect = new Rect((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);
        Point offset = new Point(windowSize.W / 10, windowSize.H / 5);
        Size titleSize = new Size(windowSize.W - offset.X * 2, 40);
        Size captionSize = new Size(100, 30);
        Size contentSize = new Size(120, 30);
        Size sliderSize = new Size(titleSize.W, 30);
        Size messageSize = new Size(220, 30);
        int rowSizeH = 40;
        // draw window
        ModalWindow.GetBuilder(null).SetWindowRect(windowRect).
        SetDepth(-1).
        SetRenderWindow(() => {
            GUI.Label(new Rect(offset.X, offset.Y, titleSize.W, titleSize.H), "騎士育成", "TitleLabel");
            GUI.Label(new Rect(offset.X, offset.Y + rowSizeH, captionSize.W, captionSize.H), "費用", "BoldOutLineText");
            GUI.Label(new Rect(offset.X + captionSize.W, offset.Y + rowSizeH, contentSize.W, contentSize.H), 騎士育成費用_画面用.ToString(), "PlainText");
            // The slider works in hundreds over 1 to 10. The result is cut to a whole number and
            // multiplied back by 100. For example, dragging to 3.7 gives 3, so the cost becomes
            // 300.
            騎士育成費用_画面用 = (int)GUI.HorizontalSlider(new Rect(offset.X, offset.Y + rowSizeH * 2, sliderSize.W, sliderSize.H), 騎士育成費用_画面用 / 100, 1, 10) * 100;
            // Only a warning in the window. The check callback is what actually refuses the order.
            if (selectedCastle.DependentClan().IsNotEnoughMoney((int)騎士育成費用_画面用)) {
                GUI.Label(new Rect(offset.X, offset.Y + rowSizeH * 3, messageSize.W, messageSize.H), "お金が足りません。", "PlainText");
            }
        }).
        SetOnCheck(() => {
            Debug.Log(selectedCastle.DependentClan().IsNotEnoughMoney((int)騎士育成費用_画面用));
            // Shows the alert at depth -2, one step past the modal's -1, and returns false.
            if (selectedCastle.DependentClan().IsNotEnoughMoney((int)騎士育成費用_画面用)) {
                AlertWindow.GetBuilder().
                    SetMessage("お金が足りません。").
                    SetDepth(-2).
                    BuildAndRender();
                return false;
            }
            return true;
        }).
        SetOnOk(() => {
            // The same truncated amount is charged and then passed to 騎士育成開始.
            selectedCastle.DependentClan().SpendMoney((int)騎士育成費用_画面用);
            selectedCastle.騎士育成開始((int)騎士育成費用_画面用);
            AlertWindow.GetBuilder().
                SetMessage("育成終了は半年後です。").
                SetDepth(-1).
                BuildAndRender();
        }).
        BuildAndRender();
    }
}
