/*
 * Decoder for the live stream from the device: it reports the stream-from-device state and owns a
 * video texture. Deinit destroys that texture, and SaveTexture writes it out as a JPG. Init,
 * RequestConnect and Process have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class USBDeviceStreamRawDecoder : DecoderBase
{

    public override DecoderManager.ENUMDECODERSTATE _DecoderState
    {
        get
        {
            return DecoderManager.ENUMDECODERSTATE.EDS_STREAM_FROM_DEVICE;
        }
    }

    public override void Init()
    {
    }

    public void RequestConnect ()
    {
    }

    public override void Deinit()
    {

        // Destroys the texture only when one exists, so Deinit is harmless when no frame texture
        // was ever created.
        if (m_VideoTexture != null)
        {
            UnityEngine.Texture2D.Destroy(m_VideoTexture);
        }
    }

    private Texture2D m_VideoTexture;

    private int m_iAndroidMgrID = 0;

    private System.IntPtr m_NativeVideoTexture;
    public override void Process()
    {
    }

    public Texture2D GetVideoTexture()
    {
        return m_VideoTexture;
    }

    public void SaveTexture()
    {
        if (m_VideoTexture)
        {
            byte[] bytes = m_VideoTexture.EncodeToJPG();
            // The file name is fixed, so each save overwrites the previous shot in the persistent
            // data folder.
            string path = UnityEngine.Application.persistentDataPath + "/ShotFishEye.jpg";

            System.IO.File.WriteAllBytes(path, bytes);
            Debug.Log("Save To " + path);
        }
    }
}
