// Compiling, empty-bodied signatures of the missing surface that src/ uses: shapes only, no behaviour.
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

public class DecoderManager : MonoSingleton<DecoderManager>
{
    public enum ENUMDECODERSTATE { EDS_STREAM_FROM_DEVICE }
    public void Init(DecoderBase pauseSplash, DecoderBase deviceStreamDecoder, DecoderBase deviceStreamDecoderFromRaw,
                     DecoderBase httpStreamDecoder, DecoderBase photoDecoder) { }
    public void StartDeviceDecoder() { }
    public void StopDecoder() { }
    public DecoderBase GetCurrentDecoder() => default;
    public void SetCurrentDeviceHardware(bool hardware) { }
    public void SetCurrentVideoFileHardware(bool hardware) { }
}

public class DecoderBase
{
    public virtual DecoderManager.ENUMDECODERSTATE _DecoderState => default;
    public virtual void Init() { }
    public virtual void Deinit() { }
    public virtual void Process() { }
    public static Texture GetDefaultTex() => default;
}

public class PhotoDecoder : DecoderBase
{
}

public class AVProMediaPlayerCtrl : DecoderBase
{
    public RenderHeads.Media.AVProVideo.MediaPlayer _mediaPlayer;
}

public class IjkMediaPlayerCtrl : DecoderBase
{
}

public class USBDeviceStreamDecoder : DecoderBase
{
}
public class RZDeviceStreamDecoder : DecoderBase
{
}
public class RZVideoFileDecoder : DecoderBase
{
}
public class RZPhotoDecoder : DecoderBase
{
}

