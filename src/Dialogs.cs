/*
 * Confirmation dialogs and a short-lived toast for the UI. PIConfirmMessageViewManager
 * instantiates the dialog prefab under itself and fills its text and buttons. It keeps each open
 * view in a list and destroys the view on OK, Cancel, timeout or a Close by type. PIToastView
 * shows a text and hides it after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;

/// <summary>A dialog: its text, OK, Cancel, and a check box with its label.</summary>
public class PIConfirmMessageView : UIView
{
    public delegate void OK();
    public delegate void TG(bool isOn);

    /// <summary>
    /// In the host, these fields are filled by SceneBuilder's wiring when the dialog prefab is
    /// built.
    /// </summary>
    public Text mText;
    public Button mOK;
    public Button mCancel;
    public Toggle mToggle;
    public Text mToggleText;
    public PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW mType;
}

/// <summary>Opens dialogs from the prefab, each tagged so that Close(tag) closes the dialogs of that tag.</summary>
public class PIConfirmMessageViewManager : MonoSingleton<PIConfirmMessageViewManager>
{
    public enum ENUM_CONFIRM_MESSAGE_VIEW { ECMV_NONE, ECMV_WAITINGLOCK, ECMV_UNAUTHORIZED }
    public enum ENUM_SWITCH_PREFAB { ONE }
    public GameObject _Prefab;

    readonly List<PIConfirmMessageView> mViews = new List<PIConfirmMessageView>();

    /// <summary>Cancel shows only when onCancel is given; a timeout of 0 or more closes the dialog after that many seconds.</summary>
    public void Show(string msg, PIConfirmMessageView.OK onOk, PIConfirmMessageView.OK onCancel, float timeout,
                     ENUM_CONFIRM_MESSAGE_VIEW type, ENUM_SWITCH_PREFAB prefab)
    {
        PIConfirmMessageView view = Create(msg, onOk, type);
        view.mCancel.gameObject.SetActive(onCancel != null);
        view.mCancel.onClick.AddListener(() =>
        {
            Close(view);
            onCancel();
        });
        // A negative timeout keeps the dialog until a button closes it, while 0 closes it after a
        // zero-second wait.
        if (timeout >= 0)
        {
            StartCoroutine(CloseAfter(view, timeout));
        }
    }

    public void ShowWithToggle(string msg, PIConfirmMessageView.OK onOk, string toggleText, PIConfirmMessageView.TG onToggle)
    {
        PIConfirmMessageView view = Create(msg, onOk, ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        view.mCancel.gameObject.SetActive(false);
        view.mToggle.gameObject.SetActive(true);
        view.mToggleText.gameObject.SetActive(true);
        view.mToggleText.text = toggleText;
        // Every change of the check box is reported, and only OK closes this dialog.
        view.mToggle.onValueChanged.AddListener(b => onToggle(b));
    }

    public void Close(ENUM_CONFIRM_MESSAGE_VIEW type)
    {
        // FindAll returns a copy, so closing views while iterating is allowed.
        foreach (PIConfirmMessageView view in mViews.FindAll(v => v.mType == type))
        {
            Close(view);
        }
    }

    PIConfirmMessageView Create(string msg, PIConfirmMessageView.OK onOk, ENUM_CONFIRM_MESSAGE_VIEW type)
    {
        PIConfirmMessageView view = Instantiate(_Prefab).GetComponent<PIConfirmMessageView>();
        view.transform.SetParent(transform, false);
        view.mType = type;
        view.mText.text = msg;
        view.mToggle.gameObject.SetActive(false);
        view.mToggleText.gameObject.SetActive(false);
        view.mOK.onClick.AddListener(() =>
        {
            // The dialog is removed before onOk runs, so a Close by type issued from the callback
            // no longer sees it.
            Close(view);
            if (onOk != null)
            {
                onOk();
            }
        });
        mViews.Add(view);
        return view;
    }

    void Close(PIConfirmMessageView view)
    {
        // Remove fails for a view that is already closed, so a timeout firing after a click does
        // not destroy it twice.
        if (mViews.Remove(view))
        {
            Destroy(view.gameObject);
        }
    }

    IEnumerator CloseAfter(PIConfirmMessageView view, float timeout)
    {
        yield return new WaitForSeconds(timeout);
        Close(view);
    }
}

/// <summary>A text shown for a short time.</summary>
public class PIToastView : UIViewSingleton<PIToastView>
{
    const float DURATION = 2f;
    public Text mText;
    float mHideAt;

    public void Show(string text)
    {
        Debug.Log("Toast: " + text);
        mText.text = text;
        // Showing again before expiry restarts the two seconds.
        mHideAt = Time.time + DURATION;
        Show();
    }

    void Update()
    {
        // mHideAt starts at 0, so any Update before the first Show hides the view.
        if (Time.time >= mHideAt)
        {
            Hide();
        }
    }
}
