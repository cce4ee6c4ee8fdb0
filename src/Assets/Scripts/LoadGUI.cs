/*
 * Shows the load window with one row per save slot, using the slots read at Awake. Each filled row
 * has a LOAD button that loads that slot, destroys the GUIs and loads the game scene. Cancelling
 * destroys the object named LoadGUI. OnGUI builds the window only on its first call.
 */
using UnityEngine;

public class LoadGUI : MonoBehaviour {
    StoreDatum[] saveData;
    bool renderedWindow = false;

    void Awake() {
        // A null entry is an empty slot, and its row is drawn as "データがありません" with no button.
        saveData = SaveLoadUtils.GetSaveData();
    }

    void OnGUI() {
        // The window is built once, not on every OnGUI call.
        if (this.renderedWindow) return;
        RenderWindow();
        renderedWindow = true;
    }

    void RenderWindow() {
        // The window is centred on the screen. For a 1024 x 768 screen: x = (1024 - 740) / 2 = 142
        // and y = (768 - 700) / 2 = 34.
        var modalWindowSize = new Size(740, 700);
        var modalWindow = new Rect(
            (Screen.width - modalWindowSize.W) / 2f,
            (Screen.height - modalWindowSize.H) / 2f,
            modalWindowSize.W,
            modalWindowSize.H
        );
        // The content origin is one tenth of the window width and one fifth of its height, which
        // gives (74, 140).
        var standard = new Point(modalWindow.width / 10, modalWindow.height / 5);
        var titleSize = new Size(120, 40);
        var rowSizeH = 40;
        var columnSize = new Size(100, 30);

        ModalWindow.GetBuilder()
                   .SetIsRenderOkButton(false)
                   .SetWindowRect(modalWindow)
                   .SetDepth(-1)
                   .SetRenderWindow(() => {
                       GUI.Label(new Rect(standard.X, standard.Y, titleSize.W, titleSize.H), "LOAD", "TitleLabel");

                       saveData.ForEachWithIndex((datum, i) => {
                           // Rows start 20 px below the title and are 40 px apart. For example, i
                           // = 2 gives 140 + 40 + 20 + 80 = 280.
                           var y = standard.Y + titleSize.H + 20 + rowSizeH * i;
                           if (datum == null) {
                               GUI.Label(new Rect(standard.X, y, columnSize.W * 2, columnSize.H), "データがありません", "PlainText");
                               return;
                           }
                           var information = datum.DisplayInformation;
                           GUI.Label(new Rect(standard.X, y, columnSize.W, columnSize.H), information.LoadName, "PlainText");
                           GUI.Label(new Rect(standard.X + columnSize.W, y, columnSize.W, columnSize.H), information.CurrentYM, "PlainText");
                           GUI.Label(new Rect(standard.X + columnSize.W * 2, y, columnSize.W, columnSize.H), information.TerritoryCount + "ヶ所所有", "PlainText");
                           // Columns are 100 px wide, and column k starts at X + 100k. The date
                           // and time formats have no zero padding, so 09:05:03 shows as "9:5:3".
                           GUI.Label(new Rect(standard.X + columnSize.W * 3, y, columnSize.W, columnSize.H), information.SaveDateTime.ToString("yyyy/M/d"), "PlainText");
                           GUI.Label(new Rect(standard.X + columnSize.W * 4, y, columnSize.W, columnSize.H), information.SaveDateTime.ToString("H:m:s"), "PlainText");
                           if (GUI.Button(new Rect(standard.X + columnSize.W * 5, y, columnSize.W, columnSize.H), "LOAD")) {
                               load(i);
                           }
                       });
                   }).SetOnCancel(() => {
                       // The lookup is by object name, which matches the name the load scene gives
                       // this object.
                       var loadGUIObject = GameObject.Find("LoadGUI");
                       if (loadGUIObject != null) {
                           GameObject.Destroy(loadGUIObject);
                       }
                   })
                   .BuildAndRender();
    }

    /// <summary>
    /// Slot i is read before the GUIs are destroyed and the game scene is loaded.
    /// </summary>
    void load(int i) {
        SaveLoadUtils.LoadXMLDatum(i);
        GUIManager.DestroyAll();
        NowLoadingGUI.Load("Landesherr");
    }
}
