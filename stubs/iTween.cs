// Stand-in for the iTween plug-in: only Hash and ValueTo, which FadeMaterials calls. ValueTo moves a float linearly from "from"
// to "to" over "time" seconds of game time (frames x Time.deltaTime) and sends it to the "onupdate" method of the object once a
// frame (the last call sends exactly "to"); other keys ("easetype"...) are ignored. Engine ticks the driver after Update.

using System;
using System.Collections;
using UnityEngine;

public class iTween
{
    // Pairs of key, value.
    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        if (args == null) return hash;
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        float from = ToFloat(args["from"], 0f);
        float to = ToFloat(args["to"], 0f);
        float time = ToFloat(args["time"], 1f);
        string onUpdate = args["onupdate"] as string;
        float elapsed = 0f;
        Engine.AddTicker(() =>
        {
            if (!Engine.IsAlive(target)) return false;
            elapsed += Time.deltaTime;
            bool done = elapsed >= time - 1e-4f;
            float value = done ? to : from + (to - from) * (elapsed / time);
            if (onUpdate != null) target.SendMessage(onUpdate, value);
            return !done;
        });
    }

    private static float ToFloat(object value, float fallback)
    {
        return value == null ? fallback : Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
