/*
 * Holds a parenting helper and string readers for table and server values. Each reader parses with
 * the invariant culture and ignores TryParse's result, so unreadable, null or out-of-range text
 * yields 0. The array readers split first, then read each part the same way.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Small helpers: parenting and the string reads of table and server values (0 when unreadable).
/// </summary>
public class Util
{
    /// <summary>
    /// Puts obj under parent at the parent's origin, unrotated and unscaled.
    /// </summary>
    public static void SetParent(GameObject obj, GameObject parent)
    {
        // Assigning parent keeps the world pose, so the local values are reset afterwards.
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localScale = Vector3.one;
    }

    public static int Str2Int(string str)
    {
        int value;
        // For example, "12" gives 12, while "1.5" and "" give 0, since NumberStyles.Integer admits
        // no decimal point.
        int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public static float Str2Float(string str)
    {
        // With the invariant culture the decimal mark is '.' and no group separator is allowed, so
        // "1,5" gives 0.
        float value;
        float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public static decimal Str2Decimal(string str)
    {
        decimal value;
        decimal.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public static int[] Str2IntArray(string str, char separator)
    {
        string[] items = Str2StringArray(str, separator);
        int[] values = new int[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            // For example, "1|a|3" with '|' gives {1, 0, 3}, and an empty part, as in "1||3", also
            // reads as 0.
            values[i] = Str2Int(items[i]);
        }
        return values;
    }

    public static string[] Str2StringArray(string str, char separator)
    {
        // Null or empty gives an empty array, not the single empty element that Split returns for
        // "".
        if (string.IsNullOrEmpty(str))
        {
            return new string[0];
        }
        return str.Split(separator);
    }
}
