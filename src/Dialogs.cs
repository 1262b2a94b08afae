using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
using HardwareInterface;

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
