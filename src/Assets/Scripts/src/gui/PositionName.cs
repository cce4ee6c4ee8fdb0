/*
 * After a siege, recolours the target position's Renderer to its current owning clan's colour.
 */
using UnityEngine;

/// <summary>
/// 地図上の拠点の表示
/// </summary>
public static class PositionName {
    /// <summary>攻囲戦に勝った拠点を新しい勢力の色にする</summary>
    public static void 都市表示色変更(Siege siege) {
        var position = siege.TargetPosition;
        position.GameObject.GetComponent<Renderer>().material.color = position.DependentClan().GetClanColor();
    }
}
