/*
 * Marks selectable positions during choice mode and handles clicks on them. Each instance sits in
 * a static list while it is alive. In choice mode, an instance's first Update looks up its
 * Position by GameObject name. If that position is in ChoiceTargets, it spawns a rotating mark and
 * records it in a static list. Clicking a listed position sends OnChoicedPosition to
 * CallbackTarget and ends choice mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionChoicer : MonoBehaviour
{
    private static List<GameObject> marks = new List<GameObject>();
    private static List<PositionChoicer> choicers = new List<PositionChoicer>();

    private GameObject mark;
    public GameObject prefabForMark;

    public bool IsSelectMarkRendered { get; private set; }

    public static void ClearSelectMarks()
    {
        marks.ForEach(mark =>
        {
            Destroy(mark);
        });
        marks.Clear();
    }

    public static void ClearAllIsMarkRendered()
    {
        choicers.ForEach(choicer =>
        {
            choicer.IsSelectMarkRendered = false;
        });
    }

    void Start()
    {
        choicers.Add(this);
    }

    void OnDestroy()
    {
        choicers.Remove(this);
    }

    void Update()
    {
        if (PositionChoiceManager.IsNotChoiceMode())
        {
            return;
        }

        // The flag is set even when no mark is spawned, so the ChoiceTargets lookup runs only once
        // per choice mode; ClearAllIsMarkRendered resets it.
        if (!IsSelectMarkRendered)
        {
            RenderSelectMark();
            IsSelectMarkRendered = true;
        }

        // After ClearSelectMarks destroys the mark, this field still refers to it. Unity's == null
        // is true for destroyed objects, though, so the rotation stops.
        if (mark != null)
        {
            // くるくる回転させる
            mark.transform.Rotate(0, 20 * Time.deltaTime, 0);
        }
    }

    private void RenderSelectMark()
    {
        var position = Position.FindByObjectName<Position>(gameObject.name);
        if (PositionChoiceManager.ChoiceTargets.Contains(position))
        {
            mark = Instantiate(prefabForMark) as GameObject;
            mark.transform.position = gameObject.transform.position;

            marks.Add(mark);
        }
    }

    void OnMouseUpAsButton()
    {
        if (!PositionChoiceManager.IsChoiceMode())
        {
            return; // choice modeのときのみ
        }

        if (name == null)
        {
            return;
        }

        var position = Position.FindByObjectName<Position>(name);
        if (!PositionChoiceManager.ChoiceTargets.Contains(position))
        {
            return;
        }

        // The callback runs before EndChoiceMode, so while it runs, IsChoiceMode is still true and
        // the marks still exist.
        PositionChoiceManager.CallbackTarget.SendMessage("OnChoicedPosition", position);
        PositionChoiceManager.EndChoiceMode();
    }
}
