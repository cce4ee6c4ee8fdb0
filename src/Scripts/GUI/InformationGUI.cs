/*
 * Draws an information menu with immediate-mode GUI. A button in OnGUI leads to a paged list of
 * armies or a list of clans. A clan row leads to a detail window, and that window leads to a
 * technology window. Each list method centres a window rect and then gives NormalWindow's builder
 * a closure that lays out the title, header and row groups and reads game data each time it runs.
 * Values used in a closure are captured locals, so a change to one, such as the army page number,
 * lasts as long as that closure does.
 */
using UnityEngine;
using System;
using System.Linq;
using Bitverse.Unity.Gui;
using Bitverse.Unity.Gui.Builder;

/// <summary>
/// メニューで「情報」を選ぶと出てくるGUIだったけど、現在は何もしません。
/// ここの内容はClanInformationに移動した
/// </summary>
[Obsolete("ここの内容はClanInformationに移動した")]
public class InformationGUI : MonoBehaviour
{
    void OnGUI()
    {
        // While a position is being chosen the whole menu is hidden, so none of its buttons can be
        // clicked during choice mode.
        if (PositionChoiceManager.IsChoiceMode())
        {
            return;
        }

        if (GUI.Button(new Rect(50, 60, 80, 30), "情報"))
        {
            if (GUI.Button(new Rect(50, 100, 80, 30), "全勢力一覧"))
            {
                勢力一覧表示();
            }

            if (GUI.Button(new Rect(130, 100, 80, 30), "全部隊一覧"))
            {
                全部隊一覧表示();
            }
        }
    }

    /// <summary>
    /// Opens a window that lists armies five per page. Each time the closure runs, it builds a
    /// Paginator over Army.All from the captured page and draws one row for each army on that page.
    /// </summary>
    private void 全部隊一覧表示()
    {
        var windowSize = new Size(700, 420);
        // Centres the window on the screen. On a 1024x768 screen it starts at ((1024-700)/2,
        // (768-420)/2) = (162, 174).
        var windowRect = new Rect((Screen.width - windowSize.W) / 2,
                                        (Screen.height - windowSize.H) / 2,
                                        windowSize.W,
                                        windowSize.H);
        var offset = new Point(80, 80);
        var captionSize = new Size(100, 30);
        // The render closure captures page, so the < and > buttons below change it for later runs,
        // and the next Paginator starts from the new value. rowCount sets both the rows per page
        // and the table height.
        var page = 1;
        var rowCount = 5;

        NormalWindow.GetBuilder()
            .SetWindowRect(windowRect)
            .SetRenderWindow(() =>
            {
                var titleContainerRect = new Rect(offset.X, offset.Y, 250, 40);
                GUI.BeginGroup(titleContainerRect);
                GUI.Label(new Rect(0, 0, titleContainerRect.width, titleContainerRect.height), "出兵中部隊一覧", "TitleLabel");
                GUI.EndGroup();

                // The column headers sit directly under the 40-pixel title, one 100-pixel column
                // each, so the five columns span x 0 to 500 inside the group.
                var listContainerRect = new Rect(titleContainerRect.x,
                                                titleContainerRect.y + titleContainerRect.height,
                                                windowSize.W,
                                                captionSize.H);
                GUI.BeginGroup(listContainerRect);
                GUI.Label(new Rect(0, 0, captionSize.W, captionSize.H), "勢力名", "BoldOutLineText");
                GUI.Label(new Rect(captionSize.W, 0, captionSize.W, captionSize.H), "目的地名", "BoldOutLineText");
                GUI.Label(new Rect(captionSize.W * 2, 0, captionSize.W, captionSize.H), "総兵力", "BoldOutLineText");
                GUI.Label(new Rect(captionSize.W * 3, 0, captionSize.W, captionSize.H), "内騎士数", "BoldOutLineText");
                GUI.Label(new Rect(captionSize.W * 4, 0, captionSize.W, captionSize.H), "内市民兵数", "BoldOutLineText");
                GUI.EndGroup();

                // The table starts one title height (40) below the header row and is rowCount*30 =
                // 150 pixels tall, which holds exactly one page of rows.
                var tableContainerRect = new Rect(listContainerRect.x,
                                                listContainerRect.y + titleContainerRect.height,
                                                windowSize.W,
                                                captionSize.H * rowCount);
                GUI.BeginGroup(tableContainerRect);
                var paginator = new Paginator<Army>(Army.All, rowCount, page);
                paginator
                    .GetPaginatedData()
                    .ForEachWithIndex((army, i) =>
                {
                    // i is the index within the current page, so a row's y is i*30 whatever the
                    // page number. For example, the third army on page 2 is drawn at y = 60.
                    GUI.Label(new Rect(0, i * captionSize.H, captionSize.W, captionSize.H), army.Clan.Lord().Name, "PlainText");
                    GUI.Label(new Rect(captionSize.W, i * captionSize.H, captionSize.W, captionSize.H), army.Destination.Name, "PlainText");
                    GUI.Label(new Rect(captionSize.W * 2, i * captionSize.H, captionSize.W, captionSize.H), army.総兵士数.ToString(), "PlainText");
                    GUI.Label(new Rect(captionSize.W * 3, i * captionSize.H, captionSize.W, captionSize.H), army.総騎士数.ToString(), "PlainText");
                    GUI.Label(new Rect(captionSize.W * 4, i * captionSize.H, captionSize.W, captionSize.H), army.総市民兵数.ToString(), "PlainText");
                });
                GUI.EndGroup();

                // The page controls sit 350 pixels right of the table's left edge, directly under
                // the 150-pixel table.
                var currentPageContainerRect = new Rect(tableContainerRect.x + 350,
                                                        tableContainerRect.y + tableContainerRect.height,
                                                        windowSize.W,
                                                        30);
                GUI.BeginGroup(currentPageContainerRect);
                GUI.Label(new Rect(0, 0, 40, 30), "page", "PlainText");
                GUI.Label(new Rect(50, 0, 40, 30), paginator.Page.ToString(), "PlainText");
                // GUI.enabled disables the button drawn next when there is no earlier or later
                // page. It is set back to true after each button so that the other arrow and later
                // controls do not inherit the disabled state.
                GUI.enabled = paginator.hasPreviousPage();
                if (GUI.Button(new Rect(100, 0, 50, 30), "<"))
                {
                    // Only the captured page changes here. This run's Paginator still holds the
                    // old page, and the new value is used when the closure next builds one.
                    page--;
                }
                GUI.enabled = true;
                GUI.enabled = paginator.hasNextPage();
                if (GUI.Button(new Rect(150, 0, 50, 30), ">"))
                {
                    page++;
                }
                GUI.enabled = true;
                GUI.EndGroup();
            })
            .BuildAndRender();
    }

