/*
 * Video-file player that sets the pano board to raw show mode with X flip on before the base
 * initialization runs.
 */
using UnityEngine;

public class USBVideoFileDecoder : AVProMediaPlayerCtrl
{
    public override void Init()
    {
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetShowMode(PanoBoardRenderMaterialManager.ESHOWMODE.RAW);
        // Set before base.Init, so the flip is in place when playback setup starts.
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetXFlip(true);
        base.Init();
    }

    public override void Deinit()
    {
        base.Deinit();
    }
}
