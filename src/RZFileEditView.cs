/*
 * Singleton edit bar with cancel, select-all, share and delete buttons. Each button forwards to
 * RZFileSystemController. Cancel, share and delete then hide the bar, while select-all leaves it
 * open. Showing the bar hides the switch bar through a V2V_ShowHideSwitchBar message, and hiding
 * it shows the switch bar again. Button listeners are added in Start and removed in OnDestroy.
 */
using System;
using CoreFramework;
using UnityEngine.UI;

/*
 * ReZolution File System Edit View Controller
 * */
public class RZFileEditView : CoreFramework.UIViewSingleton<RZFileEditView>
{
    public Button _CancelBtn;
    public Button _SelectBtn;
    public Button _ShareBtn;
    public Button _DeleteBtn;

    private Boolean isChooseAll;
    #region
    protected override void Start()
    {
        base.Start();
        _CancelBtn.onClick.AddListener(OnCancel);
        _SelectBtn.onClick.AddListener(OnSelect);
        _DeleteBtn.onClick.AddListener(OnDelete);
        _ShareBtn.onClick.AddListener(OnShare);

    }

    protected override void OnDestroy()
    {
        _CancelBtn.onClick.RemoveAllListeners();
        _SelectBtn.onClick.RemoveAllListeners();
        _DeleteBtn.onClick.RemoveAllListeners();
        _ShareBtn.onClick.RemoveAllListeners();

        base.OnDestroy();
    }
    #endregion

    #region Callback
    private void OnDelete()
    {
        // For delete, the controller opens a confirm dialog and this bar hides at once. The
        // dialog's cancel path shows the bar again.
        ControllerInstance<RZFileSystemController>().DoOperation(EFileOperationType.FOT_DEL);
        Hide();
    }
    private void OnShare()
    {
        ControllerInstance<RZFileSystemController>().DoOperation(EFileOperationType.FOT_SHARE);
        Hide();
    }
    private void OnCancel()
    {
        ControllerInstance<RZFileSystemController>().CancelOperation();
        Hide();
    }

    private void OnSelect()
    {
        // The bar stays visible so the user can still delete or share the newly selected files.
        ControllerInstance<RZFileSystemController>().OnSelectAll();
    }

    public override void Show()
    {
        base.Show();
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
    }
    public override void Hide()
    {
        base.Hide();
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
    }

    #endregion
    
}