    /// <summary>
    /// Opens a window listing every clan in Clan.All with its lord's name, territory count, money
    /// and soldier totals. Each row has a 詳細 button that opens 詳細画面表示 for that clan. This list has
    /// no paging.
    /// </summary>
    private void 勢力一覧表示()
    {
        var windowSize = new Size(800, 400);
        var windowRect = new Rect((Screen.width - windowSize.W) / 2,
                                        (Screen.height - windowSize.H) / 2,
                                        windowSize.W,
                                        windowSize.H);
        var offset = new Point(80, 80);
        var captionSize = new Size(100, 30);

        NormalWindow.GetBuilder()
            .SetWindowRect(windowRect)
            .SetRenderWindow(() =>
            {
                var titleContainerRect = new Rect(offset.X, offset.Y, 250, 40);
                GUI.BeginGroup(titleContainerRect);
                GUI.Label(new Rect(0, 0, titleContainerRect.width, titleContainerRect.height), "勢力一覧", "TitleLabel");
                GUI.EndGroup();

                var listContainerRect = new Rect(titleContainerRect.x,
                                                titleContainerRect.y + titleContainerRect.height,
                                                windowSize.W,
                                                captionSize.H);
                GUI.BeginGroup(listContainerRect);
                GUI.Label(new Rect(0, 0, captionSize.W, captionSize.H), "勢力名", "BoldOutLineText");
                GUI.Label(new Rect(captionSize.W, 0, captionSize.W, captionSize.H), "拠点数", "BoldOutLineText");
                GUI.Label(new Rect(captionSize.W * 2, 0, captionSize.W, captionSize.H), "金", "BoldOutLineText");
                GUI.Label(new Rect(captionSize.W * 3, 0, captionSize.W, captionSize.H), "総兵士数", "BoldOutLineText");
                GUI.Label(new Rect(captionSize.W * 4, 0, captionSize.W, captionSize.H), "内騎士数", "BoldOutLineText");
                GUI.Label(new Rect(captionSize.W * 5, 0, captionSize.W, captionSize.H), "内市民兵数", "BoldOutLineText");
                GUI.EndGroup();

                // The table group starts only 10 pixels below the header's top, and each row's y
                // adds one caption height (30) before the index, so row 0 lands 40 below the
                // header's top. The group is 6*30 = 180 tall and GUI.BeginGroup clips to it, so
                // rows 0 to 4 (y 30 to 150) fit whole.
                var tableContainerRect = new Rect(listContainerRect.x,
                                                listContainerRect.y + 10,
                                                windowSize.W,
                                                captionSize.H * 6);

                GUI.BeginGroup(tableContainerRect);
                Clan.All.ForEachWithIndex((clan, i) =>
                {
                    GUI.Label(new Rect(0, captionSize.H + captionSize.H * i, captionSize.W, captionSize.H), clan.Lord().Name, "PlainText");
                    GUI.Label(new Rect(captionSize.W, captionSize.H + captionSize.H * i, captionSize.W, captionSize.H), clan.Territories().Count.ToString(), "PlainText");
                    GUI.Label(new Rect(captionSize.W * 2, captionSize.H + captionSize.H * i, captionSize.W, captionSize.H), clan.Money.ToString(), "PlainText");
                    GUI.Label(new Rect(captionSize.W * 3, captionSize.H + captionSize.H * i, captionSize.W, captionSize.H), clan.Get総兵士数().ToString(), "PlainText");
                    GUI.Label(new Rect(captionSize.W * 4, captionSize.H + captionSize.H * i, captionSize.W, captionSize.H), clan.Get総騎士数().ToString(), "PlainText");
                    GUI.Label(new Rect(captionSize.W * 5, captionSize.H + captionSize.H * i, captionSize.W, captionSize.H), clan.Get総民兵数().ToString(), "PlainText");
                    // The button sits in a seventh column at x = 600, inside the 800-pixel window
                    // width.
                    if (GUI.Button(new Rect(captionSize.W * 6, captionSize.H + captionSize.H * i, 80, 30), "詳細"))
                    {
                        詳細画面表示(clan);
                    }

                });
                GUI.EndGroup();
            })
            .BuildAndRender();
    }

