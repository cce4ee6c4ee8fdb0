/*
 * Holds the static position-choice state shared with PositionChoicer. Callers set ChoiceTargets
 * and CallbackTarget and then call BeginChoiceMode. EndChoiceMode removes the marks and resets
 * each choicer's rendered flag, so the next choice mode draws the marks again. An instance's
 * Update ends choice mode when the right mouse button is released.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionChoiceManager : MonoBehaviour
{
    private static bool isChoiceMode = false;
    public static GameObject CallbackTarget { get; set; } // このインスタンスのメンバメソッドOnChoicedPosition(Position)が呼ばれる
    public static List<Position> ChoiceTargets { get; set; }

    public static void BeginChoiceMode()
    {
        isChoiceMode = true;
    }

    public static bool IsChoiceMode()
    {
        return isChoiceMode;
    }

    public static bool IsNotChoiceMode()
    {
        return !isChoiceMode;
    }

    public static void EndChoiceMode()
    {
        PositionChoicer.ClearSelectMarks();
        PositionChoicer.ClearAllIsMarkRendered();
        isChoiceMode = false;
    }

    void Update()
    {
        if (IsNotChoiceMode())
        {
            return;
        }

        //右クリックでキャンセル
        if (Input.GetMouseButtonUp(1))
        {
            EndChoiceMode();
        }
    }
}
