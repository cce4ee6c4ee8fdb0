/*
 * Draws a status strip for the player's clan and a two-column button menu on every GUI pass, and
 * opens pop-up windows that list clans, marching armies and positions. TemplateOnGUI applies the
 * skin, then calls RenderInformation and then RenderButtons. The list buttons hand NormalWindow a
 * drawing lambda that reads Global, Army, Clan and Position data each time it runs. Three
 * isRendered flags are shared between the buttons and the close callbacks so each list has at most
 * one window open. The clan list leads to a detail window, which leads to a technology window, and
 * every button plays クリックSE, so TemplateAwake must set it first.
 */
using UnityEngine;
using System;

public class ClanInformation : ApplicationGUI {

  //inspector上から設定
  public GUISkin skin;
  public Texture2D bg;

  /// <summary>
  /// Shared click sound for every button in this class; it is filled in TemplateAwake and is not
  /// null-checked where it is played.
  /// </summary>
  private AudioSource クリックSE;

  //内部で利用する変数
  private bool isClickedInformation;
  /// <summary>
  /// Toggled by the "機能" button; while true, the Save, Load and title buttons are drawn under it.
  /// </summary>
  private bool isClickedSystem;
  /// <summary>
  /// Each isRendered flag is set when its list window is built and cleared by that window's
  /// SetOnClose callback. Until it is cleared, clicking the same button again only plays the sound
  /// and does not build a second window.
  /// </summary>
  private bool isRendered勢力一覧 = false;
  private bool isRendered全部隊一覧 = false;
  private bool isRendered拠点一覧 = false;

  /// <summary>
  /// Looks up the AudioSource on the scene object named "クリック" only when the field is still empty,
  /// so a value already in the field is kept.
  /// </summary>
  protected override void TemplateAwake() {
    if (クリックSE == null) {
      // GameObject.Find returns null when no such object is active, and GetComponent would then
      // throw here.
      クリックSE = GameObject.Find("クリック").GetComponent<AudioSource>();
    }
  }

  protected override void TemplateOnGUI() {
    // The skin is assigned before the early return, so it is set even on passes that draw nothing.
    GUI.skin = skin;
    // While position choice mode is on, neither the status strip nor the menu is drawn, so none of
    // its buttons can be clicked.
    if (PositionChoiceManager.IsChoiceMode()) {
      return;
    }

    // The status strip is drawn first, so the menu buttons drawn after it sit above it where they
    // overlap.
    RenderInformation();
    RenderButtons();
  }

  private void RenderButtons() {
    // All menu buttons share this 120x30 size. The first column is at x=50 and the second at
    // x=170. Headers are at y=60, and sub-buttons stack from y=100 in 30-pixel steps (100, 130,
    // 160).
    var size = new Size(120, 30);

    if (GUI.Button(new Rect(50 , 60, size.W, size.H), "情報")) {
      クリックSE.Play();
      // Each click flips the flag, so the first click shows the sub-buttons and the second click
      // hides them.
      isClickedInformation = !isClickedInformation;
    }

    if (isClickedInformation) {

      if (GUI.Button(new Rect(50, 100, size.W, size.H), "全勢力一覧")) {
        クリックSE.Play();
        // The guard stops a second window of the same list from being built while the first is
        // still open.
        if (!isRendered勢力一覧) {
          勢力一覧表示();
          isRendered勢力一覧 = true;
        }
      }

      if (GUI.Button(new Rect(50, 100 + size.H, size.W, size.H), "全部隊一覧")) {
        クリックSE.Play();
        if (!isRendered全部隊一覧) {
          全部隊一覧表示();
          isRendered全部隊一覧 = true;
        }
      }

      if (GUI.Button(new Rect(50, 100 + size.H * 2, size.W, size.H), "拠点一覧")) {
        クリックSE.Play();
        if (!isRendered拠点一覧) {
          拠点一覧表示();
          isRendered拠点一覧 = true;
        }
      }

    }

    if (GUI.Button(new Rect(50 + size.W, 60, size.W, size.H), "機能")) {
      クリックSE.Play();
      isClickedSystem = !isClickedSystem;
    }

    if (isClickedSystem) {

      if (GUI.Button(new Rect(50 + size.W, 100, size.W, size.H), "Save")) {
        クリックSE.Play();
        // LoadLevelAdditive adds the "save" scene on top of the current one instead of replacing
        // it, so the game state stays loaded.
        Application.LoadLevelAdditive("save");
      }

      if (GUI.Button(new Rect(50 + size.W, 100 + size.H, size.W, size.H), "Load")) {
        クリックSE.Play();
        Application.LoadLevelAdditive("load");
      }

      if (GUI.Button(new Rect(50 + size.W, 100 + size.H * 2, size.W, size.H), "タイトル")) {
        クリックSE.Play();
        // Other GUI windows are destroyed before the confirm dialog is built, so the dialog is the
        // one left to answer. The title scene is loaded only from the OK callback.
        GUIManager.DestroyAll();
        ConfirmWindow.GetBuilder()
          .SetDepth(-1)
          .SetMessage("タイトル画面に戻ります。セーブしていないデータは破棄されますがよろしいですか？")
          .SetOnOk(() => Application.LoadLevel("title"))
          .BuildAndRender();
      }

    }
  }

