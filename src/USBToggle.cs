using HardwareInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// A Unity Toggle whose checked mark is a separate object, and which sends a device command only
/// when it is switched on.
/// </summary>
public class USBToggle : Toggle
{
	public WTQualityItem _ParentItem;
	public bool _InitIsOn;
	public GameObject _Mark;

	protected override void Start()
	{
		base.Start();
		// The listener is added before isOn is set below, so a changed start value also runs
		// OnToggle; a toggle already on runs it directly and hides the target graphic.
		onValueChanged.AddListener(OnToggle);
		if (_InitIsOn)
		{
			isOn = true;
			Select();
			OnToggle(true);
		}
		else
		{
			isOn = false;
			_Mark.SetActive(false);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		onValueChanged.RemoveAllListeners();
	}

	void OnToggle(bool b)
	{
		// The target graphic and the mark are shown one at a time: the graphic for off, the mark
		// for on.
		targetGraphic.gameObject.SetActive(!b);
		_Mark.SetActive(b);
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (isOn)
		{
			isOn = false;
		}
		else if (!isOn)
		{
			isOn = true;
			// The generic app command handler gets the first chance; the raw device command goes
			// out only when it reports the item as not handled.
			if (!PISettingDeviceParser.DoAppCmd(_ParentItem.mItem, _ParentItem.mValue, _ParentItem.mParentDeviceInfoItemBaseView, string.Empty))
			{
				OptionItemSelectEvent(_ParentItem.mItem, _ParentItem.mValue);
			}
		}
	}

	private void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
	{
		ENUM_COMMAND_DEF command = item._EnumCmdReq;
		// Items with RSP_UNUSED have no device command, so nothing is stored or sent for them.
		if (command == ENUM_COMMAND_DEF.RSP_UNUSED)
		{
			return;
		}
		// The local value is stored before the request goes out, so the screen shows the new value
		// without waiting for the device.
		PISettingDeviceParser.SetValueByCmd(command, value, null);
		MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(command, value);
	}
}
