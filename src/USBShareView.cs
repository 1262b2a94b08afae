/*
 * Share panel over the player. A first panel picks a plain share of the current file or an auto
 * video, and a second panel records the auto video. Starting creates a timer of VRView's
 * auto-share length and runs the sphere animation with a finish callback. Update advances the
 * timer each frame and fills the slider with elapsed time over that length. Finishing, by callback
 * or by stop, clears the timer and re-enables share and redo.
 */
using UnityEngine;
using UnityEngine.UI;
using HardwareInterface;
using CoreFramework;

public class USBShareView : UIView {
	public Button	autoVideoTypeBtn;
	public Button	panoShareTypeBtn;
	public Button	cancelTypeBtn;
	public Button	autoShareBtn;
	public Button	autoRedoBtn;
	public Button	autoStartBtn;
	public Button	autoStopBtn;
	public Slider	autoVideoProgressSlider;
	public GameObject	TypeChoosePanel;
	public GameObject	AutoChoosePanel;
	CrudeElapsedTimer mRecordingTimer;
	private PIPlayerController mPlayerController;
	private SGPCPlayerView mPlayerView;
	private bool mHasnotReccord = true;


	protected override void Awake()
	{
		base.Awake();
		mPlayerController = gameObject.GetComponentInParent<PIPlayerController>();
		mPlayerView = gameObject.GetComponentInParent<SGPCPlayerView>();
	}

	protected void Update()
	{
		if(mRecordingTimer != null)
		{
			mRecordingTimer.Advance(Time.deltaTime);
			// E.g. an elapsed time of 3 against a length of 10 sets the slider to 0.3.
			autoVideoProgressSlider.value = mRecordingTimer.ElapsedTime / UIViewSingleton<VRView>.Instance.AutoShareLen();
		}
		else
		{
			autoVideoProgressSlider.value = 0;
		}
	}

	protected override void OnEnable()
	{
		// Each opening starts from the type-choice panel, with start shown and stop and share
		// hidden.
		mHasnotReccord = true;
		base.OnEnable();
		autoVideoTypeBtn.onClick.AddListener(OnAutoVideoType);
		panoShareTypeBtn.onClick.AddListener(OnPanoShareType);
		cancelTypeBtn.onClick.AddListener(Close);
		autoShareBtn.onClick.AddListener(OnAutoVideoShare);
		autoRedoBtn.onClick.AddListener(OnRedo);
		autoStartBtn.onClick.AddListener(OnStartAutoVideo);
		autoStopBtn.onClick.AddListener(OnStopAutoVideo);
		TypeChoosePanel.SetActive(true);
		AutoChoosePanel.SetActive(false);
		autoStartBtn.gameObject.SetActive(true);
		autoStopBtn.gameObject.SetActive(false);
		Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
		autoShareBtn.gameObject.SetActive(false);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		autoVideoTypeBtn.onClick.RemoveListener(OnAutoVideoType);
		panoShareTypeBtn.onClick.RemoveListener(OnPanoShareType);
		cancelTypeBtn.onClick.RemoveListener(Close);
		autoShareBtn.onClick.RemoveListener(OnAutoVideoShare);
		autoRedoBtn.onClick.RemoveListener(OnRedo);
		autoStartBtn.onClick.RemoveListener(OnStartAutoVideo);
		autoStopBtn.onClick.RemoveListener(OnStopAutoVideo);
		// The switch bar comes back only in portrait; in landscape it stays hidden.
		if (mPlayerView.mIsPortrit)
		{
			Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
		}
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	void OnAutoVideoType()
	{
		TypeChoosePanel.SetActive(false);
		AutoChoosePanel.SetActive(true);
	}

	void OnPanoShareType()
	{
		Close();
		mPlayerController.ShareCurFile();
	}

	void OnAutoVideoShare()
	{
		Close();
		// The shared file is new, built from VRView's auto-share name and path; the current file
		// only lends its thumbnail.
		RawFile file = mPlayerController._ActivePlayerController._CurFile;
        RawFile autoShareFile = new RawFile(UIViewSingleton<VRView>.Instance.AutoShareName());
        autoShareFile.setLocation(UIViewSingleton<VRView>.Instance.AutoSharePath());
		autoShareFile.setThumbLocal(file.getThumbLocal());
		MonoSingleton<PIShareManager>.Instance.Share(autoShareFile, false);
	}

	void OnRedo()
	{
		// Drops the old timer, and OnStartAutoVideo then builds a fresh one from zero.
		mRecordingTimer = null;
		OnStartAutoVideo();
	}

	void OnStartAutoVideo()
	{
		mRecordingTimer = new CrudeElapsedTimer(UIViewSingleton<VRView>.Instance.AutoShareLen());
		UIViewSingleton<VRView>.Instance.ShpereInStartAnimation(OnAutoShareRecordFinish);
		// The share and redo Button components are disabled rather than hidden, so they ignore
		// clicks while recording.
		autoShareBtn.enabled = false;
		autoRedoBtn.enabled = false;
		autoStartBtn.gameObject.SetActive(false);
		autoStopBtn.gameObject.SetActive(true);
	}

	void OnStopAutoVideo()
	{
		UIViewSingleton<VRView>.Instance.ShpereInStopAnimation();
		// Stopping by hand runs the same finish steps as the animation callback.
		OnAutoShareRecordFinish();
	}

	void OnAutoShareRecordFinish()
	{
		autoVideoProgressSlider.value = 0;
		mRecordingTimer = null;
		ATrace.Log("OnAutoShareRecordFinish");
		autoShareBtn.enabled = true;
		autoRedoBtn.enabled = true;
		autoStartBtn.gameObject.SetActive(true);
		autoStopBtn.gameObject.SetActive(false);
		
		mHasnotReccord = false;

		autoShareBtn.gameObject.SetActive(true);
	}
}
