/*
 * Capture-center view for the RZ camera that resets view state each time it is enabled. It limits
 * the view modes to the same four as RZService, restores the upside-down toggle from the cached
 * camera direction and turns off gravity control. It also positions the view-mode panel relative
 * to this view.
 */
using CoreFramework;
using CustomExtension;
using DG.Tweening;
using HardwareInterface;
using PIDirector;
using PIUI;
using UnityEngine;
using UnityEngine.UI;

public class RZCaptureCenterView : PICaptureCenterView
{

	protected override void OnEnable()
	{
        // The view-mode list is set before base.OnEnable runs, so the base logic sees the
        // restricted list.
        UIViewSingleton<ViewModeView>.Instance.SetAvaliableViewMode(new VRView.ENUM_SHOWMESH_MODE[] { VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN, VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT, VRView.ENUM_SHOWMESH_MODE.SMT_ASTEROID, VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO });
		base.OnEnable();
		// The toggle is cleared first. ChangeValuewithoutNotify then applies the cached camera
		// direction and registers OnToggleUpside as the handler.
		mUpsideToggle.isOn = false;
		mUpsideToggle.ChangeValuewithoutNotify(MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCamDirDown(), OnToggleUpside);
		// The render manager's upside-down state is always reset to false here, whatever value the
		// toggle was restored to.
		MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetUpsideDown(false);
		MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetUseGravity(false);
        // Places the view-mode panel at a fixed offset of (0, 317) relative to this view's
        // transform.
        UIViewSingleton<ViewModeView>.Instance.SetPos(transform, new Vector2(0f, 317f));
	}
}
