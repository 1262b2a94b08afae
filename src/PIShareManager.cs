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
