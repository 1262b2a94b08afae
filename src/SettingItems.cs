using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
using HardwareInterface;


public class PIDeviceInfoItemBaseView : UIView { }
public class PIDeviceInfoController : UIController { }

public static class PISettingDeviceParser
{
    public static bool DoAppCmd(SettingPageConfig.SettingItem item, int value, PIDeviceInfoItemBaseView parent, string extra) => default;
    public static void SetValueByCmd(ENUM_COMMAND_DEF cmd, int value, object extra = null) { }
    public static int GetIntValueByCmd(ENUM_COMMAND_DEF cmd) => default;
    public static int GetAppCmdValue(SettingPageConfig.SettingItem item) => default;
    public static int GetAppCmdValue(PIDeviceInfoItemBaseView view) => default;
}

public class WTQualityItem : UIView
{
    public PIDeviceInfoItemBaseView mParentDeviceInfoItemBaseView;
    public SettingPageConfig.SettingItem mItem;
    public SettingPageConfig.OpionTable.OptionItem mOptionItem;
    public ENUM_COMMAND_DEF mCmd;
    public int mValue;
    public Toggle mToggle;
}
public class WTEVItem : UIView
{
    public PIDeviceInfoItemBaseView mParentDeviceInfoItemBaseView;
    public SettingPageConfig.SettingItem mItem;
    public SettingPageConfig.OpionTable.OptionItem mOptionItem;
    public ENUM_COMMAND_DEF mCmd;
    public int mValue;
    public Toggle mToggle;
}
public class WTAudioItem : UIView
{
    public PIDeviceInfoItemBaseView mParentDeviceInfoItemBaseView;
    public SettingPageConfig.SettingItem mItem;
    public SettingPageConfig.OpionTable.OptionItem mOptionItem;
    public ENUM_COMMAND_DEF mCmd;
    public int mValue;
    public Toggle mToggle;
}

