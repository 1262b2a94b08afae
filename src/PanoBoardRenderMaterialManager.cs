using UnityEngine;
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

    public void SetXFlip(bool flip)
    {
        _XFlip = flip;
    }

    public void SetUpsideDown(bool upsideDown)
    {
        _UpsideDown = upsideDown;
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
    }
}
