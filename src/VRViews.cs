/*
 * VRView follows the current mesh mode from C2C_Change_VRMode and runs a timed recording. Starting
 * arms a finish callback and ScreenRecorder. Update then feeds a rotation angle every frame until
 * AutoShareLen seconds have passed, and finally stops and calls back. ViewModeView builds one
 * button per mesh mode once and shows only the modes asked for; each button sends
 * C2C_Change_VRMode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;


/// <summary>The panorama view: its mesh mode, and the auto-share tour that turns once around the sphere while it is recorded.</summary>
public class VRView : UIViewSingleton<VRView>
{
    public enum ENUM_SHOWMESH_MODE
    {
        SMT_NULL, SMT_SPHERE_IN, SMT_SPHERE_OUT, SMT_ASTEROID, SMT_ONE_EYE_PANO,
        SMT_ONED, SMT_TWOD, SMT_CYLINDER_OUT, SMT_NORMAL, SMT_VR,
    }
    public ENUM_SHOWMESH_MODE _CurrentMeshMode;
    private Action mOnTourFinish;
    private float mTourTime;

    protected override void Awake()
    {
        Message.AddListener<C2C_Change_VRMode>(OnChangeVRMode);
    }

    protected override void OnDestroy()
    {
        Message.RemoveListener<C2C_Change_VRMode>(OnChangeVRMode);
    }

    void OnChangeVRMode(C2C_Change_VRMode msg)
    {
        _CurrentMeshMode = msg._Mode;
    }

    public float AutoShareLen()
    {
        return 10f;
    }

    public string AutoShareName()
    {
        return "autoshare.mp4";
    }

    public string AutoSharePath()
    {
        return Path.Combine(Application.persistentDataPath, AutoShareName());
    }

    /// <summary>
    /// Resets the elapsed time and records to AutoSharePath. Setting mOnTourFinish is what lets
    /// Update advance the tour.
    /// </summary>
    public void ShpereInStartAnimation(Action onFinish)
    {
        mOnTourFinish = onFinish;
        mTourTime = 0;
        ScreenRecorder.StartRecording(AutoSharePath());
    }

    public void ShpereInStopAnimation()
    {
        // Clearing the callback first makes Update return at once on later frames, so stopping by
        // hand never fires onFinish.
        mOnTourFinish = null;
        ScreenRecorder.StopRecording();
    }

    void Update()
    {
        if (mOnTourFinish == null)
            return;
        mTourTime += Time.deltaTime;
        // The angle grows linearly with elapsed time: at 2.5 of the 10 seconds it is 360 * 2.5 /
        // 10 = 90 degrees. The frame that ends the tour can pass 360 slightly, because the time is
        // checked only after that frame is recorded.
        ScreenRecorder.RecordFrame(360f * mTourTime / AutoShareLen());
        if (mTourTime >= AutoShareLen())
        {
            // The callback is saved before stopping because ShpereInStopAnimation clears the
            // field. onFinish runs after the recorder has stopped.
            Action onFinish = mOnTourFinish;
            ShpereInStopAnimation();
            onFinish();
        }
    }
}

/// <summary>The mesh mode picker: one button per available mode, placed on the screen that shows it.</summary>
public class ViewModeView : UIViewSingleton<ViewModeView>
{
    public Button mModeItem;
    private readonly Dictionary<VRView.ENUM_SHOWMESH_MODE, Button> mItems = new Dictionary<VRView.ENUM_SHOWMESH_MODE, Button>();

    public void SetAvaliableViewMode(params VRView.ENUM_SHOWMESH_MODE[] modes)
    {
        // Buttons are built only on the first call: one clone of the hidden template per enum
        // value, SMT_NULL included. Later calls only change which buttons are visible.
        if (mItems.Count == 0)
        {
            mModeItem.gameObject.SetActive(false);
            foreach (VRView.ENUM_SHOWMESH_MODE mode in Enum.GetValues(typeof(VRView.ENUM_SHOWMESH_MODE)))
            {
                Button item = Instantiate(mModeItem);
                item.gameObject.name = mode.ToString();
                item.transform.SetParent(transform, false);
                // The foreach variable is fresh on each pass, so each button sends its own mode.
                item.onClick.AddListener(() => Message.Send(new C2C_Change_VRMode { _Mode = mode }));
                mItems[mode] = item;
            }
        }
        foreach (KeyValuePair<VRView.ENUM_SHOWMESH_MODE, Button> item in mItems)
            item.Value.gameObject.SetActive(Array.IndexOf(modes, item.Key) >= 0);
    }

    public void SetPos(Transform anchor, Vector2 pos)
    {
        transform.SetParent(anchor, false);
        RectTransform rect = (RectTransform)transform;
        // Moves the rectangle so its lower-left offset is pos while its size stays the same.
        // offsetMax is computed from the old offsetMin, so it must be set first. With offsetMin
        // (0,0), offsetMax (100,50) and pos (10,20), offsetMax becomes (110,70) and offsetMin
        // (10,20).
        rect.offsetMax = new Vector2(pos.x + rect.offsetMax.x - rect.offsetMin.x, pos.y + rect.offsetMax.y - rect.offsetMin.y);
        rect.offsetMin = pos;
    }
}
