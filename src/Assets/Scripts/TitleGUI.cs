/*
 * Drives the title screen: a background, a logo and three image buttons for new game, load and
 * quit, with angel images beside whichever button the mouse is over. TemplateStart computes the
 * layout once and clears the model stores, and TemplateOnGUI draws the screen and handles clicks.
 * Starting a game opens a scenario window, then a clan window, then a confirmation and an alert,
 * and finally loads the Landesherr scene. Load adds the load scene on top, and quit sets a flag
 * that TemplateUpdate acts on.
 */
using UnityEngine;

public class TitleGUI : ApplicationGUI {
    /// <summary>
    /// ロゴ
    /// </summary>
    public Texture2D logo;
    /// <summary>
    /// 背景
    /// </summary>
    public Texture2D bg;
    /// <summary>
    /// ゲームスタートのボタンUI
    /// </summary>
    public Texture2D startButton;
    /// <summary>
    /// ロードのボタンUI
    /// </summary>
    public Texture2D loadButton;
    /// <summary>
    /// ゲーム終了のボタンUI
    /// </summary>
    public Texture2D quitButton;
    /// <summary>
    /// 右向きの天使
    /// </summary>
    public Texture2D angelRight;
    /// <summary>
    /// 左向きの天使
    /// </summary>
    public Texture2D angelLeft;

    /// <summary>
    /// Set by the quit button during OnGUI and acted on in TemplateUpdate.
    /// </summary>
    private bool isQuit = false;

    private Rect bgRect;
    private Rect logoRect;
    private Rect startRect;
    private Rect loadRect;
    private Rect quitRect;
    private bool isOnMouseOverStartButton = false;
    private bool isOnMouseOverLoadButton = false;
    private bool isOnMouseOverQuitButton = false;

    /// <summary>
    /// The current page of the scenario list, starting at 1. It lives in a field so the pager's
    /// changes survive from one GUI pass to the next.
    /// </summary>
    private int page;
    private Point buttonMargin = new Point(0, 20);

    /// <summary>
    /// 起動時
    ///
    /// NOTE: Awake で実行するとLoadLevelAdditiveが効かなくなる
    /// </summary>
    override protected void TemplateStart() {
        bgRect = new Rect(0, 0, 1024, 768);
        // The logo and buttons are centred using integer division on the texture sizes: a
        // 200-pixel button on a 1024-pixel screen gets x = 412.
        logoRect = new Rect((Screen.width - logo.width) / 2, 100, logo.width, logo.height);
        startRect = new Rect((Screen.width - startButton.width) / 2, 350, startButton.width, startButton.height);
        loadRect = new Rect((Screen.width - loadButton.width) / 2, startRect.y + startRect.height, loadButton.width, loadButton.height);
        quitRect = new Rect((Screen.width - quitButton.width) / 2, loadRect.y + loadRect.height, quitButton.width, quitButton.height);
        page = 1;

        ClearModelData();
    }

    /// <summary>
    /// Empties twelve model stores.
    /// </summary>
    private static void ClearModelData() {
        Army.ClearData();
        Clan.ClearData();
        Highway.ClearData();
        History.ClearData();
        Message.ClearData();
        Person.ClearData();
        Position.ClearData();
        Siege.ClearData();
        Specialty.ClearData();
        TradeZone.ClearData();
        Unit.ClearData();
        FieldOperation.ClearData();
    }

    /// <summary>
    /// 更新時
    /// </summary>
    override protected void TemplateUpdate() {
        if (isQuit) {
            // Runs on each update while the flag is set; Application.Quit has no effect in the
            // editor.
            Application.Quit();
        }
    }

