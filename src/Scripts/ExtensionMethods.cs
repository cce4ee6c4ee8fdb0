/*
 * Small helpers over strings, lists and sequences, each a thin wrapper around one LINQ, List or
 * string call, so that calling code can chain them. GetScenarioDirectories relies on ToInt to sort
 * scenario folders.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 拡張メソッド
/// </summary>
public static class ExtensionMethods {
    /// <summary>
    /// int.Parse throws on null, empty, non-numeric or out-of-range text.
    /// </summary>
    public static int ToInt(this string str) {
        return int.Parse(str);
    }

    /// <summary>条件に合うものを除いたリスト</summary>
    public static List<T> Reject<T>(this List<T> list, Predicate<T> match) {
        return list.FindAll(element => !match(element));
    }

    /// <summary>seedから始めて畳み込む</summary>
    public static TResult Inject<T, TResult>(this IEnumerable<T> source, TResult seed, Func<TResult, T, TResult> func) {
        return source.Aggregate(seed, func);
    }

    public static void ForEachWithIndex<T>(this IEnumerable<T> source, Action<T, int> action) {
        int i = 0;
        // ToList copies the source first, so the action may change the source collection without
        // breaking the loop; indexes start at 0.
        foreach (var element in source.ToList()) {
            action(element, i++);
        }
    }

    /// <summary>キーごとのリストに分ける</summary>
    public static Dictionary<TKey, List<T>> PartitionedDictionary<T, TKey>(this List<T> list, Func<T, TKey> keySelector) {
        // One dictionary is threaded through every step and returned; for [1, 2, 3] with key x % 2
        // the result holds 1 mapped to [1, 3] and 0 mapped to [2], each list in input order.
        return list.Inject(new Dictionary<TKey, List<T>>(), (result, element) => {
            var key = keySelector(element);
            if (!result.ContainsKey(key)) {
                result.Add(key, new List<T>());
            }
            result[key].Add(element);
            return result;
        });
    }

    public static bool IsEmpty<T>(this IEnumerable<T> source) {
        // Any stops at the first element, so these checks do not walk the whole sequence.
        return !source.Any();
    }

    public static bool IsNotEmpty<T>(this IEnumerable<T> source) {
        return source.Any();
    }

    public static bool TrueForAny<T>(this List<T> list, Predicate<T> match) {
        return list.Exists(match);
    }

    public static T Tap<T>(this T obj, Action<T> action) {
        // Runs the action only for its side effect and hands back the same object, so it can sit
        // inside a call chain.
        action(obj);
        return obj;
    }

    /// <summary>nullを除いたリスト</summary>
    public static List<T> Compact<T>(this List<T> list) where T : class {
        return list.FindAll(element => element != null);
    }

    public static string Join<T>(this IEnumerable<T> source, string separator) {
        // Each element is turned into text with ToString; null elements become empty strings.
        return string.Join(separator, source);
    }
}
