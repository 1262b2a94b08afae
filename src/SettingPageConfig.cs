using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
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
        public List<OptionItem> _Items;
    }
    public SettingPageConfig GetSubTableSettingPageConfig(string tableTitleName) => default;
    public List<SettingItem> GetItems() => default;
}

public class LocalizedText : Text
{
    public void SetLocalizationName(string key) { }
}
