using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
using HardwareInterface;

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
    /// <summary>Makes the video-file decoder current and opens the file with it.</summary>
    public void StartVideoFileDecoder(RawFile file) { }
    /// <summary>Makes the photo decoder current and shows the photo with it.</summary>
    public void StartPhotoDecoder(RawFile file) { }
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
    public void Open(string path) { }
    public void Play() { }
    public void Pause() { }
    public void Stop() { }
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
