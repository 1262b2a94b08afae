/*
 * Loads two key-value text files into dictionaries once, when each singleton is first built.
 * Localisation lookups fall back to the key itself, and app settings fall back to null.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>The app's strings by name, read from Data/Localization.txt (name=text lines).</summary>
public class LocalizationConfig : Singleton<LocalizationConfig>
{
    readonly Dictionary<string, string> strings = DataFile.Read("Localization.txt");

    public string GetStringByName(string key)
    {
        string text;
        return strings.TryGetValue(key, out text) ? text : key;
    }
}

/// <summary>The app's build and run settings, read from Data/AppInfo.txt (KEY=value lines).</summary>
public class AppInfoConfig : Singleton<AppInfoConfig>
{
    readonly Dictionary<string, string> values = DataFile.Read("AppInfo.txt");

    public string GetValueByKey(string key)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : null;
    }
}

static class DataFile
{
    public static Dictionary<string, string> Read(string name)
    {
        var result = new Dictionary<string, string>();
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", name)))
        {
            int eq = line.IndexOf('=');
            // Splits at the first '=', so "A = x=y" gives key "A" and value "x=y". Lines without a
            // key or starting with '#' are skipped, and a repeated key keeps the last value.
            if (eq > 0 && !line.StartsWith("#")) result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
        }
        return result;
    }
}
