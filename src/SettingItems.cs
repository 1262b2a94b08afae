using System;
using UnityEngine;
using CoreFramework;
using HardwareInterface;


public class PIDeviceInfoItemBaseView : UIView
{
    public SettingPageConfig.SettingItem _DataItem;
}
public class PIDeviceInfoController : UIController { }

/// <summary>
/// Device settings live in the connected device's store keyed by their REQ_ command; items without a
/// command (CMD_UNDEFINED) are the app's own settings, kept in PlayerPrefs under their title.
/// </summary>
public static class PISettingDeviceParser
{
    public static bool DoAppCmd(SettingPageConfig.SettingItem item, int value, PIDeviceInfoItemBaseView parent, string extra)
    {
        if (item._EnumCmdReq != ENUM_COMMAND_DEF.CMD_UNDEFINED)
        {
            return false;
        }
        PlayerPrefs.SetInt(item._Title, value);
        PlayerPrefs.Save();
        return true;
    }

    public static void SetValueByCmd(ENUM_COMMAND_DEF cmd, int value, object extra = null)
    {
        MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(cmd, value, extra);
    }

    public static int GetIntValueByCmd(ENUM_COMMAND_DEF cmd)
    {
        object value = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<object>(cmd, 0);
        return value == null ? -1 : Convert.ToInt32(value);
    }

    public static int GetAppCmdValue(SettingPageConfig.SettingItem item)
    {
        return PlayerPrefs.GetInt(item._Title, 0);
    }

    public static int GetAppCmdValue(PIDeviceInfoItemBaseView view)
    {
        return GetAppCmdValue(view._DataItem);
    }
}

/// <summary>A quality option row of the picker; its USBToggle sends the row's value.</summary>
public class WTQualityItem : UIView
{
    public PIDeviceInfoItemBaseView mParentDeviceInfoItemBaseView;
    public SettingPageConfig.SettingItem mItem;
    public SettingPageConfig.OpionTable.OptionItem mOptionItem;
    public ENUM_COMMAND_DEF mCmd;
    public int mValue;
    public LocalizedText mTitle;
    public USBToggle mToggle;

    protected override void Start()
    {
        base.Start();
        mTitle.SetLocalizationName(mOptionItem._Name);
        // Runs before the toggle's own Start, which shows the row as its start value says: on when
        // the device's stored value is the row's.
        mToggle._InitIsOn = mToggle.isOn || PISettingDeviceParser.GetIntValueByCmd(mCmd) == mValue;
    }
}
