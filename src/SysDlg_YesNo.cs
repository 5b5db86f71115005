/*
 * Two-button dialog: Push fills the labels and stores a yes callback and a no callback. OnButton2
 * runs the yes path and OnButton1 the no path, and each then pops the dialog. Escape takes the no
 * path, and a timed-out pop takes the path chosen by timeoutAction.
 */
using UnityEngine;
using System;

public class SysDlg_YesNo : SysDlg {
    public  GameObject btnYes;
    public  GameObject btnYesLabel;
    public  GameObject btnNo;
    public  GameObject btnNoLabel;
    public  GameObject title;
    public  GameObject message;
    private Action yesAction;
    private Action noAction;

    protected override void Awake()
    {
        base.Awake();
    }

    private void OnButton2()
    {
        if (yesAction != null) 
            yesAction();

        PopSelf();
    }

    private void OnButton1()
    {
        if (noAction != null)
            noAction();

        PopSelf();
    }

    protected override void Update()
    {
        base.Update();

        // Escape counts as No and runs noAction; it does not close the dialog without a callback.
        if (Input.GetKeyDown(KeyCode.Escape))
            OnButton1();
    }

    protected override void Popped(bool timeouted)
    {
        // Only a timed-out pop runs a callback here, because a button pop reaches Popped with
        // false; TimeoutAction.None runs neither path.
        if (timeouted)
        {
            if (timeoutAction == TimeoutAction.Yes)
            {
                OnButton2();
            }
            else if (timeoutAction == TimeoutAction.No)
            {
                OnButton1();
            }
        }
    }

    public static SysDlg_YesNo Push(string message, string title, string yesButtonText = "예", Action yesAction = null, string noButtonText = "아니오", Action noAction = null,
        float timeout = 0f,
        TimeoutAction timeoutAction = TimeoutAction.Yes)
    {
        var dlg = PushDialog("UI/SysDialogs/SysDlg_YesNo", timeout, timeoutAction) as SysDlg_YesNo;

		dlg.message.GetComponent<UILabel>().text = message;
		dlg.title.GetComponent<UILabel>().text = title;
		dlg.btnYesLabel.GetComponent<UILabel>().text = yesButtonText;
        dlg.yesAction = yesAction;
        dlg.btnNoLabel.GetComponent<UILabel>().text = noButtonText;
        dlg.noAction  = noAction;
        return dlg;
    }
}
