/*
 * Draws the clan command menu with Unity's immediate-mode GUI and opens modal windows for its four
 * actions: two paid technology upgrades, a paged technology development list, and troop dispatch.
 * The menu button toggles isClickedClanGUI, and each sub-button plays the click sound and then
 * calls its On... handler. Each handler builds a ModalWindow whose render delegate runs on every
 * GUI pass. Dispatch takes two steps: On戦争準備 clears the GUI and puts PositionChoiceManager into
 * choice mode with this object as callback target, then OnChoicedPosition lists the bases that can
 * send troops, lets the player check and sort them, and on confirmation creates and saves an Army.
 * Locals captured by the render delegates, such as page and unitRows, keep their values between
 * GUI passes and act as per-window state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ClanGUI : ApplicationGUI
{
	public GUISkin skin;
	public GameObject dummyWindowPrefab;

	/// <summary>
	/// Per-column click counters for the dispatch table, read and advanced by SortBy出兵Column; each
	/// value stays 0 or 1 and picks the sort direction. A column name missing from the keys makes
	/// the lookup throw.
	/// </summary>
	Dictionary<string, int> 出兵ColumnClickCounts = new Dictionary<string, int> () {
		{ "拠点名",0 }, { "到着期間", 0 }, { "稼働可能人数",0 }, { "兵科",0 }
	};
	/// <summary>
	/// Matching counters for the technology table columns, read and advanced by SortByColumn in the
	/// same way.
	/// </summary>
	Dictionary<string, int> 技術開発ColumnClickCounts = new Dictionary<string, int> () {
		{ "技術名",0 }, { "開発費用",0 }, { "開発期間", 0 }, { "Status", 0 }
	};

	Rect bgRect;
	Rect detailRect;
	Rect commandsRect;

	Command 冶金技術向上CommandInstance;
	Command 工作技術向上CommandInstance;
	Command 技術開発CommandInstance;
	Command 戦争準備CommandInstance;

	bool isClickedClanGUI = false;

	//開発中の技術GUI
	int technologyTypeSelected;
	bool is技術名ソート = false, is開発費用ソート = false, is開発期間ソート = false;

	private AudioSource 出兵SE;
	private AudioSource 技術開発導入SE;
	private AudioSource クリックSE;

	/// <summary>
	/// Caches the three sound sources by looking up scene objects by name; the null checks keep any
	/// source that is already assigned. GameObject.Find returns null when no object has that name,
	/// and the GetComponent call then throws.
	/// </summary>
	protected override void TemplateAwake() {
		if (クリックSE == null) {
			クリックSE = GameObject.Find ("クリック").GetComponent<AudioSource> ();
		}
		if (技術開発導入SE == null) {
			技術開発導入SE = GameObject.Find ("技術開発導入").GetComponent<AudioSource> ();
		}
		if (出兵SE == null) {
			出兵SE = GameObject.Find ("出兵").GetComponent<AudioSource> ();
		}
	}


	protected override void TemplateStart()
	{
		// The panel is 450 wide and anchored at a quarter of the screen; its height is set once
		// both areas are known: 170 + 210 = 380.
		this.bgRect = new Rect(Screen.width/4,Screen.height/4,450,0);
		this.detailRect = new Rect(0,0,this.bgRect.width,170);
		this.commandsRect = new Rect(0,this.detailRect.height,this.detailRect.width,210);
		this.bgRect.height = detailRect.height + commandsRect.height;

		this.冶金技術向上CommandInstance = new 冶金技術向上Command(Global.Player);
		this.工作技術向上CommandInstance = new 工作技術向上Command(Global.Player);
		this.技術開発CommandInstance = new 技術開発Command(Global.Player);
		this.戦争準備CommandInstance = new 戦争準備Command(Global.Player);
	}

	protected override void TemplateOnGUI()
	{
		// The skin is applied before the early return, and while a position is being chosen on the
		// map the whole clan menu is hidden.
		GUI.skin = skin;
		if (PositionChoiceManager.IsChoiceMode ()) {
			return;
		}

		Size buttonSize = new Size (120,30);
		// 勢力Rect is the menu button at x = 50 + 120 * 2 = 290, y = 60; the sub-buttons hang below
		// it, 20 px wider, shifted 10 px left and spaced 40 px apart.
		Rect 勢力Rect = new Rect(50 + buttonSize.W * 2, 60, buttonSize.W, buttonSize.H);
		if (GUI.Button(new Rect(50 + buttonSize.W * 2, 60, buttonSize.W, buttonSize.H), "勢力命令")) {
			this.クリックSE.Play ();
			this.isClickedClanGUI = !this.isClickedClanGUI;
		}
		if (this.isClickedClanGUI) {
			// A fresh command is built on every GUI pass, so CanUseButton reflects the player's
			// current state and greys the button out when false; GUI.enabled is reset to true
			// afterwards so the later buttons stay active.
			GUI.enabled = new 冶金技術向上Command(Global.Player).CanUseButton();
			if (GUI.Button(new Rect(勢力Rect.x-10, 勢力Rect.y + 40, buttonSize.W + 20, buttonSize.H), "冶金技術向上")){
				this.クリックSE.Play ();
				this.On冶金技術向上();
			}
			GUI.enabled = true;

			GUI.enabled = new 工作技術向上Command(Global.Player).CanUseButton();
			if (GUI.Button(new Rect(勢力Rect.x-10, 勢力Rect.y + 80, buttonSize.W + 20, buttonSize.H), "工作技術向上")){
				this.クリックSE.Play ();
				this.On工作技術向上();
			}
			GUI.enabled = true;

			if (GUI.Button(new Rect(勢力Rect.x - 10, 勢力Rect.y + 120, buttonSize.W + 20, buttonSize.H), "技術開発")){
				this.クリックSE.Play ();
				this.On技術開発();
			}

			if (GUI.Button(new Rect(勢力Rect.x-10, 勢力Rect.y + 160, buttonSize.W + 20, buttonSize.H), "出兵")){
				this.クリックSE.Play ();
				this.On戦争準備();
			}
		} 
	}

	/// <summary>
	/// Opens a centred 300×200 window that shows the metallurgy upgrade cost. The cost is read
	/// inside the render delegate, so the shown value tracks the player's state on each pass.
	/// </summary>
	private void On冶金技術向上() {
		Size windowSize = new Size(300,200);
		Point offset = new Point(40, 40);
		// Title width is the window width minus both side offsets: 300 - 40 * 2 = 220.
		Size titleSize = new Size(windowSize.Width - offset.X * 2, 40);
		Size captionSize = new Size(100, 30);
		Size contentSize = new Size(60, 30);
		// Centres the window: on a 1280×720 screen, x = (1280 - 300) / 2 = 490 and y = (720 - 200)
		// / 2 = 260.
		Rect rect = new Rect ((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);

		ModalWindow.GetBuilder()
		.SetWindowRect(rect)
		.SetDepth(-1)
		.SetRenderWindow(delegate {
			GUI.Label (new Rect (offset.X, offset.Y, titleSize.W, titleSize.H), "冶金技術向上", "TitleLabel");
			GUI.Label (new Rect (offset.X, offset.Y + titleSize.H, captionSize.W, captionSize.H), "費用", "BoldOutLineText");
			GUI.Label (new Rect (offset.X + captionSize.W, offset.Y + titleSize.H, contentSize.W, contentSize.H),Global.Player.冶金技術向上費用().ToString(), "PlainTextCenter");
		})
		.SetOnOk(delegate{
			// On OK the cost is read and charged before the upgrade runs, so the charge uses the
			// same call as the price in the window; 冶金技術向上 returns the gain, which the alert shows
			// next to the new level.
			Global.Player.SpendMoney(Global.Player.冶金技術向上費用());
			var up = Global.Player.冶金技術向上();
			var message = "冶金技術が" + Global.Player.冶金技術 + "(+" + up + ")になりました。";
			AlertWindow.GetBuilder()
				.SetMessage(message)
				.SetDepth(-1)
				.BuildAndRender();
		})
		.BuildAndRender();
	}

	/// <summary>
	/// Same flow as On冶金技術向上 for crafting technology: show the cost, charge it on OK, apply the
	/// upgrade and report the gain.
	/// </summary>
	private void On工作技術向上() {
		Size windowSize = new Size(300,200);
		Point offset = new Point(40, 40);
		Size titleSize = new Size(windowSize.Width - offset.X * 2, 40);
		Size captionSize = new Size(100, 30);
		Size contentSize = new Size(60, 30);
		Rect rect = new Rect ((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);
		ModalWindow.GetBuilder()
		.SetWindowRect(rect)
		.SetDepth(-1)
		.SetRenderWindow(delegate {
			GUI.Label (new Rect (offset.X, offset.Y, titleSize.W, titleSize.H), "工作技術向上", "TitleLabel");
			GUI.Label (new Rect (offset.X, offset.Y + titleSize.H, captionSize.W, captionSize.H), "費用", "BoldOutLineText");
			GUI.Label (new Rect (offset.X + captionSize.W, offset.Y + titleSize.H, contentSize.W, contentSize.H), Global.Player.工作技術向上費用().ToString(), "PlainTextCenter");
		})
		.SetOnOk(delegate{
			Global.Player.SpendMoney(Global.Player.工作技術向上費用());
			var up = Global.Player.工作技術向上();
			var message = "工作技術が" + Global.Player.工作技術 + "(+" + up + ")になりました。";
			AlertWindow.GetBuilder()
				.SetMessage(message)
				.SetDepth(-1)
				.BuildAndRender();
		})
		.BuildAndRender();
	}

	/// <summary>
	/// Opens the technology development window with a filter grid, a header row, five technologies
	/// per page, page arrows and a tooltip line. No OK button is drawn; the player works through
	/// the inner controls.
	/// </summary>
	private void On技術開発() {
		Size windowSize = new Size(700,620);
		// Offsets are fractions of the window: 700 / 10 = 70 across and 620 / 5 = 124 down.
		Point offset = new Point (windowSize.W / 10f, windowSize.H/5f);
		Size titleSize = new Size (250, 40);
		Size captionSize = new Size (100, 30);
		Size contentSize = new Size (100, 30);
		int rowSizeH = 40;
		int colSpace = 10;
		string[] selections = new string[]{"すべての技術", "要導入技術", "非導入技術"};
		// page is captured by the render delegate, so the arrow buttons' changes persist across
		// GUI passes while the window is open.
		int page = 1;
		Rect rect = new Rect ((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);

		ModalWindow.GetBuilder ()
		.SetWindowRect (rect)
		.SetIsRenderOkButton(false)
		.SetDepth(-1)
		.SetRenderWindow(() => {
			GUI.Label (new Rect ((windowSize.W - titleSize.W) / 2, offset.Y, titleSize.W, titleSize.H), "技術開発", "TitleLabel");
			GUI.BeginGroup (new Rect (offset.X, offset.Y + rowSizeH, 500, captionSize.H));
			// technologyTypeSelected is a field, so the chosen filter survives closing and
			// reopening the window.
			technologyTypeSelected = GUI.SelectionGrid (new Rect (0, 0, 400, 30), technologyTypeSelected, selections, 3, "Toggle");
			// A filter change resizes the list, so page returns to 1 rather than pointing past the
			// last page.
			if (GUI.changed) {
				page = 1;
			}
			GUI.EndGroup ();

			// Filter 0 keeps every technology, 1 keeps only CastleImportationTechnology instances
			// and 2 keeps the rest; FindAll builds new lists and leaves Technology.All unchanged.
			List<Technology> techs = Technology.All;
			switch(technologyTypeSelected) {
			case 1:
				techs = techs.FindAll (tec => tec is CastleImportationTechnology);
				break;
			case 2:
				techs = techs.FindAll (tec => !(tec is CastleImportationTechnology));
				break;
			}

			// Header width covers four columns with gaps plus a fifth column: (100 + 10) * 4 + 100
			// = 540.
			Rect columnsRect = new Rect (offset.X, offset.Y + rowSizeH * 2, (contentSize.W + colSpace) * 4 + contentSize.W, contentSize.H);
			GUI.BeginGroup (columnsRect);
			if (GUI.Button (new Rect (0, 0, captionSize.W, captionSize.H), "技術名", "BoldOutLineText")) {
			}
			if (GUI.Button (new Rect (captionSize.W + colSpace, 0, captionSize.W, captionSize.H), "開発費用", "BoldOutLineText")) {
			}
			if (GUI.Button (new Rect ((captionSize.W + colSpace) * 2, 0, captionSize.W, captionSize.H), "開発期間", "BoldOutLineText")) {
			}
			GUI.Label (new Rect ((captionSize.W + colSpace)* 3, 0, captionSize.W, captionSize.H), "Status", "BoldOutLineText");
			GUI.EndGroup ();

			Paginator<Technology> paginator = new Paginator<Technology> (techs, 5, page);
			List<Technology> technologies = paginator.GetPaginatedData ();
			technologies.ForEachWithIndex ((technology, i) => {
				// Rows start three row heights below the offset: row i = 2 sits at 124 + 40 * 3 +
				// 40 * 2 = 324.
				GUI.BeginGroup (new Rect (offset.X, offset.Y + rowSizeH * 3 + (rowSizeH * i), (contentSize.W + colSpace) * 4 + contentSize.W, contentSize.H));
				// The three text cells carry the same tooltip of effect and extra condition, so
				// hovering any of them fills GUI.tooltip, drawn at the bottom of the window.
				GUI.Label (new Rect (0, 0, contentSize.W, contentSize.H), new GUIContent(technology.Name, "効果　　：" + technology.Effect + "\n追加条件：" + technology.DevelopmentConditionDescription()), "PlainTextCenter");
				// The cost shown is the player-adjusted value from 補正後開発費用.
				GUI.Label (new Rect (contentSize.W + colSpace, 0, contentSize.W, contentSize.H), new GUIContent(technology.補正後開発費用(Global.Player).ToString(), "効果　　：" + technology.Effect + "\n追加条件：" + technology.DevelopmentConditionDescription()), "PlainTextCenter");
				GUI.Label (new Rect ((contentSize.W + colSpace)* 2, 0, contentSize.W, contentSize.H), new GUIContent(technology.開発期間 + "ヶ月", "効果　　：" + technology.Effect + "\n追加条件：" + technology.DevelopmentConditionDescription()), "PlainTextCenter");
				// The status cell is drawn by TechnologyDevelopmentView, which is handed the
				// adoption and click sounds.
				var view = TechnologyDevelopmentView.Create (new Rect ((contentSize.W + colSpace) * 3, 0, contentSize.W, contentSize.H), technology);
				view.RenderDevelopmentState (this.技術開発導入SE, this.クリックSE);
				if(GUI.Button(new Rect((contentSize.W + colSpace)* 4, 0, contentSize.W, contentSize.H), "技術説明")) {
					this.クリックSE.Play();
					技術説明画面(technology);
				}
				GUI.EndGroup ();
			});

			GUI.Label(new Rect(350, 450, 40, 30), "page", "PlainText");
			GUI.Label(new Rect(400, 450, 40, 30), paginator.Page.ToString(), "PlainText");
			GUI.BeginGroup(new Rect(450, 450, 100, 30));
			// Each arrow is greyed out when the paginator has no page in that direction, so page
			// stays in range.
			GUI.enabled = paginator.hasPreviousPage();
			if(GUI.Button(new Rect(0, 0, 50, 30), "<")) {
				page--;
			}
			GUI.enabled = true;

			GUI.enabled = paginator.hasNextPage();
			if(GUI.Button(new Rect(50, 0, 50, 30), ">")) {
				page++;
			}
			GUI.enabled = true;
			GUI.EndGroup();

			GUI.Label(new Rect(offset.X, 460, windowSize.W - offset.X * 2, captionSize.H * 3), GUI.tooltip,"PlainText");
		})
		.BuildAndRender();
	}

	/// <summary>
	/// Shows a 600×650 description window for one technology, with its detail text and game effect
	/// in bordered boxes. Depth -2 matches the other windows this class stacks over the -1 windows.
	/// </summary>
	private void 技術説明画面(Technology technology){
		Point offset = new Point (60f, 120);
		Size windowSize = new Size(600,650);
		Rect rect = new Rect ((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);
		ModalWindow.GetBuilder ()
		.SetDepth (-2)
		.SetWindowRect (rect)
		.SetIsRenderOkButton (false)
		.SetRenderWindow(() => {
			// The content area insets the window on every side: 600 - 60 * 2 = 480 wide and 650 -
			// 120 * 2 = 410 tall.
			Rect bgRect = new Rect (offset.X, offset.Y, windowSize.W - offset.X * 2, windowSize.H - offset.Y * 2);
			GUI.BeginGroup (bgRect);

			Rect titleRect = new Rect (0, 0, 120, 30);
			GUI.Label (titleRect, technology.Name, "BoldOutLineText");

			// Each block sits 5 px below the previous one, placed from that rect's y plus its
			// height.
			Rect detailsRect = new Rect (titleRect.x, titleRect.y + titleRect.height + 5, bgRect.width, 250);
			GUI.Box (detailsRect, string.Empty);
			Point detailsOffset = new Point (5f, 5f);
			Rect contentRect = new Rect (detailsRect.x + detailsOffset.X, detailsRect.y + detailsOffset.Y, detailsRect.width - detailsOffset.X * 2, detailsRect.height - detailsOffset.Y * 2);
			GUI.Label (contentRect, technology.Detail(), "PlainTextTop");

			Rect effectiveTitleRect = new Rect (detailsRect.x, detailsRect.y + detailsRect.height + 5, 120, 30);
			GUI.Label (effectiveTitleRect, "ゲーム上の効果", "BoldOutLineText");

			Rect effectiveRect = new Rect (effectiveTitleRect.x, effectiveTitleRect.y + effectiveTitleRect.height + 5, bgRect.width, 80);
			GUI.Box (effectiveRect, string.Empty);
			Rect effectiveContentRect = new Rect (effectiveRect.x + detailsOffset.X, effectiveRect.y + detailsOffset.Y, contentRect.width, effectiveRect.height - detailsOffset.Y * 2);
			GUI.Label (effectiveContentRect, technology.Effect, "PlainTextTop");
			GUI.EndGroup ();
		})
		.BuildAndRender ();
	}

	/// <summary>
	/// Starts dispatch: clears the open GUI, registers this GameObject as callback target, limits
	/// the choices to the player's sendable army positions, and enters choice mode only after the
	/// alert's OK. The 再選択 button also calls it.
	/// </summary>
	private void On戦争準備() {
		GUIManager.DestroyAll ();
		PositionChoiceManager.CallbackTarget = this.gameObject;
		PositionChoiceManager.ChoiceTargets = Global.Player.SendableArmyPositions ();

		AlertWindow.GetBuilder ().SetMessage ("攻撃対象を選択してください。").SetDepth(-1).SetOnOk (() => {
			PositionChoiceManager.BeginChoiceMode ();
		}).BuildAndRender ();
	}

	/// <summary>
	/// Builds the dispatch window for target. Route search for target is initialised before
	/// CreateUnitRows requests shortest routes. Any exception is logged through GameLog and
	/// rethrown.
	/// </summary>
	public void OnChoicedPosition(Position target) {
		try {
			Position.SearchRootInitialization (target);
			Position.SearchRootWithDetour (target, Global.Player);
			Point offset = new Point (60, 100);
			Size titleSize = new Size (200, 40);
			Size captionSize = new Size (120, 30);
			Size contentSize = new Size (120, 30);
			Size cellSize = new Size (120, 30);
			Size buttonSize = new Size (120, 40);
			int togglebuttonSizeW = 20;
			int rowMargin = 10, columnMargin = 10;
			int page = 1;
			int windowWidth = 700, windowHeight = 600;
			Rect rect = new Rect ((Screen.width - windowWidth) / 2, (Screen.height - windowHeight) / 2, windowWidth, windowHeight);

			// unitRows is captured by the delegates and replaced when a column is sorted; the
			// check marks live on the row objects, so they survive a re-sort.
			var unitRows = CreateUnitRows (target);

			// A ModalWindow on a fresh copy of dummyWindowPrefab backs this window and is also
			// passed to the confirm dialog through SetOpener.
			var opener = ((GameObject)GameObject.Instantiate (this.dummyWindowPrefab)).AddComponent<ModalWindow> ();
			ModalWindow.GetBuilder (opener)
			.SetDepth(-1)
			.SetIsDestroyMyselfOnOk(false)
			.SetWindowRect (rect)
			.SetRenderWindow (delegate {	
				GUI.Label (new Rect (offset.X, offset.Y, titleSize.W, titleSize.H), "出兵", "TitleLabel");
				GUI.BeginGroup (new Rect (offset.X, offset.Y + rowMargin + captionSize.H, captionSize.W * 5, captionSize.H));
				GUI.Label (new Rect (0, 0, captionSize.W, captionSize.H), "攻撃対象", "BoldOutLineText");
				GUI.Label (new Rect (captionSize.W, 0, captionSize.W, captionSize.H), target.Name, "PlainText");
				GUI.Label (new Rect (captionSize.W * 2, 0, captionSize.W, captionSize.H), "包囲必要人数", "BoldOutLineText");
				GUI.Label (new Rect (captionSize.W * 3, 0, captionSize.W, captionSize.H), target.包囲必要人数.ToString(), "PlainText");
				if (GUI.Button (new Rect (captionSize.W * 4, 0, buttonSize.W, buttonSize.H), "再選択")) {
					this.クリックSE.Play ();
					On戦争準備 ();
				}
				GUI.EndGroup ();

				// Headers shift right by the toggle width to line up with the data columns.
				Rect columnsRect = new Rect (offset.X + togglebuttonSizeW, offset.Y + (rowMargin + captionSize.H) * 2, (cellSize.W + columnMargin)* 4, cellSize.H);
				GUI.BeginGroup (columnsRect);
				if (GUI.Button (new Rect (0, 0, cellSize.W, cellSize.H), "拠点名", "BoldOutLineText")) {
					// Each header click returns a newly sorted list; SortBy出兵Column picks the
					// direction.
					unitRows = SortBy出兵Column (unitRows, "拠点名", unitRow => unitRow.Position.Name);
				}
				if (GUI.Button (new Rect (0 + cellSize.W + columnMargin, 0, cellSize.W, cellSize.H), "到着期間", "BoldOutLineText")) {
					unitRows = SortBy出兵Column (unitRows, "到着期間", unitRow => unitRow.到着期間);
				}
				if (GUI.Button (new Rect (0 +((cellSize.W + columnMargin) * 2), 0, cellSize.W, cellSize.H), "稼働可能人数", "BoldOutLineText")) {
					unitRows = SortBy出兵Column (unitRows, "稼働可能人数", unitRow => unitRow.Position.攻撃用兵士数);
				}
				if (GUI.Button (new Rect (0 + ((cellSize.W + columnMargin) * 3), 0, cellSize.W, cellSize.H), "兵科", "BoldOutLineText")) {
					unitRows = SortBy出兵Column (unitRows, "兵科", unitRow => unitRow.Arm.Name);
				}
				GUI.EndGroup ();

				// Keeps page at 1 or more before it is used to index rows below.
				if (page < 1) {
					page = 1;
				}
				Paginator<UnitRow> paginator = new Paginator<UnitRow> (unitRows, 7, page);
				paginator.GetPaginatedData ().ForEachWithIndex ((unitRow, i) => {
					GUI.BeginGroup (new Rect (offset.X, offset.Y + (rowMargin + captionSize.H) * 3 + (cellSize.H * i), togglebuttonSizeW + (cellSize.W + columnMargin) * 4, cellSize.H));
					// The toggle writes to the row at its index in the whole list, (page - 1) *
					// PerPage + i; for page 2 and i = 3 that is 7 + 3 = 10.
					unitRows[((page-1) * paginator.PerPage) + i].IsChecked = GUI.Toggle (new Rect (0, 0, togglebuttonSizeW, cellSize.H), unitRows[((page-1) * paginator.PerPage) + i].IsChecked, string.Empty);
					GUI.Label (new Rect (0 + togglebuttonSizeW, 0, contentSize.W, contentSize.H), unitRow.Position.Name, "PlainText");
					GUI.Label (new Rect (0 + togglebuttonSizeW + contentSize.W + columnMargin, 0, contentSize.W, contentSize.H), unitRow.到着期間 + "ヶ月", "PlainText");
					GUI.Label (new Rect (0 + togglebuttonSizeW + ((contentSize.W + columnMargin)* 2), 0, contentSize.W, contentSize.H), unitRow.Position.攻撃用兵士数.ToString(), "PlainText");
					GUI.Label (new Rect (0 + togglebuttonSizeW + ((contentSize.W + columnMargin) * 3), 0, contentSize.W, contentSize.H), unitRow.Arm.Name, "PlainText");
					GUI.EndGroup ();
				});

				GUI.Label (new Rect (400, 425, 40, 30), "page", "PlainText");
				GUI.Label (new Rect (450, 425, 40, 30), paginator.Page.ToString(), "PlainText");
				GUI.BeginGroup (new Rect (500, 425, 200, 30));
				GUI.enabled = paginator.hasPreviousPage ();
				if (GUI.Button (new Rect (0, 0, 50, 30), "<")) {
					page--;
				}
				GUI.enabled = true;

				GUI.enabled = paginator.hasNextPage ();
				if (GUI.Button (new Rect (60, 0, 50, 30), ">")) {
					page++;
				}
				GUI.enabled = true;
				GUI.EndGroup ();


				// Totals are recomputed from the checked rows on every GUI pass.
				List<UnitRow> choicedRows = unitRows.FindAll (row => row.IsChecked);
				// Upkeep adds soldiers times the arm's warCost, truncated per row: 100 soldiers at
				// 0.35 give 35 and 15 at 0.5 give 7, for 42.
				int 維持費 = choicedRows.Inject (0, (result, row) => {
					result += (int)(row.Position.攻撃用兵士数 * row.Arm.warCost);
					return result;
				});
				// City rows count as 市民兵 and Castle rows as 騎士; a checked row of any other
				// Position type adds to upkeep but to neither count.
				int 市民兵数 = choicedRows.FindAll (row => row.Position is City).Inject (0, ((result, row) => {
					result += row.Position.攻撃用兵士数;
					return result;
				}));
				int 騎士数 = choicedRows.FindAll (row => row.Position is Castle).Inject (0, ((result, row) => {
					result += row.Position.攻撃用兵士数;
					return result;
				}));

				GUI.BeginGroup (new Rect (offset.X, 450, captionSize.W * 5, 60));
				GUI.Label (new Rect (0 + captionSize.W, 0, captionSize.W, captionSize.H), "市民兵", "PlainText");
				GUI.Label (new Rect (0 + captionSize.W * 2, 0, captionSize.W, captionSize.H), "騎士", "PlainText");
				GUI.Label (new Rect (0 + captionSize.W * 3, 0, captionSize.W, captionSize.H), "合計", "PlainText");
				GUI.Label (new Rect (0 + captionSize.W * 4, 0, captionSize.W, captionSize.H), "維持費", "PlainText");
				GUI.Label (new Rect (0 + captionSize.W, captionSize.H, contentSize.W, contentSize.H), 市民兵数.ToString(), "PlainText");
				GUI.Label (new Rect (0 + captionSize.W * 2, captionSize.H, contentSize.W, contentSize.H), 騎士数.ToString(), "PlainText");
				GUI.Label (new Rect (0 + captionSize.W * 3, captionSize.H, contentSize.W, contentSize.H), (市民兵数 + 騎士数).ToString(), "PlainText");
				GUI.Label (new Rect (0 + captionSize.W * 4, captionSize.H, contentSize.W, contentSize.H), 維持費 + "/月", "PlainText");
				GUI.EndGroup ();
			}).SetOnOk(delegate {
				// OK only opens a confirmation; the sound, army creation and mark refresh run only
				// if that is accepted.
				ConfirmWindow.GetBuilder().SetDepth(-2).SetOpener(opener)
					.SetMessage("出発させますか？")
					.SetOnOk(() => {
					出兵SE.Play();
					this.CreateArmy(unitRows, target);
					this.SetMark();
				}).BuildAndRender();
			}).SetOnCheck(delegate {
				// Returns false after an alert when no row is checked, and true otherwise.
				if(!unitRows.TrueForAny(unitRow => unitRow.IsChecked)) {
					AlertWindow.GetBuilder().SetDepth(-2).SetMessage("出発させる都市が1つも選択されていません。").BuildAndRender();
					return false;
				}
				return true;
			})
			.BuildAndRender ();
		} catch(System.Exception exc) {
			GameLog.ErrorException (exc);
			throw exc;
		}
	}

	/// <summary>
	/// Sorts a copy of source: a column counter of 0 sorts descending and 1 ascending, and the
	/// counter then moves 0→1→0. So the first click on a column sorts descending, the next
	/// ascending, and each column keeps its own counter. OrderBy and OrderByDescending are stable,
	/// so ties keep their order.
	/// </summary>
	List<UnitRow> SortBy出兵Column<TKey>(List<UnitRow> source, string clickedColumnName, System.Func<UnitRow, TKey> orderby) {
		List<UnitRow> rtnUnitRows;
		if (this.出兵ColumnClickCounts [clickedColumnName] % 2 == 1) {
			rtnUnitRows = new List<UnitRow>(source.OrderBy (orderby));
		} else {
			rtnUnitRows = new List<UnitRow>(source.OrderByDescending (orderby));
		}
		this.出兵ColumnClickCounts [clickedColumnName]++;
		if (this.出兵ColumnClickCounts [clickedColumnName] >= 2) {
			this.出兵ColumnClickCounts [clickedColumnName] = 0;
		}
		return rtnUnitRows;
	}

	/// <summary>
	/// Same alternating descending-then-ascending sort for any row type, keyed by a column name in
	/// 技術開発ColumnClickCounts.
	/// </summary>
	List<TSource> SortByColumn<TSource, TKey>(List<TSource> source, Dictionary<string, int> clickCounts, string clickedColumnName, System.Func<TSource, TKey> orderby) {
		List<TSource> sortedRows;
		if (this.技術開発ColumnClickCounts [clickedColumnName] % 2 == 1) {
			sortedRows = new List<TSource>(source.OrderBy (orderby));
		} else {
			sortedRows = new List<TSource>(source.OrderByDescending (orderby));
		}
		this.技術開発ColumnClickCounts [clickedColumnName]++;
		if (this.技術開発ColumnClickCounts [clickedColumnName] >= 2) {
			this.技術開発ColumnClickCounts [clickedColumnName] = 0;
		}
		return sortedRows;
	}

	/// <summary>
	/// Clears every war position marker, then calls RenderMarks once for each position
	/// GetWarPositions returns.
	/// </summary>
	void SetMark() {
		WarPositionMarker.DestroyAllMarks();
		Position.GetWarPositions().ForEach(position => {
			WarPositionMarker.RenderMarks();
		});
	}

	/// <summary>
	/// One dispatch row: a base, its route distance and whether the player checked it. Arm and
	/// arrival time are read from the Position on each access.
	/// </summary>
	private class UnitRow {
		public UnitRow(Position position) {
			this.Position = position;
		}

		public bool IsChecked { get; set; }
		public Position Position { get; set; }
		public float Distance { get; set; }
		public Arm Arm { get { return this.Position.GetArm(); } }
		/// <summary>
		/// Arrival in whole months, rounded up: Distance 250 with MigrationLength 100 gives
		/// ceil(2.5) = 3.
		/// </summary>
		public int 到着期間 { 
			get { 
				return (int)System.Math.Ceiling(this.Distance / this.Position.GetArm().MigrationLength);
			} 
		}
	}

	/// <summary>
	/// Makes a row for each base the player can send to destination, with Distance set to the
	/// length of the route CreateShortestRoot builds for that base.
	/// </summary>
	static List<UnitRow> CreateUnitRows(Position destination) {
		return Global.Player.出兵可能拠点(destination)
			.ConvertAll(position => new UnitRow(position))
			.ConvertAll(unitRow =>  { 
				unitRow.Distance = Position.GetDistance(Position.CreateShortestRoot(unitRow.Position)); 
				return unitRow;
			});
	}

	/// <summary>
	/// Creates one Army for the player toward destination with one Unit per checked row, carrying
	/// the base's attack soldiers, arm and shortest route. A City then runs its dispatch population
	/// decrease, and a Castle's attack soldiers drop to 0. The army is saved once, after every unit
	/// is added.
	/// </summary>
	void CreateArmy(List<UnitRow> unitRows, Position destination) {
		List<UnitRow> choicedRows = unitRows.FindAll(unitRow => unitRow.IsChecked);
		Army army = new Army (Global.Player.Id, destination.Id);
		choicedRows.ForEach(unitRow => {
			// The Unit reads 攻撃用兵士数 before a castle's count is zeroed below, so it carries the
			// full count.
			Unit unit = new Unit(unitRow.Position.Id, unitRow.Position.攻撃用兵士数, unitRow.Position.GetArm(), Position.CreateShortestRoot(unitRow.Position));
			army.AddUnit(unit);
			if(unit.Position is City) {
				var city = Position.Find<City>(unit.PositionId);
				city.出兵時人口減少();
			} else if (unit.Position is Castle) {
				var castle = Position.Find<Castle>(unit.PositionId);
				castle.攻撃用兵士数 = 0;
			}
		});
		army.Save();
	}
}
