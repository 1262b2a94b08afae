/*
 * Opens up to devicenum webcams as WebCamTextures and shows each one on the renderer at the same
 * index; it can also save the renderers' current textures as JPG files. StartCamera builds the
 * texture array and starts playback, StopCamera stops and clears it, and Start, OnDisable and
 * OnDestroy tie those calls to the object's lifecycle. CaptureRaw reads from the renderers'
 * materials rather than from the texture array, so it also captures textures that other code
 * placed there.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;

public class USBWebCamera : MonoSingleton<USBWebCamera>
{
    [HideInInspector]
    public WebCamTexture[] _WebCamTexture;

    public Renderer[] _Renderer;
    public bool autostart = false;

    /// <summary>
    /// Number of texture slots StartCamera creates, whatever the number of attached devices.
    /// </summary>
    public int devicenum = 2;

	// Use this for initialization
    void Start()
    {
        // Starts the cameras only when autostart is set in the inspector; otherwise StartCamera
        // must be called by other code.
        if (autostart)
        {
            StartCamera();
        }
    }

    void OnDisable()
    {
        StopCamera();
    }

    public Texture GetTexture(int index)
    {
        // Returns the slot at index. The slot is null when no device filled it or StopCamera
        // cleared it.
        return _WebCamTexture[index];
    }
    public void StartCamera()
    {
        // With no devices attached, StartCamera returns and leaves _WebCamTexture as it was.
        if(WebCamTexture.devices.Length == 0)
        {
            return;
        }
        _WebCamTexture = new WebCamTexture[devicenum];
        Debug.Log("===================================================:Devices = " + WebCamTexture.devices.Length);

        for (int i = 0; i < devicenum;++i)
        {
             // Slots past the device count stay null. For example, devicenum 2 with one device
             // leaves slot 1 null.
             if ( i < WebCamTexture.devices.Length  )
             {
                string name = WebCamTexture.devices[i].name;

                // 1920x1920 is a requested size; the device may deliver another.
                _WebCamTexture[i] = new WebCamTexture(name, 1920, 1920);
                _WebCamTexture[i].filterMode = FilterMode.Bilinear;
                _WebCamTexture[i].wrapMode = TextureWrapMode.Clamp;
                // Renderers are paired with cameras by index, and extra cameras get no renderer.
                if ( i < _Renderer.Length   )
                {
                    _Renderer [i].material.mainTexture = _WebCamTexture [i];
                }
                _WebCamTexture[i].Play();
                
             }
        }
    }

    /**
    * @brief 停止采集视频
    */
    public void StopCamera()
    {
        // Accepts a null array and empty slots, so it can run from both OnDisable and OnDestroy.
        for (int i = 0; i < devicenum; ++i)
        {
            if (_WebCamTexture != null && i < _WebCamTexture.Length && _WebCamTexture[i])
            {
                _WebCamTexture[i].Stop();
                // Nulling the slot makes a second StopCamera call skip it.
                _WebCamTexture[i] = null;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    protected override void  OnDestroy()
    {
        base.OnDestroy();
        // Stops the cameras after the singleton's base cleanup.
        StopCamera();
    }

    public void CaptureRaw ()
    {
        System.DateTime dt = System.DateTime.Now;
        // Every image from one call shares this second-resolution timestamp and differs only by
        // the _index suffix.
        string FileNameSave = dt.ToString ("yyyy-MM-dd-HH-mm-ss");

        List<Texture> textures = new List<Texture>();

        foreach ( Renderer render in _Renderer )
        {
            // Reads sharedMaterial, so capturing does not create per-renderer material copies.
            textures.Add(render.sharedMaterial.mainTexture);
        }

        if (textures != null)
        {
            for (int i = 0; i < textures.Count; ++i)
            {
                Texture texture = textures[i];
                if (texture)
                {
                    Texture2D tex = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
                    tex.filterMode = FilterMode.Bilinear;
                    tex.wrapMode = TextureWrapMode.Clamp;
                    ATrace.Log("--------------------------CaptureRaw:" + tex.width + ":" + tex.height);

                    // Copies pixels in a different way for each runtime texture type; a texture of
                    // any other type is still encoded, but from the uninitialized new texture.
                    if (texture as Texture2D)
                    {
                        tex.SetPixels((texture as Texture2D).GetPixels());
                        tex.Apply();
                    }
                    if (texture as WebCamTexture)
                    {
                        tex.SetPixels((texture as WebCamTexture).GetPixels());
                        tex.Apply();
                    }
                    if (texture as RenderTexture)
                    {
                        // ReadPixels reads from the active render target, so the RenderTexture is
                        // made active for the read and reset to null afterwards.
                        RenderTexture.active = texture as RenderTexture;
                        tex.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
                        RenderTexture.active = null;
                        tex.Apply();
                    }
                    if (tex)
                    {
                        byte[] bytes = tex.EncodeToJPG(100);
                        string destFile = FileNameSave + "_" + i + ".jpg";
                        // Saves under persistentDataPath/main/media; WriteAllBytes needs that
                        // folder to exist already.
                        string savePath = Application.persistentDataPath + "/main/media/" + destFile;
                        ATrace.Log("USBWebCamera CaptureRaw:" + savePath);

                        System.IO.File.WriteAllBytes(savePath, bytes);

                        // Destroys the temporary copy after each write to free its memory.
                        UnityEngine.Object.Destroy(tex);
                    }


                }
            }
        }
    }

}
