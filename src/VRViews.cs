using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
using HardwareInterface;


public class VRView : UIViewSingleton<VRView>
{
    public enum ENUM_SHOWMESH_MODE
    {
        SMT_NULL, SMT_SPHERE_IN, SMT_SPHERE_OUT, SMT_ASTEROID, SMT_ONE_EYE_PANO,
        SMT_ONED, SMT_TWOD, SMT_CYLINDER_OUT, SMT_NORMAL, SMT_VR,
    }
    public ENUM_SHOWMESH_MODE _CurrentMeshMode;
    public float AutoShareLen() => default;
    public string AutoShareName() => default;
    public string AutoSharePath() => default;
    public void ShpereInStartAnimation(Action onFinish) { }
    public void ShpereInStopAnimation() { }
}

public class ViewModeView : UIViewSingleton<ViewModeView>
{
    public void SetAvaliableViewMode(params VRView.ENUM_SHOWMESH_MODE[] modes) { }
    public void SetPos(Transform anchor, Vector2 pos) { }
}