  /// <summary>
  /// Lays out two rows of label groups starting at the top-left of the centred background. Each
  /// group is placed at the right edge of the previous one, so changing one width shifts every
  /// group after it.
  /// </summary>
  private void RenderInformation() {
    var caption = new Size(80, 30);
    // A caption/value pair is 80 + 60 = 140 wide. The first row therefore runs 120 (owner name),
    // then 140 six times, for 960 pixels in all.
    var content = new Size(60, 30);

    // Integer division centres the box. For example, a 1280-wide screen and a 1000-wide texture
    // give x = (1280 - 1000) / 2 = 140, and an odd remainder is dropped.
    var outer = new Rect((Screen.width - bg.width) / 2, 0, bg.width, bg.height);
    GUI.Box(outer, bg, string.Empty);

    var ownerContainer = new Rect(outer.x, outer.y, 120, 30);
    // The first cell shows the name of the player clan's lord rather than a clan name.
    GUI.Label(ownerContainer, Global.Player.Lord().Name, "PlainTextCenter");

    // Inside a BeginGroup, rects are relative to the group, so each value label starts at x=80
    // whatever the group's screen position.
    var moneyContainer = new Rect(ownerContainer.x + ownerContainer.width, ownerContainer.y, caption.W + content.W, 30);
    GUI.BeginGroup(moneyContainer);
    GUI.Label(new Rect(0, 0, caption.W, caption.H), "金", "PlainText");
    GUI.Label(new Rect(caption.W, 0, caption.W, caption.H), Global.Player.Money.ToString(), "PlainText");
    GUI.EndGroup();

    var monthTaxContainer = new Rect(moneyContainer.x + moneyContainer.width, moneyContainer.y, caption.W + content.W, 30);
    GUI.BeginGroup(monthTaxContainer);
    GUI.Label(new Rect(0, 0, caption.W, caption.H), "月収入", "PlainText");
    GUI.Label(new Rect(caption.W, 0, caption.W, caption.H), Global.Player.MonthTax().ToString(), "PlainText");
    GUI.EndGroup();

    var yearTaxContainer = new Rect(monthTaxContainer.x + monthTaxContainer.width, monthTaxContainer.y, caption.W + content.W, 30);
    GUI.BeginGroup(yearTaxContainer);
    GUI.Label(new Rect(0, 0, caption.W, caption.H), "年収入", "PlainText");
    GUI.Label(new Rect(caption.W, 0, caption.W, caption.H), Global.Player.YearTax().ToString(), "PlainText");
    GUI.EndGroup();

    var monthExpenseContainer = new Rect(yearTaxContainer.x + yearTaxContainer.width, yearTaxContainer.y, caption.W + content.W, 30);
    GUI.BeginGroup(monthExpenseContainer);
    GUI.Label(new Rect(0, 0, caption.W, caption.H), "月支出", "PlainText");
    GUI.Label(new Rect(caption.W, 0, caption.W, caption.H), Global.Player.Expense.ToString(), "PlainText");
    GUI.EndGroup();

    var earningsContainer = new Rect(monthExpenseContainer.x + monthExpenseContainer.width, monthExpenseContainer.y, caption.W + content.W, 30);
    GUI.BeginGroup(earningsContainer);
    GUI.Label(new Rect(0, 0, caption.W, caption.H), "次月収入", "PlainText");
    // A negative next-month balance switches the value to the PlainTextRed style, and zero or
    // above uses PlainText.
    string classname = Global.Player.EarningsAndExpenses < 0 ? "PlainTextRed" : "PlainText";
    GUI.Label(new Rect(caption.W, 0, caption.W, caption.H), Global.Player.EarningsAndExpenses.ToString(), classname);
    GUI.EndGroup();

    var birthRateContainer = new Rect(earningsContainer.x + earningsContainer.width, earningsContainer.y, caption.W + content.W, 30);
    GUI.BeginGroup(birthRateContainer);
    GUI.Label(new Rect(0, 0, caption.W, caption.H), "人口増加率", "PlainText");
    // The rate is printed with a "%" appended, for example "3%" for 3.
    GUI.Label(new Rect(caption.W, 0, caption.W, caption.H), string.Format("{0}{1}", Global.Player.人口増加率, "%"), "PlainText");
    GUI.EndGroup();

    // The soldier counts print as "a/b" and need a wider value cell. These groups are 80 + 100 =
    // 180 wide.
    var wideContent = new Size(100, 30);

    // The second row starts directly under the owner name, at outer.y + 30, and is 120 wide to
    // line up with the cell above.
    var currentYearContainer = new Rect(ownerContainer.x, ownerContainer.y + ownerContainer.height, 120, 30);
    // The custom format gives year and month with a single-digit month allowed, for example 1575
    // and 3 become "1575年3月".
    GUI.Label(currentYearContainer, Global.CurrentYM.ToString("yyyy年M月"), "PlainTextCenter");

    var 総兵士数Container = new Rect(currentYearContainer.x + currentYearContainer.width, currentYearContainer.y, caption.W + wideContent.W, 30);
    GUI.BeginGroup(総兵士数Container);
    GUI.Label(new Rect(0, 0, caption.W, caption.H), "総兵士数", "PlainText");
    // The left number comes from Get総非出兵兵士数 and the right one is 総兵士数, shown as "a/b". The next
    // two groups follow the same pattern for 騎士 and 市民兵.
    GUI.Label(new Rect(caption.W, 0, wideContent.W, wideContent.H), string.Format("{0}/{1}", Global.Player.Get総非出兵兵士数(), Global.Player.総兵士数), "PlainText");
    GUI.EndGroup();

    var 総騎士数Container = new Rect(総兵士数Container.x + 総兵士数Container.width, 総兵士数Container.y, caption.W + wideContent.W, 30);
    GUI.BeginGroup(総騎士数Container);
    GUI.Label(new Rect(0, 0, caption.W, caption.H), "内騎士数", "PlainText");
    GUI.Label(new Rect(caption.W, 0, wideContent.W, wideContent.H), string.Format("{0}/{1}", Global.Player.Get非出兵騎士数(), Global.Player.総騎士数), "PlainText");
    GUI.EndGroup();

    var 総市民兵数Container = new Rect(総騎士数Container.x + 総騎士数Container.width, 総騎士数Container.y, caption.W + wideContent.W, 30);
    GUI.BeginGroup(総市民兵数Container);
    GUI.Label(new Rect(0, 0, caption.W, caption.H), "内市民兵数", "PlainText");
    GUI.Label(new Rect(caption.W, 0, wideContent.W, wideContent.H), string.Format("{0}/{1}", Global.Player.Get非出兵民兵数(), Global.Player.総市民兵数), "PlainText");
    GUI.EndGroup();

    // The +20 leaves a gap between the soldier groups and the two technology groups.
    var 冶金技術Container = new Rect(総市民兵数Container.x + 総市民兵数Container.width + 20, 総市民兵数Container.y, caption.W + content.W, 30);
    GUI.BeginGroup(冶金技術Container);
    GUI.Label(new Rect(0, 0, caption.W, caption.H), "冶金技術", "PlainText");
    GUI.Label(new Rect(caption.W, 0, caption.W, caption.H), Global.Player.冶金技術.ToString(), "PlainText");
    GUI.EndGroup();

    var 工作技術Container = new Rect(冶金技術Container.x + 冶金技術Container.width, 冶金技術Container.y, caption.W + content.W, 30);
    GUI.BeginGroup(工作技術Container);
    GUI.Label(new Rect(0, 0, caption.W, caption.H), "工作技術", "PlainText");
    GUI.Label(new Rect(caption.W, 0, caption.W, caption.H), Global.Player.工作技術.ToString(), "PlainText");
    GUI.EndGroup();
  }

