/*
 * Builds the settings list for one sub-table. Awake finds the page config under _TableTitleName in
 * the remote service's main settings config. Start then instantiates one row prefab per item under
 * the scroll content and hands each row its item and the shared option view.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using CoreFramework;
using HardwareInterface;

public class RZSettingScrollView : CoreFramework.UIView
{
    public string _TableTitleName;

    public GameObject _ItemPrefab;

    private SettingPageConfig _PageConfig;

    private ScrollRect _ScrollRect;

    #region Life cycle
    protected override void Awake()
    {
        base.Awake();

        // The lookup runs in Awake, so _TableTitleName must already be set in the inspector when
        // the object wakes.
        _PageConfig = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._MainSettingPageConfig
            .GetSubTableSettingPageConfig(_TableTitleName);
    }
    protected override void Start()
    {
        base.Start();

        _ScrollRect = gameObject.GetComponent<ScrollRect>();

        List<SettingPageConfig.SettingItem> list = _PageConfig.GetItems();
        foreach (SettingPageConfig.SettingItem item in list) {
            // Rows are created in the order GetItems returns them, which sets their order in the
            // content.
            this.CreateOneItem(item);
        }
    }
    #endregion

    #region

    private void CreateOneItem(SettingPageConfig.SettingItem item)
    {
        GameObject go = UnityEngine.Object.Instantiate(_ItemPrefab);
        // Assigning transform.parent keeps the world transform, which can change the local scale.
        // The next line resets the scale to one.
        go.transform.parent = _ScrollRect.content.transform;
        go.transform.localScale = Vector3.one;

        RZSettingScrollItemView itemView = go.GetComponent<RZSettingScrollItemView>();
        itemView._DataItem = item;
        // These fields are set in the same call as Instantiate, so they are in place before the
        // row's Start runs.
        itemView._WTItemOptionView = RZWTPIItemOptionView.Instance;
    }
    #endregion
}
