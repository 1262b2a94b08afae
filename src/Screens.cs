/*
 * The capture center's upside toggle first stores the camera-down state in the hardware UI state
 * cache, then broadcasts the same value as C2C_CamDirUpDown.
 */
using UnityEngine.UI;
using CoreFramework;
using HardwareInterface;

public class PICaptureCenterView : UIView
{
    public Toggle mUpsideToggle;

    protected override void OnDisable()
    {
        base.OnDisable();
        mUpsideToggle.onValueChanged.RemoveListener(OnToggleUpside);
    }

    protected void OnToggleUpside(bool isOn)
    {
        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCamDirDown(isOn);
        Bool_Base_Msg.Send<C2C_CamDirUpDown>(isOn);
    }
}

public class PIConnectionView : UIView { }