    /// <summary>
    /// 描画
    /// </summary>
    override protected void TemplateOnGUI() {
        // The background rect is fixed at 1024 by 768, whatever the screen size.
        GUI.Box(bgRect, bg, string.Empty);

        GUI.Box(logoRect, logo, string.Empty);

        // The hover flags are recomputed from the mouse position on every GUI event and decide
        // whether the angels are drawn in this pass.
        if (startRect.Contains(Event.current.mousePosition)) {
            isOnMouseOverStartButton = true;
        }
        if (!startRect.Contains(Event.current.mousePosition)) {
            isOnMouseOverStartButton = false;
        }
        if (loadRect.Contains(Event.current.mousePosition)) {
            isOnMouseOverLoadButton = true;
        }
        if (!loadRect.Contains(Event.current.mousePosition)) {
            isOnMouseOverLoadButton = false;
        }
        if (quitRect.Contains(Event.current.mousePosition)) {
            isOnMouseOverQuitButton = true;
        }
        if (!quitRect.Contains(Event.current.mousePosition)) {
            isOnMouseOverQuitButton = false;
        }

        if (isOnMouseOverStartButton) {
            // The right-facing angel sits flush against the button's left edge and the left-facing
            // one against its right edge, so both face the button.
            GUI.Label(new Rect(startRect.x - angelRight.width, startRect.y, angelRight.width, angelRight.height), angelRight);
        }
        if (GUI.Button(startRect, startButton, string.Empty)) {
            シナリオ選択画面();
        }
        if (isOnMouseOverStartButton) {
            GUI.Label(new Rect(startRect.x + startRect.width, startRect.y, angelLeft.width, angelLeft.height), angelLeft);
        }

        if (isOnMouseOverLoadButton) {
            GUI.Label(new Rect(loadRect.x - angelRight.width, loadRect.y, angelRight.width, angelRight.height), angelRight);
        }
        if (GUI.Button(loadRect, loadButton, string.Empty)) {
            // Additive loading keeps this scene's objects alive while the load scene is added.
            Application.LoadLevelAdditive("load");
        }
        if (isOnMouseOverLoadButton) {
            GUI.Label(new Rect(loadRect.x + loadRect.width, loadRect.y, angelLeft.width, angelLeft.height), angelLeft);
        }

        if (isOnMouseOverQuitButton) {
            GUI.Label(new Rect(quitRect.x - angelRight.width, quitRect.y, angelRight.width, angelRight.height), angelRight);
        }
        if (GUI.Button(quitRect, quitButton, string.Empty)) {
            isQuit = true;
        }
        if (isOnMouseOverQuitButton) {
            GUI.Label(new Rect(quitRect.x + quitRect.width, quitRect.y, angelLeft.width, angelLeft.height), angelLeft);
        }
    }

    void シナリオ選択画面() {
        var windowSize = new Size(500, 400);
        var modalWindow = new Rect(
            (Screen.width - windowSize.W) / 2f,
            (Screen.height - windowSize.H) / 2f,
            windowSize.W,
            windowSize.H
        );
        var offset = new Point(50, 80);
        var captionSize = new Size(100, 30);

        // Read once when the window opens; the list is not refreshed while the window stays open.
        var scenarioDirectoryNames = InitializeDataSerializer.GetScenarioDirectories();
        ModalWindow.GetBuilder().SetDepth(-1).SetIsRenderOkButton(false).SetWindowRect(modalWindow)
        .SetRenderWindow(() => {

            var label = new Rect(offset.X, offset.Y, 200, 40);
            GUI.BeginGroup(label);
            //text
            GUI.Label(new Rect(0, 0, label.width, label.height), "シナリオ選択", "TitleLabel");
            GUI.EndGroup();
            // Rebuilt on each GUI pass from the page field, with five names per page.
            var paginator = new Paginator<string>(scenarioDirectoryNames, 5, page);
            var scenarioListRect = new Rect(label.x, label.y + label.height, windowSize.Width, 160);
            GUI.BeginGroup(scenarioListRect);
            paginator.GetPaginatedData().ForEachWithIndex((name, i) => {
                // The scenario number is the text between the first and second underscore, so a
                // name such as a_12 gives 12. A name with no underscore throws here.
                var num = name.Split('_')[1];
                // The scenario info is deserialised again for each visible row on every GUI pass.
                var scenarioInfo = InitializeDataSerializer.DeserializeScenarioInfoXML(num.ToInt());

                // Rows are 30 pixels apart, so five rows take 150 of the 160-pixel list area.
                GUI.Label(new Rect(0, i * 30, captionSize.Width, captionSize.Height), "シナリオ" + num, "PlainText");
                GUI.Label(new Rect(captionSize.Width, i * 30, 200, captionSize.Height), scenarioInfo.Title, "PlainText");
                if (GUI.Button(new Rect(captionSize.Width + 200, i * 30, 80, 30), "選択")) {
                    // Loads the scenario's model data before the clan window opens, because that
                    // window lists Clan.All.
                    Initialization.InitializeModelDataFromStart(num.ToInt());
                    勢力選択画面();
                }
            });
            GUI.EndGroup();

            // page is passed by ref so the pager can change which page the next pass shows.
            RenderPager(new Point(scenarioListRect.x + 200, scenarioListRect.y + scenarioListRect.height), paginator, ref page);
        }).BuildAndRender();
    }

