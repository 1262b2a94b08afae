// Compiling, empty-bodied signatures of the missing surface that src/ uses: shapes only, no behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
using HardwareInterface;


public enum Platform { WEIXIN, WEIXIN_CIRCLE, QQ, QZONE, FACEBOOK, YOUTUBE }

public class PIShareManager : MonoSingleton<PIShareManager>
{
    public void SetAvailablePlatforms(Platform[] platforms) { }
    public void Init(bool a, bool b, bool c, bool d) { }
    public void Share(RawFile file, bool flag) { }
    public bool IsShow() => default;
    public void Close() { }
}

public class PIConfirmMessageView : UIView
{
    public delegate void OK();
    public delegate void TG(bool isOn);
}

public class PIConfirmMessageViewManager : MonoSingleton<PIConfirmMessageViewManager>
{
    public enum ENUM_CONFIRM_MESSAGE_VIEW { ECMV_NONE, ECMV_WAITINGLOCK, ECMV_UNAUTHORIZED }
    public enum ENUM_SWITCH_PREFAB { ONE }
    public GameObject _Prefab;
    public void Show(string msg, PIConfirmMessageView.OK onOk, PIConfirmMessageView.OK onCancel, float timeout,
                     ENUM_CONFIRM_MESSAGE_VIEW type, ENUM_SWITCH_PREFAB prefab) { }
    public void ShowWithToggle(string msg, PIConfirmMessageView.OK onOk, string toggleText, PIConfirmMessageView.TG onToggle) { }
    public void Close(ENUM_CONFIRM_MESSAGE_VIEW type) { }
}

public class PIToastView : UIViewSingleton<PIToastView>
{
    public void Show(string text) { }
}

