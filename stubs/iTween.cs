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
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        float from = ToFloat(args["from"]);
        float to = ToFloat(args["to"]);
        float time = ToFloat(args["time"]);
        string onUpdate = (string)args["onupdate"];
        float elapsed = 0f;
        Engine.AddTicker(() =>
        {
            if (!Engine.IsAlive(target)) return false;
            elapsed += Time.deltaTime;
            bool done = elapsed >= time - 1e-4f;
            float value = done ? to : from + (to - from) * (elapsed / time);
            target.SendMessage(onUpdate, value);
            return !done;
        });
    }

    private static float ToFloat(object value)
    {
        return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
