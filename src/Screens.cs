using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
using HardwareInterface;

public class PICaptureCenterView : UIView
{
    public Toggle mUpsideToggle;
    protected void OnToggleUpside(bool isOn) { }
}

public class PIConnectionView : UIView { }
