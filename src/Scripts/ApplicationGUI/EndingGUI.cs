/*
 * Draws the ending screen: a background, a centred title image, a history heading and a framed
 * list of History entries. The list shows 15 entries per page, with "<" and ">" buttons that step
 * the page field and a button that loads the "title" scene. The page field persists between GUI
 * passes, while the Paginator is rebuilt from History.All on every pass.
 */
using UnityEngine;
using System.Linq;

public class EndingGUI : ApplicationGUI {

    public GUISkin skin;

    public Texture2D bg;
    public Texture2D title;
    public Texture2D historyTitle;

    float scrollBarValue;

    //ページ数
    int page = 1 ;

    protected override void TemplateOnGUI() {
        GUI.skin = skin;
        Render();
    }

    private void Render() {
        GUI.Box(new Rect(0, 0, bg.width, bg.height), bg, string.Empty);
        Rect titleRect = new Rect((Screen.width - title.width) / 2, 50, title.width, title.height);
        GUI.Label(titleRect, title, string.Empty);

        //テキストボックス領域
        Size textAreaSize = new Size(800, 500);

        Rect baseGroupRect = new Rect((Screen.width - textAreaSize.W) / 2, titleRect.y + titleRect.height, historyTitle.width, historyTitle.height);
        GUI.Label(baseGroupRect, historyTitle, string.Empty);

        // Built on every OnGUI pass from the current page. Fifteen rows of 30 px take 450 px,
        // which fits inside the inner area of 500 - 2 * 5 = 490 px.
        var pager = new Paginator<History>(History.All, 15, this.page);
        
        //ページ送り
        Rect pagerGroupRect = new Rect(600, baseGroupRect.y + 20, 200, 30);
        GUI.BeginGroup(pagerGroupRect);
        GUI.Label(new Rect(0, 0, 40, 30), "page", "PlainText");
        GUI.Label(new Rect(50, 0, 40, 30), pager.Page.ToString(), "PlainText");
        GUI.BeginGroup(new Rect(100, 0, 100, 30));
        // Each button is disabled while the paginator reports no page in that direction, so page
        // only moves towards pages it reports.
        GUI.enabled = pager.hasPreviousPage();
        if (GUI.Button(new Rect(0, 0, 50, 30), "<")) {
            page--;
        }
        GUI.enabled = true;
        GUI.enabled = pager.hasNextPage();
        if (GUI.Button(new Rect(50, 0, 50, 30), ">")) {
            page++;
        }
        GUI.enabled = true;
        GUI.EndGroup();
        GUI.EndGroup();

        //タイトルに戻る
        Rect toTitleButtonRect = new Rect(pagerGroupRect.x + pagerGroupRect.width + 10, pagerGroupRect.y, 120, 30);
        if (GUI.Button(toTitleButtonRect, "タイトルへ")) {
            Application.LoadLevel("title");
        }

        // Centred horizontally just under the history heading; for example, a 1280 px wide screen
        // gives x = (1280 - 800) / 2 = 240.
        Rect textAreaRect = new Rect((Screen.width - textAreaSize.W) / 2, baseGroupRect.y + baseGroupRect.height, textAreaSize.W, textAreaSize.H);
        GUI.Box(textAreaRect, string.Empty);

        Point innerRectPoint = new Point(5, 5);
        Rect paddingRect = new Rect(textAreaRect.x + innerRectPoint.X, textAreaRect.y + innerRectPoint.Y, textAreaSize.W - innerRectPoint.X * 2, textAreaSize.H - innerRectPoint.Y * 2);

        Size row = new Size(paddingRect.width, 30);
        GUI.BeginGroup(paddingRect);
        // Row i is drawn at y = i * 30 relative to the padded group, so the first entry sits 5 px
        // inside the box.
        pager.GetPaginatedData().ForEachWithIndex((history, i) => {
            GUI.Label(new Rect(0, i * row.H, row.W, row.H), history.CreateYM.ToString("yyyy/MM") + "  " + history.Text, "PlainText");
        });

        GUI.EndGroup();
    }
}
