/*
 * One toggle row for the audio setting in the option view. RZWTPIItemOptionView fills its fields
 * after instantiating it. Start sets the localized title, picks an on or off sprite from that text
 * and dims the image when the row is not selected. When selected, the row runs an app-side command
 * through DoAppCmd or, if that returns false, stores the value and sends a device command. The
 * toggle listener is added on enable and removed on disable.
 */
using System;
using CoreFramework;
using UnityEngine.UI;
using UnityEngine;
using HardwareInterface;

/*
 * RezWT/Rezolution Photo Audio Item in Item Option View
 * */
public class RZWTAudioItem : CoreFramework.UIView
{
    public PIDeviceInfoItemBaseView mParentDeviceInfoItemBaseView;

    public SettingPageConfig.SettingItem mItem;

    public SettingPageConfig.OpionTable.OptionItem mOptionItem;

    public ENUM_COMMAND_DEF mCmd;

    public int mValue;

    public LocalizedText mTitle;

    public Toggle mToggle;

    public Image wtImage;

    public Sprite spriteOn;

    public Sprite spriteOff;

    

    #region Life cycle

    protected override void Start()
    {
        base.Start();

        if (mOptionItem != null)
        {
            mTitle.SetLocalizationName(mOptionItem._Name);

            // The displayed text is compared against fixed English and Chinese words. Any other
            // title keeps the prefab's sprite.
            if (mTitle.text == "On" || mTitle.text == "打开")
            {
                wtImage.sprite = spriteOn;
            } 
            else if (mTitle.text == "Off" || mTitle.text == "关闭")
            {
                wtImage.sprite = spriteOff;
            }
        }

        // A selected row gets full alpha and an unselected one half alpha; OnToggle repeats this
        // on every change.
        if(mToggle.isOn)
        {
            wtImage.color = new Color(255, 255, 255, 1);
        }
        else if(!mToggle.isOn){
            wtImage.color = new Color(255, 255, 255, 0.5f);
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
        // Only selecting (b true) sends anything. When another toggle in the group takes over,
        // this row just updates its look. DoAppCmd returning true means the app handled it and no
        // device command goes out.
        if (b && !PISettingDeviceParser.DoAppCmd(mItem, mValue, mParentDeviceInfoItemBaseView, string.Empty))
        {
            OptionItemSelectEvent(mItem, mValue);
        }

        if(mToggle.isOn)
        {
            wtImage.color = new Color(255, 255, 255, 1);
        } 
        else if (!mToggle.isOn)
        {
            wtImage.color = new Color(255, 255, 255, 0.5f);
        }
    }

    private void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
    {
        ENUM_COMMAND_DEF cmd = item._EnumCmdReq;

        // A setting with no request command changes nothing.
        if (cmd == ENUM_COMMAND_DEF.CMD_UNDEFINED)
        {
            return;
        }

        // The cached value is updated before the request is sent. mValue is the option's index, so
        // picking the second option sends 1.
        PISettingDeviceParser.SetValueByCmd(cmd, value);
        MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(cmd, new object[] { value });
    }
    #endregion
}
