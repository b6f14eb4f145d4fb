/*
 * Builds three lookups from the Countrys enum names, each split at the underscore: symbols maps
 * the second part to the first, names maps the first to the second, and flags maps the first part
 * to a texture loaded from Resources. Initialize must run before any getter.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

using System.Collections.Generic;

public static class Country
{
    private static Dictionary<string, string> symbols;
    private static Dictionary<string, string> names;
    private static Dictionary<string, Texture> flags;

    public static void Initialize()
    {
        symbols = new Dictionary<string, string>();
        names = new Dictionary<string, string>();
        flags = new Dictionary<string, Texture>();

        string[] values = System.Enum.GetNames(typeof(Countrys));
        foreach (string value in values)
        {
            // Each enum name needs an underscore; two names sharing a part make Dictionary.Add
            // throw.
            string[] items = value.Split(new char[] {'_'});
            symbols.Add(items[1], items[0]);
            names.Add(items[0], items[1]);
            // The as cast leaves null when the resource is missing or is not a texture.
            flags.Add(items[0], Resources.Load("logo/countries/" + items[0]) as Texture);
        }
    }

    public static Texture GetFlag(string symbol)
    {
        // An unknown key throws KeyNotFoundException.
        return flags[symbol];
    }

    public static Texture GetFlag(Countrys country)
    {
        return GetFlag(country.ToString().Split(new char[] {'_'})[0]);
    }

    public static string GetSymbol(object nameKey)
    {
        return symbols[nameKey.ToString()];
    }

    public static string GetName(object symbolKey)
    {
        return names[symbolKey.ToString()];
    }

    /// <summary>
    /// Dictionary value order is not guaranteed by the library, so the array order is whatever it
    /// enumerates.
    /// </summary>
    public static string[] GetSymbolArray()
    {
        string[] values = new string[symbols.Count];
        symbols.Values.CopyTo(values, 0);
        return values;
    }

    public static string[] GetNameArray()
    {
        string[] values = new string[names.Count];
        names.Values.CopyTo(values, 0);
        return values;
    }
}
