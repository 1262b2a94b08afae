/*
 * Shows a screen-lock reminder when the connection view starts, unless the NeverShowScreenLockTip
 * preference is 1. The dialog's toggle writes 1 or 0 back to that preference and saves it at once.
 */
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;


public class USBConnectionView : PIConnectionView
{
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		// Defaults to 0 when unset, so the tip shows on first run.
		int ScreenLockTip = PlayerPrefs.GetInt("NeverShowScreenLockTip", 0);

		if (ScreenLockTip == 1)
		{
			return;
		}

		MonoSingleton<PIConfirmMessageViewManager>.Instance.ShowWithToggle
		(
			Singleton<LocalizationConfig>.Instance.GetStringByName("main_screen_lock"),
			()=> { return ; },
			Singleton<LocalizationConfig>.Instance.GetStringByName("main_nevershow_again"),
			(b)=> {
				if(b)
				{
					PlayerPrefs.SetInt("NeverShowScreenLockTip", 1);
					PlayerPrefs.Save();
				}
				else
				{
					PlayerPrefs.SetInt("NeverShowScreenLockTip", 0);
					PlayerPrefs.Save();
				}
				return ;
			}
		);
	}

	static PIConfirmMessageView.OK g_OK;
	static PIConfirmMessageView.TG g_TG;
}
