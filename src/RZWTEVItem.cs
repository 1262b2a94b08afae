/*
 * One toggle row for the EV setting in the option view, filled in by RZWTPIItemOptionView after
 * instantiation. Start sets the localized title and the image alpha from the toggle's state.
 * Toggle changes update the alpha and the ChooseImage marker. Selecting the row runs an app-side
 * command through DoAppCmd or, if that returns false, stores the value and sends a device command.
 * The listener is added on enable and removed on disable.
 */
using System;
using CoreFramework;
using UnityEngine.UI;
using UnityEngine;
using HardwareInterface;

/*
 * RezWT/Rezolution Photo EV Item in Item Option View
 * */
public class RZWTEVItem : CoreFramework.UIView
{
    public PIDeviceInfoItemBaseView mParentDeviceInfoItemBaseView;

    public SettingPageConfig.SettingItem mItem;

    public SettingPageConfig.OpionTable.OptionItem mOptionItem;

    public ENUM_COMMAND_DEF mCmd;

    public int mValue;

    public LocalizedText mTitle;

    public Toggle mToggle;

    public GameObject ChooseImage;

    public Image evImage;

    #region Life cycle

    protected override void Start()
    {
        base.Start();

        if (mOptionItem != null)
        {
            mTitle.SetLocalizationName(mOptionItem._Name);
        }

        // Start sets only the alpha: full when selected, half otherwise. ChooseImage is first
        // changed by OnToggle.
        if (mToggle.isOn)
        {
            evImage.color = new Color(255, 255, 255, 1);
        }
        else if (!mToggle.isOn)
        {
            evImage.color = new Color(255, 255, 255, 0.5f);
        }
    }
    protected override void OnEnable()
    {
        base.OnEnable();

        if (mToggle)
        {
            mToggle.onValueChanged.AddListener(OnToggle);
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();

        if (mToggle)
        {
            mToggle.onValueChanged.RemoveAllListeners();
        }
    }
    #endregion

    #region
    public void OnToggle(Boolean b)
    {
        // Deselection sends nothing. DoAppCmd returning true means the app side handled the value,
        // so no device command follows.
        if (b && !PISettingDeviceParser.DoAppCmd(mItem, mValue, mParentDeviceInfoItemBaseView, string.Empty))
        {
            OptionItemSelectEvent(mItem, mValue);
        }

        // The ChooseImage marker and the full alpha both follow the toggle's current isOn value.
        if (mToggle.isOn)
        {
            ChooseImage.SetActive(true);
            evImage.color = new Color(255, 255, 255, 1);
        }
        else if (!mToggle.isOn)
        {
            ChooseImage.SetActive(false);
            evImage.color = new Color(255, 255, 255, 0.5f);
        }
    }

    private void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
    {
        ENUM_COMMAND_DEF cmd = item._EnumCmdReq;
        // A setting without a request command is ignored.
        if (cmd == ENUM_COMMAND_DEF.CMD_UNDEFINED)
        {
            return;
        }

        // mValue is the option index. Picking the first option caches 0 locally and sends 0 to the
        // device.
        PISettingDeviceParser.SetValueByCmd(cmd, value);
        MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(cmd, new object[] { value });
    }
    #endregion
}
