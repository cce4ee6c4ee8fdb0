/*
 * Draws the status cell of one technology row in the player's development list. When the
 * technology is developed or in development, the cell is a label. Otherwise it is a button that
 * asks for confirmation and then starts development for the player clan.
 */
using UnityEngine;

/// <summary>
/// 技術開発一覧のStatus欄
/// </summary>
public class TechnologyDevelopmentView {
    Rect rect;
    Technology technology;

    public static TechnologyDevelopmentView Create(Rect rect, Technology technology) {
        var view = new TechnologyDevelopmentView();
        view.rect = rect;
        view.technology = technology;
        return view;
    }

    public void RenderDevelopmentState(AudioSource 技術開発導入SE, AudioSource クリックSE) {
        var clan = Global.Player;
        if (clan.Is技術開発済(technology.Kind)) {
            GUI.Label(rect, "開発済", "PlainTextCenter");
        } else if (clan.Is技術開発中(technology.Kind)) {
            GUI.Label(rect, "残" + clan.残開発期間(technology.Kind) + "ヶ月", "PlainTextCenter");
        } else {
            // The button is enabled only when CanDevelop allows it for the player clan.
            GUI.enabled = technology.CanDevelop(clan);
            if (GUI.Button(rect, "開発")) {
                クリックSE.Play();
                ConfirmWindow.GetBuilder().SetDepth(-2).SetMessage(technology.Name + "を開発しますか？").SetOnOk(() => {
                    clan.技術開発開始(technology);
                    技術開発導入SE.Play();
                }).BuildAndRender();
            }
            // Restoring GUI.enabled keeps the controls drawn after this cell from being greyed
            // out.
            GUI.enabled = true;
        }
    }
}