  /// <summary>
  /// Builds a centred 700x420 window that pages through Army.All five rows at a time.
  /// </summary>
  private void 全部隊一覧表示() {
    var windowSize = new Size(700, 420);

    var rect = new Rect((Screen.width - windowSize.W) / 2,
                        (Screen.height - windowSize.H) / 2,
                        windowSize.W,
                        windowSize.H);

    var offset = new Point(80, 80);

    var captionSize = new Size(100, 30);

    // page is captured by the lambda below, so the < and > buttons change this same variable. The
    // next time the lambda runs, it builds a new Paginator with the updated page number.
    var page = 1;

    NormalWindow.GetBuilder()
      .SetWindowRect(rect)
      .SetOnClose(() => isRendered全部隊一覧 = false)
      .SetRenderWindow(() => {
        var container = new Rect(offset.X, offset.Y, 250, 40);
        GUI.BeginGroup(container);
        GUI.Label(new Rect(0, 0, container.width, container.height), "出兵中部隊一覧", "TitleLabel");
        GUI.EndGroup();

        // The column header row sits 40 under the title, at y=120 in window space, with five
        // 100-wide columns.
        var row = new Rect(container.x, container.y + container.height, windowSize.W, captionSize.H);
        GUI.BeginGroup(row);
        GUI.Label(new Rect(0, 0, captionSize.W, captionSize.H), "勢力名", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W, 0, captionSize.W, captionSize.H), "目的地名", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W * 2, 0, captionSize.W, captionSize.H), "総兵力", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W * 3, 0, captionSize.W, captionSize.H), "内騎士数", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W * 4, 0, captionSize.W, captionSize.H), "内市民兵数", "BoldOutLineText");
        GUI.EndGroup();

        // The data area is 150 high (5 rows x 30), which matches the page size of 5 passed to the
        // Paginator.
        var contents = new Rect(row.x, row.y + container.height, windowSize.W, captionSize.H * 5);
        GUI.BeginGroup(contents);
        // The Paginator is rebuilt every time the lambda runs, so armies added or removed between
        // passes show up on the next draw.
        var paginator = new Paginator<Army>(Army.All, 5, page);
        paginator.GetPaginatedData().ForEachWithIndex((Army army, int i) => {
          // Row i is drawn at y = i * 30 inside the group, so i=4 lands at y=120, the last row
          // that fits in the 150-high area.
          GUI.Label(new Rect(0, i * captionSize.H, captionSize.W, captionSize.H), army.Clan.Lord().Name, "PlainText");
          GUI.Label(new Rect(captionSize.W, i * captionSize.H, captionSize.W, captionSize.H), army.Destination.Name, "PlainText");
          GUI.Label(new Rect(captionSize.W * 2, i * captionSize.H, captionSize.W, captionSize.H), army.総兵士数.ToString(), "PlainText");
          GUI.Label(new Rect(captionSize.W * 3, i * captionSize.H, captionSize.W, captionSize.H), army.総騎士数.ToString(), "PlainText");
          GUI.Label(new Rect(captionSize.W * 4, i * captionSize.H, captionSize.W, captionSize.H), army.総市民兵数.ToString(), "PlainText");
        });
        GUI.EndGroup();

        // The page controls sit directly below the data area, 350 to the right of its left edge.
        var pageControl = new Rect(contents.x + 350, contents.y + contents.height, windowSize.W, 30);
        GUI.BeginGroup(pageControl);
        GUI.Label(new Rect(0, 0, 40, 30), "page", "PlainText");
        GUI.Label(new Rect(50, 0, 40, 30), paginator.Page.ToString(), "PlainText");
        // GUI.enabled greys out the button when there is no previous page, and resetting it to
        // true afterwards stops later controls from being disabled too.
        GUI.enabled = paginator.hasPreviousPage();
        if (GUI.Button(new Rect(100, 0, 50, 30), "<")) {
          page--;
        }
        GUI.enabled = true;
        GUI.enabled = paginator.hasNextPage();
        if (GUI.Button(new Rect(150, 0, 50, 30), ">")) {
          page++;
        }
        GUI.enabled = true;
        GUI.EndGroup();
      })
      .BuildAndRender();
  }

  /// <summary>
  /// Builds a centred 800x400 window with one row per clan in Clan.All, each row ending with a
  /// button that opens that clan's detail window.
  /// </summary>
  private void 勢力一覧表示() {
    var windowSize = new Size(800, 400);

    var rect = new Rect((Screen.width - windowSize.W) / 2,
                        (Screen.height - windowSize.H) / 2,
                        windowSize.W,
                        windowSize.H);

    var offset = new Point(80, 80);

    var captionSize = new Size(100, 30);

    NormalWindow.GetBuilder()
      .SetWindowRect(rect)
      .SetOnClose(() => isRendered勢力一覧 = false)
      .SetRenderWindow(() => {
        var container = new Rect(offset.X, offset.Y, 250, 40);
        GUI.BeginGroup(container);
        GUI.Label(new Rect(0, 0, container.width, container.height), "勢力一覧", "TitleLabel");
        GUI.EndGroup();

        var row = new Rect(container.x, container.y + container.height, windowSize.W, captionSize.H);
        GUI.BeginGroup(row);
        GUI.Label(new Rect(0, 0, captionSize.W, captionSize.H), "勢力名", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W * 1, 0, captionSize.W, captionSize.H), "拠点数", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W * 2, 0, captionSize.W, captionSize.H), "金", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W * 3, 0, captionSize.W, captionSize.H), "総兵士数", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W * 4, 0, captionSize.W, captionSize.H), "内騎士数", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W * 5, 0, captionSize.W, captionSize.H), "内市民兵数", "BoldOutLineText");
        GUI.EndGroup();

        // The group starts only 10 below the header row. Each clan row therefore adds a 30 offset:
        // row i is at y = 30 + 30 * i inside the group, so the first row appears 40 under the
        // headers.
        var contents = new Rect(row.x, row.y + 10, windowSize.W, captionSize.H * 6);
        GUI.BeginGroup(contents);
        Clan.All.ForEachWithIndex((clan, i) => {
          GUI.Label(new Rect(0, captionSize.H + (captionSize.H * i), captionSize.W, captionSize.H), clan.Lord().Name, "PlainText");
          // The territory count is taken from clan.Territories() each time the row is drawn.
          GUI.Label(new Rect(captionSize.W, captionSize.H + (captionSize.H * i), captionSize.W, captionSize.H), clan.Territories().Count.ToString(), "PlainText");
          GUI.Label(new Rect(captionSize.W * 2, captionSize.H + (captionSize.H * i), captionSize.W, captionSize.H), clan.Money.ToString(), "PlainText");
          GUI.Label(new Rect(captionSize.W * 3, captionSize.H + (captionSize.H * i), captionSize.W, captionSize.H), clan.Get総兵士数().ToString(), "PlainText");
          GUI.Label(new Rect(captionSize.W * 4, captionSize.H + (captionSize.H * i), captionSize.W, captionSize.H), clan.Get総騎士数().ToString(), "PlainText");
          GUI.Label(new Rect(captionSize.W * 5, captionSize.H + (captionSize.H * i), captionSize.W, captionSize.H), clan.Get総民兵数().ToString(), "PlainText");
          // The 詳細 button sits in a seventh column at x=600. No flag guards it, so each click
          // calls 詳細画面表示 again.
          if (GUI.Button(new Rect(captionSize.W * 6, captionSize.H + (captionSize.H * i), 80, 30), "詳細")) {
            クリックSE.Play();
            詳細画面表示(clan);
          }
        });
        GUI.EndGroup();

      })
      .BuildAndRender();
  }

  /// <summary>
  /// Builds a 600x400 window for one clan. Stats go in two two-column blocks, and a button opens
  /// the technology list. No close callback is set here.
  /// </summary>
  private void 詳細画面表示(Clan clan) {
    var windowSize = new Size(600, 400);

    var rect = new Rect((Screen.width - windowSize.W) / 2,
                        (Screen.height - windowSize.H) / 2,
                        windowSize.W,
                        windowSize.H);

    var offset = new Point(80, 100);
    var captionSize = new Size(100, 30);

    NormalWindow.GetBuilder()
      .SetWindowRect(rect)
      .SetRenderWindow(() => {
        // The outer group starts at (80, 100) and takes the full window size, so the inner left
        // and right blocks are placed relative to that point.
        var container = new Rect(offset.X, offset.Y, windowSize.W, windowSize.H);
        GUI.BeginGroup(container);

        // The left block is 200 x 150: five label/value rows of 30. The right block starts at
        // x=200 beside it.
        var leftSideContainer = new Rect(0, 0, captionSize.W * 2, captionSize.H * 5);
        GUI.BeginGroup(leftSideContainer);
        GUI.Label(new Rect(0, 0, captionSize.W, captionSize.H), "勢力名", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W, 0, captionSize.W, captionSize.H), clan.Lord().Name, "PlainText");

        GUI.Label(new Rect(0, captionSize.H, captionSize.W, captionSize.H), "拠点数", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W, captionSize.H, captionSize.W, captionSize.H), clan.Territories().Count.ToString(), "PlainText");

        GUI.Label(new Rect(0, captionSize.H * 2, captionSize.W, captionSize.H), "総兵士数", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W, captionSize.H * 2, captionSize.W, captionSize.H), clan.Get総兵士数().ToString(), "PlainText");

        GUI.Label(new Rect(0, captionSize.H * 3, captionSize.W, captionSize.H), "内騎士数", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W, captionSize.H * 3, captionSize.W, captionSize.H), clan.Get総騎士数().ToString(), "PlainText");

        GUI.Label(new Rect(0, captionSize.H * 4, captionSize.W, captionSize.H), "内市民兵数", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W, captionSize.H * 4, captionSize.W, captionSize.H), clan.Get総民兵数().ToString(), "PlainText");
        GUI.EndGroup();

        var rightSideContainer = new Rect(captionSize.W * 2, 0, captionSize.W * 2, captionSize.H * 5);
        GUI.BeginGroup(rightSideContainer);
        GUI.Label(new Rect(0, 0, captionSize.W, captionSize.H), "金", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W, 0, captionSize.W, captionSize.H), clan.Money.ToString(), "PlainText");

        GUI.Label(new Rect(0, captionSize.H, captionSize.W, captionSize.H), "工作技術", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W, captionSize.H, captionSize.W, captionSize.H), clan.工作技術.ToString(), "PlainText");

        GUI.Label(new Rect(0, captionSize.H * 2, captionSize.W, captionSize.H), "冶金技術", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W, captionSize.H * 2, captionSize.W, captionSize.H), clan.冶金技術.ToString(), "PlainText");

        // The button takes the fourth row of the right block, under 冶金技術, and opens the technology
        // window for the same clan.
        if (GUI.Button(new Rect(0, captionSize.H * 3, 120, 30), "技術情報")) {
          クリックSE.Play();
          技術情報表示(clan);
        }

        GUI.EndGroup();

        GUI.EndGroup();
      })
      .BuildAndRender();
  }

  /// <summary>
  /// Shows a 400x300 window that lists clan.開発済技術 names in a three-column grid.
  /// </summary>
  private void 技術情報表示(Clan clan) {

      var windowSize = new Size(400, 300);

      var rect = new Rect((Screen.width - windowSize.W) / 2,
                          (Screen.height - windowSize.H) / 2,
                          windowSize.W,
                          windowSize.H);

      var offset = new Point(50, 90);
      var captionSize = new Size(100, 30);

      NormalWindow.GetBuilder()
        .SetWindowRect(rect)
        .SetRenderWindow(() => {
          var container = new Rect(offset.X, offset.Y, windowSize.W, windowSize.H);
          GUI.BeginGroup(container);

          GUI.Label(new Rect(0, 0, captionSize.W, captionSize.H), "開発済技術", "BoldOutLineText");

          // The list area starts one row under its caption and is 250 high, within the 400-wide
          // group.
          var technologyListContainer = new Rect(0, captionSize.H, windowSize.W, 250);
          GUI.BeginGroup(technologyListContainer);
          clan.開発済技術.ForEachWithIndex((technology, i) => {
            // i % 3 picks the column and i / 3 picks the row. For example, i=4 gives x=100, y=30,
            // and i=6 starts the third row at x=0, y=60.
            GUI.Label(new Rect(captionSize.W * (i % 3), captionSize.H * (i / 3), captionSize.W, captionSize.H), technology.Name, "PlainText");
          });
          GUI.EndGroup();

          GUI.EndGroup();
        })
        .BuildAndRender();
    }

    /// <summary>
    /// Same paging layout as 全部隊一覧表示, but over Position.All. The first column is 40 wider, so every
    /// later column is shifted right by 40.
    /// </summary>
    private void 拠点一覧表示() {
    var windowSize = new Size(700, 420);

    var rect = new Rect((Screen.width - windowSize.W) / 2,
                        (Screen.height - windowSize.H) / 2,
                        windowSize.W,
                        windowSize.H);

    var offset = new Point(80, 80);

    var captionSize = new Size(100, 30);

    // page is captured by the lambda, so the < and > buttons below change it for the next pass's
    // Paginator.
    var page = 1;

    NormalWindow.GetBuilder()
      .SetWindowRect(rect)
      .SetOnClose(() => isRendered拠点一覧 = false)
      .SetRenderWindow(() => {
        var container = new Rect(offset.X, offset.Y, 250, 40);
        GUI.BeginGroup(container);
        GUI.Label(new Rect(0, 0, container.width, container.height), "拠点一覧", "TitleLabel");
        GUI.EndGroup();

        var row = new Rect(container.x, container.y + container.height, windowSize.W, captionSize.H);
        GUI.BeginGroup(row);
        // The name column is 140 wide, and the other headers start at 140, 240, 340 and 440 to
        // match the data cells below.
        GUI.Label(new Rect(0, 0, captionSize.W + 40, captionSize.H), "拠点名", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W + 40, 0, captionSize.W, captionSize.H), "勢力", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W * 2 + 40, 0, captionSize.W, captionSize.H), "種類", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W * 3 + 40, 0, captionSize.W, captionSize.H), "兵力", "BoldOutLineText");
        GUI.Label(new Rect(captionSize.W * 4 + 40, 0, captionSize.W, captionSize.H), "城壁規模", "BoldOutLineText");
        GUI.EndGroup();

        var contents = new Rect(row.x, row.y + container.height, windowSize.W, captionSize.H * 5);
        GUI.BeginGroup(contents);
        var paginator = new Paginator<Position>(Position.All, 5, page);
        paginator.GetPaginatedData().ForEachWithIndex((Position position, int i) => {
          GUI.Label(new Rect(0, i * captionSize.H, captionSize.W + 40, captionSize.H), position.Name, "PlainText");
          // The owner column shows the lord's name from the clan that DependentClan() returns for
          // the position.
          GUI.Label(new Rect(captionSize.W + 40, i * captionSize.H, captionSize.W, captionSize.H), position.DependentClan().Lord().Name, "PlainText");
          GUI.Label(new Rect(captionSize.W * 2 + 40, i * captionSize.H, captionSize.W, captionSize.H), position.KindName, "PlainTextCenter");
          GUI.Label(new Rect(captionSize.W * 3 + 40, i * captionSize.H, captionSize.W, captionSize.H), position.攻撃用兵士数.ToString(), "PlainTextCenter");
          GUI.Label(new Rect(captionSize.W * 4 + 40, i * captionSize.H, captionSize.W, captionSize.H), position.城壁規模.ToString(), "PlainTextCenter");
        });
        GUI.EndGroup();

        // Paging uses the same rule as the army list: the buttons are disabled at the first or
        // last page, and GUI.enabled is reset to true after each one.
        var pageControl = new Rect(contents.x + 350, contents.y + contents.height, windowSize.W, 30);
        GUI.BeginGroup(pageControl);
        GUI.Label(new Rect(0, 0, 40, 30), "page", "PlainText");
        GUI.Label(new Rect(50, 0, 40, 30), paginator.Page.ToString(), "PlainText");
        GUI.enabled = paginator.hasPreviousPage();
        if (GUI.Button(new Rect(100, 0, 50, 30), "<")) {
          page--;
        }
        GUI.enabled = true;
        GUI.enabled = paginator.hasNextPage();
        if (GUI.Button(new Rect(150, 0, 50, 30), ">")) {
          page++;
        }
        GUI.enabled = true;
        GUI.EndGroup();
      })
      .BuildAndRender();
  }
}
