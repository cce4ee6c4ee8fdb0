/*
 * Draws the status cell of one technology row in a castle's importation list. When the technology
 * is imported or still being imported, the cell is a label. Otherwise it is a button that asks for
 * confirmation and then starts the import for the castle's owning clan.
 */
using UnityEngine;

/// <summary>
/// 技術導入一覧のStatus欄
/// </summary>
public class TechnologyImportationView {
    Rect rect;
    CastleImportationTechnology technology;
    Castle castle;

    public static TechnologyImportationView Create(Rect rect, CastleImportationTechnology technology, Castle castle) {
        var view = new TechnologyImportationView();
        view.rect = rect;
        view.technology = technology;
        view.castle = castle;
        return view;
    }

    /// <summary>
    /// The checks run in order: already imported, then importing (for example "残3ヶ月"), and only
    /// then the button. The button is enabled only when CanImport allows it.
    /// </summary>
    public void RenderImportationState(AudioSource 技術開発導入SE, AudioSource クリックSE) {
        var clan = castle.DependentClan();
        if (castle.Is技術導入済(technology.Kind)) {
            GUI.Label(rect, "導入済", "PlainTextCenter");
        } else if (castle.Is技術導入中(technology.Kind)) {
            GUI.Label(rect, "残" + castle.残導入期間(technology.Kind) + "ヶ月", "PlainTextCenter");
        } else {
            GUI.enabled = technology.CanImport(clan, castle);
            if (GUI.Button(rect, "導入")) {
                クリックSE.Play();
                ConfirmWindow.GetBuilder().SetDepth(-2).SetMessage(technology.Name + "を導入しますか？").SetOnOk(() => {
                    castle.技術導入開始(technology, clan);
                    技術開発導入SE.Play();
                }).BuildAndRender();
            }
            // Restoring GUI.enabled keeps the controls drawn after this cell from being greyed
            // out.
            GUI.enabled = true;
        }
    }
}
