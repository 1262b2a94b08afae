using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
using HardwareInterface;

public class PanoBoardRenderMaterialManager : MonoSingleton<PanoBoardRenderMaterialManager>
{
    public enum ESHOWMODE { RAW, PRERENDERTEXTURE }
    public enum EPANOTEXTUREMODE { EPM_RGBA, EPM_YUV, EMP_RGB, EMP_RGB_TWODEVICE }
    public void SetShowMode(ESHOWMODE mode) { }
    public void SetXFlip(bool flip) { }
    public void SetUpsideDown(bool upsideDown) { }
    public void ReSetUV(string calibration) { }
    public void ShiftCurrentFrame(RawFile file) { }
}
