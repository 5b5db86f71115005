/*
 * Single-button dialog: Push fills the title, the message and the button label on a newly pushed
 * prefab and stores the callback. The callback runs on the button, on Escape, or when a timeout
 * pops the dialog with TimeoutAction.Yes.
 */
using UnityEngine;
using System;

public class SysDlg_OK : SysDlg {
    public  GameObject btnOK;
    public  GameObject btnOKLabel;
    public  GameObject title;
    public  GameObject message;
    private Action okAction;

    protected override void Awake()
    {
        base.Awake();
    }

    private void OnButton1()
    {
        if (okAction != null)
            okAction();

        PopSelf();
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape))
            OnButton1();
    }

    protected override void Popped(bool timeouted)
    {
        // With None or No, the callback is skipped on timeout; the PopSelf inside OnButton1 finds
        // the dialog already off the stack.
        if (timeouted == true && timeoutAction == TimeoutAction.Yes)
        {
            OnButton1();
        }
    }

    public static SysDlg_OK Push(string message, string title, string okButtonText = "确定", Action okAction = null,
        float timeout = 0f, TimeoutAction timeoutAction = TimeoutAction.Yes)
    {
        var dlg = PushDialog("UI/SysDialogs/SysDlg_OK", timeout, timeoutAction) as SysDlg_OK;

        dlg.message.GetComponent<UILabel>().text = message;
        dlg.title.GetComponent<UILabel>().text = title;
        dlg.btnOKLabel.GetComponent<UILabel>().text = okButtonText;
        dlg.okAction = okAction;
        return dlg;
    }
}
