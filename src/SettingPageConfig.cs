/*
 * Parses a per-device settings text file into a two-level tree. The root holds one sub-table per
 * distinct first field. Each sub-table holds its setting items in file order, each with a command
 * enum and a list of option names. LocalizedText sets its text from LocalizationConfig's string
 * for a name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using HardwareInterface;

public class SettingPageConfig
{
    public class SettingItem
    {
        public string _Title;
        public ENUM_COMMAND_DEF _EnumCmdReq;
        public OpionTable _OptionTable;
    }
    public class OpionTable
    {
        public class OptionItem
        {
            public string _Name;
        }
        public List<OptionItem> _Items = new List<OptionItem>();
    }

    private string _TableTitle;
    private List<SettingPageConfig> _SubTables = new List<SettingPageConfig>();
    private List<SettingItem> _Items = new List<SettingItem>();

    /// <summary>
    /// Returns the first sub-table whose title matches exactly, or null. Load relies on that null
    /// to create a table the first time a title appears.
    /// </summary>
    public SettingPageConfig GetSubTableSettingPageConfig(string tableTitleName)
    {
        return _SubTables.Find(t => t._TableTitle == tableTitleName);
    }

    public List<SettingItem> GetItems()
    {
        return _Items;
    }

    /// <summary>Reads Data/Settings_{device}.txt: one item a line, "table|title|command|option,option...".</summary>
    public static SettingPageConfig Load(string device)
    {
        SettingPageConfig main = new SettingPageConfig();
        // The file is read relative to the application's base directory; a missing file makes
        // ReadAllLines throw.
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "Settings_" + device + ".txt")))
        {
            string[] f = line.Split('|');
            // Skips lines that do not split into exactly four fields or that start with #. Nothing
            // is trimmed, so spaces stay part of the names. A line "Camera|Mode|X|Auto,Manual",
            // where X names an ENUM_COMMAND_DEF member, adds item Mode with options Auto and
            // Manual to sub-table Camera.
            if (f.Length != 4 || line.StartsWith("#"))
            {
                continue;
            }
            SettingPageConfig table = main.GetSubTableSettingPageConfig(f[0]);
            if (table == null)
            {
                table = new SettingPageConfig { _TableTitle = f[0] };
                main._SubTables.Add(table);
            }
            // Enum.Parse is case-sensitive here and throws on a name that is not a member, which
            // aborts the whole Load.
            SettingItem item = new SettingItem { _Title = f[1], _EnumCmdReq = (ENUM_COMMAND_DEF)Enum.Parse(typeof(ENUM_COMMAND_DEF), f[2]), _OptionTable = new OpionTable() };
            // An empty fourth field still yields one option, whose name is empty.
            foreach (string name in f[3].Split(','))
            {
                item._OptionTable._Items.Add(new OpionTable.OptionItem { _Name = name });
            }
            table._Items.Add(item);
        }
        return main;
    }
}

public class LocalizedText : Text
{
    public void SetLocalizationName(string name)
    {
        text = Singleton<LocalizationConfig>.Instance.GetStringByName(name);
    }
}