    void 勢力選択画面() {
        var windowSize = new Size(800, 400);
        var modalWindow = new Rect(
            (Screen.width - windowSize.W) / 2f,
            (Screen.height - windowSize.H) / 2f,
            windowSize.W,
            windowSize.H
        );
        var offset = new Point(80, 80);
        var captionSize = new Size(100, 30);

        // Depth -2 is one below the scenario window; the confirmation and the alert below take -3
        // and -4.
        ModalWindow.GetBuilder().SetDepth(-2).SetIsRenderOkButton(false).SetWindowRect(modalWindow).SetRenderWindow(() => {
            var label = new Rect(offset.X, offset.Y, 800, 40);
            GUI.BeginGroup(label);
            //text
            GUI.Label(new Rect(0, 0, label.width, label.height), "プレイする勢力を選んでください", "PlainText");
            GUI.EndGroup();

            var labelContainer = new Rect(label.x, label.y + label.height, windowSize.W, captionSize.H);
            GUI.BeginGroup(labelContainer);
            GUI.Label(new Rect(0 * captionSize.W, 0, captionSize.W, captionSize.H), "勢力名", "BoldOutLineText");
            GUI.Label(new Rect(1 * captionSize.W, 0, captionSize.W, captionSize.H), "拠点数", "BoldOutLineText");
            GUI.Label(new Rect(2 * captionSize.W, 0, captionSize.W, captionSize.H), "金", "BoldOutLineText");
            GUI.Label(new Rect(3 * captionSize.W, 0, captionSize.W, captionSize.H), "総兵士数", "BoldOutLineText");
            GUI.Label(new Rect(4 * captionSize.W, 0, captionSize.W, captionSize.H), "内騎士数", "BoldOutLineText");
            GUI.Label(new Rect(5 * captionSize.W, 0, captionSize.W, captionSize.H), "内市民兵数", "BoldOutLineText");
            GUI.EndGroup();

            // The list group starts 10 pixels below the header row and is six caption heights
            // tall. Rows inside it start one caption height down, so row i sits at 30 + 30 * i.
            var clanListRect = new Rect(labelContainer.x, labelContainer.y + 10, windowSize.W, captionSize.H * 6);
            GUI.BeginGroup(clanListRect);
            Clan.All.ForEachWithIndex((clan, i) => {
                GUI.Label(new Rect(0, captionSize.H + captionSize.H * i, captionSize.W, captionSize.H), clan.Lord().Name, "PlainText");
                GUI.Label(new Rect(captionSize.W, captionSize.H + captionSize.H * i, captionSize.W, captionSize.H), clan.Territories().Count.ToString(), "PlainText");
                GUI.Label(new Rect(captionSize.W * 2, captionSize.H + captionSize.H * i, captionSize.W, captionSize.H), clan.Money.ToString(), "PlainText");
                GUI.Label(new Rect(captionSize.W * 3, captionSize.H + captionSize.H * i, captionSize.W, captionSize.H), clan.Get総兵士数().ToString(), "PlainText");
                GUI.Label(new Rect(captionSize.W * 4, captionSize.H + captionSize.H * i, captionSize.W, captionSize.H), clan.Get総騎士数().ToString(), "PlainText");
                GUI.Label(new Rect(captionSize.W * 5, captionSize.H + captionSize.H * i, captionSize.W, captionSize.H), clan.Get総民兵数().ToString(), "PlainText");
                // The select button follows the six 100-pixel data columns, at x = 600.
                if (GUI.Button(new Rect(captionSize.W * 6, captionSize.H + captionSize.H * i, 80, 30), "選択")) {
                    ConfirmWindow.GetBuilder().SetDepth(-3).SetMessage("この勢力でよろしいですか？").SetOnOk(() => {
                        Global.SetPlayer(clan);

                        AlertWindow.GetBuilder().SetDepth(-4).SetMessage("それではゲームを開始します。").SetOnOk(() => {
                            // Clearing any loaded snapshot makes SaveLoadUtils.IsLoaded report
                            // false and GetLoadDatum return null until another load.
                            SaveLoadUtils.ClearLoadDatum();
                            GUIManager.DestroyAll();
                            NowLoadingGUI.Load("Landesherr");
                        }).BuildAndRender();

                    }).BuildAndRender();
                }
            });
            GUI.EndGroup();
        }).BuildAndRender();
    }
}
