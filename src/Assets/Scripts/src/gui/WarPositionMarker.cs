/*
 * Keeps one mark object per position at war, cloned from a prefab and placed at that position's
 * object. LoadPrefabForMark must run before RenderMarks. UpdateAllMarks destroys every current
 * mark and creates them again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 交戦中の拠点に付けるマーク
/// </summary>
public static class WarPositionMarker {
    private static GameObject prefabForMark;
    private static List<GameObject> marks = new List<GameObject>();

    public static void LoadPrefabForMark() {
        prefabForMark = Resources.Load("WarPositionMark", typeof(GameObject)) as GameObject;
    }

    public static void RenderMarks() {
        Position.GetWarPositions().ForEach(position => {
            var mark = Object.Instantiate(prefabForMark) as GameObject;
            mark.transform.position = position.GameObject.transform.position;
            marks.Add(mark);
        });
    }

    public static void DestroyAllMarks() {
        marks.ForEach(mark => Object.Destroy(mark));
        // Clearing the list stops a later DestroyAllMarks from destroying the same marks again.
        marks.Clear();
    }

    public static void UpdateAllMarks() {
        DestroyAllMarks();
        RenderMarks();
    }
}
