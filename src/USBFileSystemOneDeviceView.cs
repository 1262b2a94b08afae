/*
 * Single-device variant of the USB file screen that adds a back button sending
 * V2V_Show_CaptureCenter, hooked only while the view is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;

public class USBFileSystemOneDeviceView : USBFileSystemView
{
	public              Button           _BackButton;

	protected override void OnEnable()
	{
		base.OnEnable();
        _BackButton.onClick.AddListener(OnBack);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
        _BackButton.onClick.RemoveListener(OnBack);
	}

	void OnBack()
	{
		Simple_Msg.Send<V2V_Show_CaptureCenter>();
	}
}
