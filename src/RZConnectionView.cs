/*
 * Shows a screen-lock tip on every Start of the connection view unless the user has opted out. The
 * tip carries a "never show again" toggle. The user's choice is saved in PlayerPrefs under one key
 * and read again on the next Start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ReZolution files.
/// </summary>
public class RZConnectionView : PIConnectionView
{
    #region Life cycle
    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();

        // The key reads as 0 when it was never written, so on first launch the tip is shown. Only
        // a stored value of exactly 1 suppresses it.
        int screenlockNHS = PlayerPrefs.GetInt("NeverShowScreenLockTip", 0);
		if (screenlockNHS == 1)
		{
			// not need to show
		}
		else
		{
            // The confirm callback does nothing; the toggle callback below handles all
            // persistence.
            MonoSingleton<PIConfirmMessageViewManager>.Instance.ShowWithToggle(Singleton<LocalizationConfig>.Instance.GetStringByName("main_screen_lock"), 
                                                             delegate () 
                                                             {
                                                             }, 
                                                             Singleton<LocalizationConfig>.Instance.GetStringByName("main_nevershow_again"), 
                                                             delegate(bool b) 
                                                             {
                                                                // Every toggle change writes 1 or 0 and saves at
                                                                // once, so the last state the user left the toggle
                                                                // in decides whether the tip appears next time.
                                                                if (b)
                                                                {
                                                                    PlayerPrefs.SetInt("NeverShowScreenLockTip", 1);
                                                                    PlayerPrefs.Save();
                                                                }
                                                                else
                                                                {
                                                                    PlayerPrefs.SetInt("NeverShowScreenLockTip", 0);
                                                                    PlayerPrefs.Save();
                                                                }
                                                             });
		}
    }
    #endregion
}
