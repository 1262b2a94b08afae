/*
 * Runs at most one decoder at a time for the panorama boards. DecoderManager holds the decoder
 * slots filled by Init. Starting a decoder first stops and deinitialises the current one, then
 * calls Init and, for files, Open with the file's location. Process then runs on the current
 * decoder every frame, and decoders push their frames to the boards through ShowFrame.
 */
using System.IO;
using UnityEngine;
using HardwareInterface;

/// <summary>
/// Holds the decoder slots of the device service and runs the current decoder every frame.
/// </summary>
public class DecoderManager : MonoSingleton<DecoderManager>
{
    public enum ENUMDECODERSTATE { EDS_STREAM_FROM_DEVICE }

    private DecoderBase m_PauseSplash;
    private DecoderBase m_DeviceStreamDecoder;
    private DecoderBase m_HttpStreamDecoder;
    private DecoderBase m_PhotoDecoder;
    private DecoderBase m_CurrentDecoder;
    private bool m_DeviceHardware;

    /// <summary>
    /// Init must run before any Start method; with empty slots, StartDecoder leaves no current
    /// decoder.
    /// </summary>
    public void Init(DecoderBase pauseSplash, DecoderBase deviceStreamDecoder, DecoderBase deviceStreamDecoderFromRaw,
                     DecoderBase httpStreamDecoder, DecoderBase photoDecoder)
    {
        m_PauseSplash = pauseSplash;
        m_DeviceStreamDecoder = deviceStreamDecoder;
        m_HttpStreamDecoder = httpStreamDecoder;
        m_PhotoDecoder = photoDecoder;
    }

    /// <summary>
    /// With hardware decoding the live stream is played by the player of the first slot (YJ's ijk
    /// player), else by the device stream decoder.
    /// </summary>
    public void StartDeviceDecoder()
    {
        StartDecoder(m_DeviceHardware ? m_PauseSplash : m_DeviceStreamDecoder, null);
    }

    public void StopDecoder()
    {
        if (m_CurrentDecoder != null)
        {
            m_CurrentDecoder.Deinit();
            m_CurrentDecoder = null;
        }
    }

    public DecoderBase GetCurrentDecoder()
    {
        return m_CurrentDecoder;
    }

    public void SetCurrentDeviceHardware(bool hardware)
    {
        m_DeviceHardware = hardware;
    }

    public void SetCurrentVideoFileHardware(bool hardware)
    {
    }

    public void StartVideoFileDecoder(RawFile file)
    {
        StartDecoder(m_HttpStreamDecoder, file);
    }

    public void StartPhotoDecoder(RawFile file)
    {
        StartDecoder(m_PhotoDecoder, file);
    }

    private void StartDecoder(DecoderBase decoder, RawFile file)
    {
        StopDecoder();
        // The decoder becomes current before Init and Open, so if Open throws it is still current
        // and is deinitialised on the next stop.
        m_CurrentDecoder = decoder;
        if (decoder != null)
        {
            decoder.Init();
            if (file != null)
            {
                // Only file decoders are opened; the device decoders start without a file.
                decoder.Open(file.getLocation());
            }
        }
    }

    void Update()
    {
        if (m_CurrentDecoder != null)
        {
            // Process runs each frame only while a decoder is current.
            m_CurrentDecoder.Process();
        }
    }
}

public class DecoderBase
{
    private static Texture2D s_DefaultTex;

    public virtual DecoderManager.ENUMDECODERSTATE _DecoderState
    {
        // The default value is the enum's only member.
        get { return default(DecoderManager.ENUMDECODERSTATE); }
    }

    public virtual void Init() { }
    public virtual void Deinit() { }
    public virtual void Process() { }
    public virtual void Open(string path) { }

    /// <summary>The shared placeholder texture, never destroyed.</summary>
    public static Texture GetDefaultTex()
    {
        // Unity's null check also catches a destroyed texture, so a new one is made in that case.
        if (!s_DefaultTex)
        {
            s_DefaultTex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        }
        return s_DefaultTex;
    }

    protected static void ShowFrame(Texture frame)
    {
        // Every decoder shows its frames on the boards through the single
        // PanoBoardRenderMaterialManager instance.
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.ShowFrame(frame);
    }
}

/// <summary>
/// Loads a photo file into a texture and puts it on the boards.
/// </summary>
public class PhotoDecoder : DecoderBase
{
    private Texture2D m_Texture;

    public override void Open(string path)
    {
        m_Texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        // LoadImage resizes the 2x2 texture to the image's size; a missing file throws from
        // ReadAllBytes instead of logging.
        if (m_Texture.LoadImage(File.ReadAllBytes(path))) ShowFrame(m_Texture);
        else Debug.LogError("Photo cannot be decoded: " + path);
    }

    public override void Deinit()
    {
        if (m_Texture)
        {
            // Destroys the texture made by the last Open.
            Object.Destroy(m_Texture);
        }
    }
}

/// <summary>
/// Plays a video file with an AVPro MediaPlayer and puts each new frame texture on the boards.
/// </summary>
public class AVProMediaPlayerCtrl : DecoderBase
{
    public MediaPlayer _mediaPlayer = new MediaPlayer();
    private Texture m_Frame;

    public override void Open(string path)
    {
        _mediaPlayer.OpenVideoFromFile(path);
    }

    public void Pause()
    {
        _mediaPlayer.Control.Pause();
    }

    public void Stop()
    {
        _mediaPlayer.Control.Stop();
    }

    public override void Process()
    {
        Texture frame = _mediaPlayer.GetTexture();
        // Only a texture object different from the last one shown is passed on.
        if (frame && frame != m_Frame)
        {
            m_Frame = frame;
            ShowFrame(frame);
        }
    }

    public override void Deinit()
    {
        _mediaPlayer.CloseVideo();
        // Cleared so that the next video's first frame is shown even if the player returns the
        // same texture object.
        m_Frame = null;
    }
}

/// <summary>
/// Inherits DecoderBase's empty members, so as the current decoder it does nothing each frame.
/// </summary>
public class IjkMediaPlayerCtrl : DecoderBase
{
}

public class RZDeviceStreamDecoder : DecoderBase
{
}

public class RZVideoFileDecoder : AVProMediaPlayerCtrl
{
}

public class RZPhotoDecoder : PhotoDecoder
{
}
