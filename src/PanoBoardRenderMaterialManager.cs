using UnityEngine;
using CoreFramework;
using HardwareInterface;

/// <summary>
/// Drives the pano boards: how decoded frames reach them, their mirror and upside-down state, and
/// their meshes.
/// </summary>
public class PanoBoardRenderMaterialManager : MonoSingleton<PanoBoardRenderMaterialManager>
{
    public enum ESHOWMODE { RAW, PRERENDERTEXTURE }
    public enum EPANOTEXTUREMODE { EPM_RGBA, EPM_YUV, EMP_RGB, EMP_RGB_TWODEVICE }

    public PanoBoard[] _PanoBoards;
    public ESHOWMODE _ShowMode;
    public bool _XFlip;
    public bool _UpsideDown;

    public void SetShowMode(ESHOWMODE mode)
    {
        _ShowMode = mode;
    }

    void OnEnable()
    {
        Message.AddListener<C2C_CamDirUpDown>(OnCamDirUpDown);
    }

    void OnDisable()
    {
        Message.RemoveListener<C2C_CamDirUpDown>(OnCamDirUpDown);
    }

    void OnCamDirUpDown(C2C_CamDirUpDown msg)
    {
        SetUpsideDown(msg._b);
    }

    public void SetXFlip(bool flip)
    {
        _XFlip = flip;
        ApplyFlip();
    }

    public void SetUpsideDown(bool upsideDown)
    {
        _UpsideDown = upsideDown;
        ApplyFlip();
    }

    /// <summary>
    /// Mirrors each board's _MainTex to match _XFlip (X) and _UpsideDown (Y): the scale is negated
    /// on that axis and the offset moved to the slice's other edge.
    /// </summary>
    void ApplyFlip()
    {
        foreach (PanoBoard board in _PanoBoards)
        {
            Material mat = board._CurMaterial;
            if (mat == null)
            {
                continue;
            }
            Vector2 scale = mat.GetTextureScale("_MainTex");
            Vector2 offset = mat.GetTextureOffset("_MainTex");
            if (scale.x < 0 != _XFlip)
            {
                offset.x += scale.x;
                scale.x = -scale.x;
            }
            if (scale.y < 0 != _UpsideDown)
            {
                offset.y += scale.y;
                scale.y = -scale.y;
            }
            mat.SetTextureScale("_MainTex", scale);
            mat.SetTextureOffset("_MainTex", offset);
        }
    }

    /// <summary>
    /// Hands the calibration text to every board; a board keeps its mesh when no mesh comes of it.
    /// </summary>
    public void ReSetUV(string calibration)
    {
        foreach (PanoBoard board in _PanoBoards)
        {
            board.ReSetUV(calibration);
        }
    }

    public void ShiftCurrentFrame(RawFile file)
    {
    }

    /// <summary>
    /// Puts a decoded frame on every board: three planes are YUV, two textures one per device, and
    /// one texture is sliced per board in RAW mode or drawn whole through the pre-render texture.
    /// </summary>
    public void ShowFrame(params Texture[] frame)
    {
        EPANOTEXTUREMODE mode = EPANOTEXTUREMODE.EMP_RGB;
        if (frame.Length == 3)
        {
            mode = EPANOTEXTUREMODE.EPM_YUV;
        }
        else if (frame.Length == 2)
        {
            mode = EPANOTEXTUREMODE.EMP_RGB_TWODEVICE;
        }
        else if (_ShowMode == ESHOWMODE.PRERENDERTEXTURE)
        {
            mode = EPANOTEXTUREMODE.EPM_RGBA;
        }
        foreach (PanoBoard board in _PanoBoards)
        {
            board.SetMaterialByType(mode, frame);
        }
        ApplyFlip();
    }
}
