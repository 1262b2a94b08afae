/*
 * Photo decoder that switches the pano board to raw show mode before running the base
 * initialization.
 */
using UnityEngine;

public class USBPhotoDecoder : PhotoDecoder
{
    public override void Init()
    {
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetShowMode(PanoBoardRenderMaterialManager.ESHOWMODE.RAW);
        base.Init();
    }

    public override void Deinit()
    {
        base.Deinit();
    }
}
