/*
 * One row of the settings scroll list. It shows its setting's localized title and opens the shared
 * option view when clicked. RZSettingScrollView sets _DataItem and _WTItemOptionView right after
 * instantiating the row, before Start reads them.
 */
using UnityEngine.UI;
using UnityEngine;

/*
 * This is for rezolution only
 **/
public class RZSettingScrollItemView : CoreFramework.UIView
{
    [HideInInspector]
    public SettingPageConfig.SettingItem _DataItem;

    [HideInInspector]
    public RZWTPIItemOptionView _WTItemOptionView;

    public LocalizedText _TitleText;
    public Button _ClickBtn;

    #region Life cycle
    protected override void Start()
    {
        base.Start();

        _ClickBtn.onClick.AddListener(OnClick);

        _TitleText.SetLocalizationName(_DataItem._Title);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        _ClickBtn.onClick.RemoveAllListeners();
    }
    #endregion

    private void OnClick() {
        
        // With a null parent view, the option view falls back to reading the app-side value from
        // the item itself.
        _WTItemOptionView.Show(_DataItem, null);
    }
}
