using System;
using UnityEngine;

/// <summary>
/// The confirmation box (prefab "UI/UIConfirmationBox": children Label, Btn_OK, Btn_Cancel). A click on
/// a button hides the box and runs that button's action.
/// </summary>
public class UIConfirmationBox : UISingleton<UIConfirmationBox>
{
    private UILabel label;
    private GameObject btnCancel;
    private Action onOK;
    private Action onCancel;

    protected override void Awake()
    {
        base.Awake();
        label = transform.Find("Label").GetComponent<UILabel>();
        btnCancel = transform.Find("Btn_Cancel").gameObject;
        UIEventListener.Get(transform.Find("Btn_OK").gameObject).onClick = OnClickOK;
        UIEventListener.Get(btnCancel).onClick = OnClickCancel;
        // hidden until Show
        root.SetActive(false);
    }

    /// <summary>
    /// Shows the message; the cancel button is shown only when there is a cancel action.
    /// </summary>
    public void Show(string msg, Action ok, Action cancel = null)
    {
        onOK = ok;
        onCancel = cancel;
        label.text = msg;
        btnCancel.SetActive(cancel != null);
        root.SetActive(true);
        Debug.Log("[ConfirmationBox] " + msg);
    }

    void OnClickOK(GameObject go)
    {
        Close(onOK);
    }

    void OnClickCancel(GameObject go)
    {
        Close(onCancel);
    }

    // Hides first: the action may show the box again.
    void Close(Action action)
    {
        onOK = null;
        onCancel = null;
        root.SetActive(false);
        if (action != null)
        {
            action();
        }
    }
}
