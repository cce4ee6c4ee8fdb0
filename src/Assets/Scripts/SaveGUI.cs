/*
 * Shows a save window with one row per slot from SaveLoadUtils.GetSaveData and writes the current
 * game into the slot the player picks. Awake reads the slots once, and OnGUI builds the modal
 * window a single time. An occupied row shows its stored summary and asks for confirmation before
 * overwriting, while an empty row saves at once. After a save the slot list is read again and
 * GUIManager.Destroy is called.
 */
using UnityEngine;

public class SaveGUI : MonoBehaviour {
    /// <summary>
    /// One entry per slot; a null entry means the slot has no file and is drawn by NoDataRow.
    /// </summary>
    StoreDatum[] saveData;
    bool renderedWindow = false;

    void Awake() {
        saveData = SaveLoadUtils.GetSaveData();
    }

    void OnGUI() {
        // The flag limits RenderWindow to the first GUI pass, so the builder runs once for this
        // component rather than on every OnGUI event.
        if (this.renderedWindow) return;
        RenderWindow();
        renderedWindow = true;
    }

    void RenderWindow() {
        var modalWindowSize = new Size(740, 700);
        var modalWindow = new Rect(
            (Screen.width - modalWindowSize.W) / 2f,
            (Screen.height - modalWindowSize.H) / 2f,
            modalWindowSize.W,
            modalWindowSize.H
        );
        var standard = new Point(modalWindow.width / 10, modalWindow.height / 5);
        var titleSize = new Size(120, 40);
        var rowSizeH = 40;
        var columnSize = new Size(100, 30);

        ModalWindow.GetBuilder()
                   .SetIsRenderOkButton(false)
                   .SetWindowRect(modalWindow)
                   .SetDepth(-1)
                   .SetRenderWindow(() => {
                       GUI.Label(new Rect(standard.X, standard.Y, titleSize.W, titleSize.H), "SAVE", "TitleLabel");

                       saveData.ForEachWithIndex((datum, i) => {
                           // Each row sits below the 40-pixel title and a 20-pixel gap, 40 pixels
                           // per row: with standard.Y = 140 (a fifth of 700), row 0 is at 200 and
                           // row 3 at 320.
                           var curStandard = new Point(standard.X, standard.Y + titleSize.H + 20 + rowSizeH * (i));
                           if (datum == null) {
                               NoDataRow(columnSize, i, curStandard);
                           } else {
                               DataRow(columnSize, datum, i, curStandard);
                           }
                       });
                   }).SetOnCancel(() => {
                       var saveGUIObject = GameObject.Find("SaveGUI");
                       if (saveGUIObject != null) {
                           GameObject.Destroy(saveGUIObject);
                       }
                   })
                   .BuildAndRender();
    }

    void DataRow(Size columnSize, StoreDatum datum, int i, Point standard) {
        GUI.Label(new Rect(standard.X, standard.Y, columnSize.W, columnSize.H), datum.DisplayInformation.LoadName, "PlainText");
        GUI.Label(new Rect(standard.X + columnSize.W, standard.Y, columnSize.W, columnSize.H), datum.DisplayInformation.CurrentYM, "PlainText");
        GUI.Label(new Rect(standard.X + columnSize.W * 2, standard.Y, columnSize.W, columnSize.H), datum.DisplayInformation.TerritoryCount + "ヶ所所有", "PlainText");
        GUI.Label(new Rect(standard.X + columnSize.W * 3, standard.Y, columnSize.W, columnSize.H), datum.DisplayInformation.SaveDateTime.ToString("yyyy/M/d"), "PlainText");
        // Both formats are unpadded, so 9:05:03 is shown as 9:5:3.
        GUI.Label(new Rect(standard.X + columnSize.W * 4, standard.Y, columnSize.W, columnSize.H), datum.DisplayInformation.SaveDateTime.ToString("H:m:s"), "PlainText");

        if (GUI.Button(new Rect(standard.X + columnSize.W * 5, standard.Y, columnSize.W, columnSize.H), "SAVE")) {
            // An occupied slot is overwritten only after the player confirms in a window one depth
            // below this one.
            ConfirmWindow.GetBuilder().SetDepth(-2).SetMessage("データを上書きしても良いですか？").SetOnOk(() => {
                save(i);
            }).BuildAndRender();
        }
    }

    void NoDataRow(Size columnSize, int i, Point standard) {
        GUI.Label(new Rect(standard.X, standard.Y, columnSize.W * 2, columnSize.H), "データがありません", "PlainText");

        if (GUI.Button(new Rect(standard.X + columnSize.W * 5, standard.Y, columnSize.W, columnSize.H), "SAVE")) {
            save(i);
        }
    }

    void save(int i) {
        // SaveXMLDatum rethrows on failure, so a failed write skips the refresh and
        // GUIManager.Destroy below.
        SaveLoadUtils.SaveXMLDatum(i);
        saveData = SaveLoadUtils.GetSaveData();
        GUIManager.Destroy();
    }
}
