using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
using HardwareInterface;


public static class Extensions
{
    // MeshItemBase.Show(bool): transform.SetActive(isShow) — Transform has no SetActive in Unity.
    public static void SetActive(this Transform t, bool active) { t.gameObject.SetActive(active); }
    // SGPC*PlayerView: path_str.IsNullOrEmpty()
    public static bool IsNullOrEmpty(this string s) => string.IsNullOrEmpty(s);
    // RZCaptureCenterView: mUpsideToggle.ChangeValuewithoutNotify(bool, OnToggleUpside)
    public static void ChangeValuewithoutNotify(this Toggle t, bool value, UnityAction<bool> onValueChanged) { }
}
