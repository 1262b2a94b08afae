/*
 * Popup that lists one setting's options as grouped toggle rows. Show reads the current value from
 * the device cache, falling back to an app-side value. It then destroys the previous rows except
 * the "Top" child and builds one row per option, using a prefab chosen by the localized title. The
 * row whose index equals the current value is turned on. Awake stores the static instance and
 * deactivates the popup. Enabling pushes a back handler onto AppMain's back stack, and the close
 * button hides the popup and pops it.
 */
using System;
using CoreFramework;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using HardwareInterface;

/*
 * WT Item Option View
 * */
public class RZWTPIItemOptionView : CoreFramework.UIView
{
	/// <summary>
	/// Set in Awake. Without it, Instance falls back to FindObjectOfType, which by default finds
	/// only active objects.
	/// </summary>
	private static RZWTPIItemOptionView inst;

	public Text mTitle;
	public Transform mItemRoot;

	public GameObject WTQualityItemPrefab;
	public GameObject WTEVItemPrefab;
	public GameObject WTAudioItemPrefab;

	public ToggleGroup mToggleGroup;

	public Button mCloseBtn;

	public List<WTQualityItem> QualityPrefabeArr;
	public List<RZWTEVItem> EVPrefabArr;
	public List<RZWTAudioItem> AudioPrefabArr;

	private ENUM_COMMAND_DEF EnumType;

	public static RZWTPIItemOptionView Instance
	{
		get
		{
			if (inst == null)
			{
				inst =  UnityEngine.Object.FindObjectOfType<RZWTPIItemOptionView>();
				return inst;
			}
			return inst;
		}
	}

    #region
    protected override void Awake()
    {
        inst = this;
		// The popup starts hidden until Show activates it; Awake has already stored inst by this
		// point.
		gameObject.SetActive(false);
        base.Awake();
    }
	protected override void OnEnable()
	{
		base.OnEnable();

		mCloseBtn.onClick.AddListener(OnClose);

		// Each enable pushes OnBack. OnClose pops the handler after hiding the popup.
		MonoSingleton<AppMain>.Instance.PushOnBack(OnBack);
	}
	protected override void OnDisable()
	{
		base.OnDisable();

		mCloseBtn.onClick.RemoveAllListeners();
	}
    #endregion

    #region
	public void Show(SettingPageConfig.SettingItem item, PIDeviceInfoItemBaseView parentbaseview)
	{
		ENUM_COMMAND_DEF type = item._EnumCmdReq;

		int value = PISettingDeviceParser.GetIntValueByCmd(type);
		// -1 means the device cache has no value for this command. The value then comes from the
		// parent view if one is given, otherwise from the item.
		if (value == -1)
		{
			if (parentbaseview == null)
			{
				value = PISettingDeviceParser.GetAppCmdValue(item);
			}
			else
			{
                value = PISettingDeviceParser.GetAppCmdValue(parentbaseview);
			}
		}

		gameObject.SetActive(true);
		// The lists and old rows are cleared on every Show. Destroy is deferred to the end of the
		// frame, so old rows still exist briefly.
		QualityPrefabeArr.Clear();
		EVPrefabArr.Clear();
		AudioPrefabArr.Clear();
		foreach (Transform child in mItemRoot)
		{
			// The child named "Top" is kept; every other child is removed.
			if (child.name != "Top"){
				Destroy(child.gameObject);
			}
		}

		mTitle.text = Singleton<LocalizationConfig>.Instance.GetStringByName(item._Title);

        // quality
        for (int i = 0; i < item._OptionTable._Items.Count; i++)
        {
			// The prefab type is chosen by comparing the localized title with fixed English and
			// Chinese strings. A title that matches none of the three branches gets no rows.
			if (mTitle.text == "视频分辨率" || mTitle.text == "图片分辨率" || mTitle.text == "Video Resolution" || mTitle.text == "Photo Resolution")
            {
                GameObject itemRoot = GameObject.Instantiate(WTQualityItemPrefab);
                itemRoot.transform.SetParent(mItemRoot, false);
                WTQualityItem itemView = itemRoot.GetComponent<WTQualityItem>();
                itemView.mParentDeviceInfoItemBaseView = parentbaseview;
                // The row's value is its option index. With a current value of 2, the third row
                // starts on, and selecting a row later sends its own index.
                itemView.mValue = i;
                itemView.mCmd = item._EnumCmdReq;
                SettingPageConfig.OpionTable.OptionItem optionItem = item._OptionTable._Items[i];
                // Sharing mToggleGroup means turning one row on turns the others in the group off.
                itemView.mToggle.group = mToggleGroup;
                itemView.mOptionItem = optionItem;
				itemView.mItem = item;

                if (i == value)
                {
                    itemView.mToggle.isOn = true;
                }

                QualityPrefabeArr.Add(itemView);       
            }

			// ev
			else if (mTitle.text == "EV" || mTitle.text == "曝光")
			{
				GameObject itemRoot = GameObject.Instantiate(WTEVItemPrefab);
				itemRoot.transform.SetParent(mItemRoot, false);
				RZWTEVItem itemView = itemRoot.GetComponent<RZWTEVItem>();
				itemView.mParentDeviceInfoItemBaseView = parentbaseview;
				// Like the quality branch, the index doubles as the value the EV row sends.
				itemView.mValue = i;
				itemView.mCmd = item._EnumCmdReq;
                SettingPageConfig.OpionTable.OptionItem optionItem = item._OptionTable._Items[i];
				itemView.mToggle.group = mToggleGroup;
				itemView.mOptionItem = optionItem;
				itemView.mItem = item;

				if (i == value)
				{
					itemView.mToggle.isOn = true;
				}

				EVPrefabArr.Add(itemView);   
			}

			// audio
			if (mTitle.text == "Record Audio" || mTitle.text == "录音")
			{
				GameObject itemRoot = GameObject.Instantiate(WTAudioItemPrefab);
				itemRoot.transform.SetParent(mItemRoot, false);
				RZWTAudioItem itemView = itemRoot.GetComponent<RZWTAudioItem>();
				itemView.mParentDeviceInfoItemBaseView = parentbaseview;
				// Audio rows follow the same index-as-value rule. Their sprite is chosen later
				// from the option name.
				itemView.mValue = i;
				itemView.mCmd = item._EnumCmdReq;
                SettingPageConfig.OpionTable.OptionItem optionItem = item._OptionTable._Items[i];
				itemView.mToggle.group = mToggleGroup;
				itemView.mOptionItem = optionItem;
				itemView.mItem = item;

				if (i == value)
				{
					itemView.mToggle.isOn = true;
				}

				AudioPrefabArr.Add(itemView);   
			}
        }
	}
    #endregion

    #region Callback

    private void OnClose()
	{
		Hide();
		// The close button pops the back handler that OnEnable pushed.
		MonoSingleton<AppMain>.Instance.PopOnBack();
	}
	private void OnBack()
	{
		// OnBack only hides the popup.
		Hide();
	}
    #endregion
}