    /// <summary>
    /// Opens a window for one clan, laid out as two label/value blocks of five rows. The left block
    /// shows the name, territory count and soldier totals. The right block shows money, the two
    /// technology levels and a button that opens 技術情報表示 for the same clan.
    /// </summary>
    private void 詳細画面表示(Clan clan)
    {
        var windowSize = new Size(600, 400);
        var windowRect = new Rect((Screen.width - windowSize.W) / 2,
                                        (Screen.height - windowSize.H) / 2,
                                        windowSize.W,
                                        windowSize.H);
        var offset = new Point(80, 100);
        var captionSize = new Size(100, 30);

        NormalWindow.GetBuilder()
            .SetWindowRect(windowRect)
            .SetRenderWindow(() =>
            {
                // An outer group shifted by offset (80, 100) holds both blocks, so the coordinates
                // below are relative to that point.
                var windowContainerRect = new Rect(offset.X, offset.Y, windowSize.W, windowSize.H);
                GUI.BeginGroup(windowContainerRect);

                var leftContainerRect = new Rect(0, 0, captionSize.W * 2, captionSize.H * 5);
                GUI.BeginGroup(leftContainerRect);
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

                // The right block starts at x = 200, just after the left block's two 100-pixel
                // columns.
                var rightContainerRect = new Rect(captionSize.W * 2, 0, captionSize.W * 2, captionSize.H * 5);
                GUI.BeginGroup(rightContainerRect);
                GUI.Label(new Rect(0, 0, captionSize.W, captionSize.H), "金", "BoldOutLineText");
                GUI.Label(new Rect(captionSize.W, 0, captionSize.W, captionSize.H), clan.Money.ToString(), "PlainText");
                GUI.Label(new Rect(0, captionSize.H, captionSize.W, captionSize.H), "工作技術", "BoldOutLineText");
                GUI.Label(new Rect(captionSize.W, captionSize.H, captionSize.W, captionSize.H), clan.工作技術.ToString(), "PlainText");
                GUI.Label(new Rect(0, captionSize.H * 2, captionSize.W, captionSize.H), "冶金技術", "BoldOutLineText");
                GUI.Label(new Rect(captionSize.W, captionSize.H * 2, captionSize.W, captionSize.H), clan.冶金技術.ToString(), "PlainText");
                if (GUI.Button(new Rect(0, captionSize.H * 3, 120, 30), "技術情報"))
                {
                    技術情報表示(clan);
                }
                GUI.EndGroup();

                GUI.EndGroup();
            })
            .BuildAndRender();
    }

    /// <summary>
    /// Opens a small window listing the names of the clan's developed technologies in a
    /// three-column grid.
    /// </summary>
    private void 技術情報表示(Clan clan)
    {
        var windowSize = new Size(400, 300);
        var windowRect = new Rect((Screen.width - windowSize.W) / 2,
                                        (Screen.height - windowSize.H) / 2,
                                        windowSize.W,
                                        windowSize.H);
        var offset = new Point(40, 50);
        var captionSize = new Size(100, 30);

        NormalWindow.GetBuilder()
            .SetWindowRect(windowRect)
            .SetRenderWindow(() =>
            {
                var windowContainerRect = new Rect(offset.X, offset.Y, windowSize.W, windowSize.H);
                GUI.BeginGroup(windowContainerRect);

                GUI.Label(new Rect(0, 0, captionSize.W, captionSize.H), "開発済技術", "BoldOutLineText");

                var tableContainerRect = new Rect(0, captionSize.H, 400, 250);
                GUI.BeginGroup(tableContainerRect);
                clan.開発済技術.ForEachWithIndex((technology, i) =>
                {
                    // The index is split into column i%3 and row i/3 (integer division). For
                    // example, i = 4 goes to column 1, row 1, at (100, 30). The 400x250 group
                    // holds eight whole 30-pixel rows, so the first 24 technologies are fully
                    // visible.
                    GUI.Label(new Rect(captionSize.W * (i % 3), captionSize.H * (i / 3), captionSize.W, captionSize.H), technology.Name, "PlainText");
                });
                GUI.EndGroup();

                GUI.EndGroup();
            })
            .BuildAndRender();
    }
}
