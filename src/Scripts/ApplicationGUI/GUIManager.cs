/*
 * Keeps a static stack of window layers, each a list of MonoBehaviours. Add pushes a new layer or
 * joins an existing one by index. Destroy pops the top layer and sends DestroyMyself to each of
 * its windows' GameObjects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class GUIManager {
    static List<List<MonoBehaviour>> windowHierarchy = new List<List<MonoBehaviour>>();
    static List<List<MonoBehaviour>> WindowHierarchy {
        get {
            return GUIManager.windowHierarchy;
        }
    }

    public static void Destroy() {
        if (WindowHierarchy.IsEmpty()) { return; }

        var guis = WindowHierarchy.Last();
        // The layer leaves the stack before its windows are messaged. SendMessage runs
        // synchronously, so a DestroyMyself handler already sees the shortened stack.
        GUIManager.windowHierarchy.RemoveAt(GUIManager.windowHierarchy.Count - 1);

        // A copy is iterated because guis is modified inside the loop.
        guis.ToList().ForEach(gui => {
            gui.gameObject.SendMessage("DestroyMyself");
            guis.Remove(gui);
        });
    }

    public static void DestroyAll() {
        while (WindowHierarchy.IsNotEmpty()) {
            Destroy();
        }
    }

    public static void Add(MonoBehaviour window, int? index = null) {
        if (index == null) {
            WindowHierarchy.Add(new List<MonoBehaviour>() { window });
        } else {
            // An index past the end yields null and starts a new top layer; for example, index 5
            // with two layers appends a third.
            var list = WindowHierarchy.ElementAtOrDefault(index.Value);
            if (list == null) {
                WindowHierarchy.Add(new List<MonoBehaviour>() { window});
            } else {
                list.Add(window);
            }
        }
    }
}
