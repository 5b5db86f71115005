/*
 * Keeps a static stack of modal dialogs built from Resources prefabs and parented under one shared
 * UI root. PushDialog instantiates and appends a dialog, and PopDialog removes, notifies and
 * destroys one; both call ReLayout so only the top dialog is active. Pushes raise a reference
 * count on the root and pops lower it; once it reaches zero, UpdateSysUIRoot hides the root after
 * a short countdown. StaticInit must run before any push, because it creates the root, the anchor
 * and the back cover that the other methods use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SysDlg : MonoBehaviour {
    public enum TimeoutAction {
        None,
        Yes,
        No
    }

    /// <summary>
    /// The dialog at stack index i sits at z = -30 - 5i, so index 0 gets -30 and index 2 gets -40.
    /// </summary>
    private const float baseZ = -30f;

    public CCTimeSource time = new CCTimeSource(CCTimeSource.TimeType.RealTime, true);
    public float         timeout;
    public float         pushedTime;
    public TimeoutAction timeoutAction;
    public UISlider      progress;

    private static GameObject sysUIRoot;
    private static GameObject backCover;

    private static List<SysDlg> stack   = new List<SysDlg>();
    public  static bool         IsPushedAny{get{return stack.Count > 0;}}

    /// <summary>
    /// Starts at 1 so that the DeActivateSysUIRoot call at the end of StaticInit brings it to 0 and
    /// schedules the first hide.
    /// </summary>
    private static int sysUIRootRefCount = 1;
    private static float sysUIRootDisableDelay = 0f;

    public static GameObject parentAnchor;

    public static void ReLayout()
    {
        backCover.SetActive(stack.Count > 0);

        Vector3 position = Vector3.zero;
        for (int i = 0, imax = stack.Count; i < imax; ++i)
        {
            var dlg = stack[i];
            // Entries whose objects were destroyed compare equal to null in Unity and are skipped,
            // but they still use up their index in the z spacing.
            if (dlg == null)
                continue;

            dlg.gameObject.transform.parent = parentAnchor.transform;
            dlg.gameObject.transform.localScale = Vector3.one;

            position.z = baseZ - i * 5;
            dlg.gameObject.transform.localPosition = position;

            // Only the last pushed dialog stays active; lower ones stay hidden until the ones
            // above them are popped.
            if (i == stack.Count - 1)
                dlg.gameObject.SetActive(true);
            else
                dlg.gameObject.SetActive(false);
        }
    }

    public static void PopAllDialogs()
    {
        while (stack.Count > 0)
        {
            int i = stack.Count - 1;
            PopDialog(stack[i]);
        }
    }

    public static void Pop()
    {
        if (stack.Count > 0)
        {
            int i = stack.Count - 1;
            PopDialog(stack[i]);
        }
    }

    protected virtual void Update()
    {
        // A timeout of zero or below turns off both the progress bar update and the automatic pop.
        if (timeout > 0)
        {
            // This is the fraction of the timeout that has passed on the dialog's own time source.
            // With timeout 4 and 2 elapsed it gives 0.5; with 5 elapsed it clamps to 1 and pops
            // the dialog as timed out.
            float progress_val = (time.Time - pushedTime) / timeout;
            if (progress_val > 1.0f)
                progress_val = 1.0f;

            if (progress != null)
                progress.sliderValue = progress_val;

            if (progress_val == 1.0f)
                PopSelf(true);
        }
    }

    void OnApplicationPause(bool pauseState)
    {
        if (pauseState)
            time.Pause();
        else
            time.Resume();
    }

    public static SysDlg PushDialog(string prefabName, float timeout, TimeoutAction timeoutAction)
    {
        ActivateSysUIRoot();

        var prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
        var go     = Instantiate(prefab) as GameObject;
        var dlg    = go.GetComponent<SysDlg>();
        
        dlg.timeout       = timeout;
        dlg.timeoutAction = timeoutAction;
        dlg.pushedTime    = dlg.time.Time;
        
        stack.Add(dlg);
        ReLayout();
        dlg.Pushed();
        return dlg;
    }

    public static void PopDialog(SysDlg dlgToPop, bool timeouted = false)
    {
        // Searches from the top down; a dialog that is not on the stack is ignored and leaves the
        // root count unchanged.
        for (int i = stack.Count - 1; i >= 0; --i)
        {
            if (stack[i] == dlgToPop) {
                // Off the stack first, so a Popped that pops it again finds nothing.
                stack.RemoveAt(i);
                dlgToPop.Popped(timeouted);
                DestroyImmediate(dlgToPop.gameObject);
                ReLayout();
                DeActivateSysUIRoot();
                return;
            }
        }
    }

    public void PopSelf(bool timeouted = false)
    {
        PopDialog(this, timeouted);
    }

    /// <summary>
    /// Unity hook. Awake is called immediately for each gameObject in the scene, on game load.
    /// </summary>
    protected virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Unity hook. Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
    /// </summary>
    private void Start()
    {
        var trProgress = transform.Find("Progress Bar");
        if (trProgress != null)
        {
            progress = trProgress.GetComponent<UISlider>();
            if (progress != null)
            {
                progress.sliderValue = 0.0f;
                // Start runs after PushDialog has set timeout, so the bar is shown only for
                // dialogs that can time out.
                if (timeout > 0)
                    progress.gameObject.SetActive(true);
                else
                    progress.gameObject.SetActive(false);
            }
        }
    }

    protected virtual void Pushed()
    {
        CCSound.Play("ui_pop"); 
    }

    protected virtual void Popped(bool timeouted)
    {
    }

    /// <summary>
    /// A (probably) one-time initialization.
    /// </summary>
    public static void StaticInit()
    {
        var sysUIPrefab = Resources.Load("UI/SysDialogs/SysUIRoot", typeof(GameObject)) as GameObject;

        sysUIRoot = Instantiate(sysUIPrefab) as GameObject;
        sysUIRoot.name = "SysUIRoot";
        DontDestroyOnLoad(sysUIRoot);
        parentAnchor = sysUIRoot.transform.Find("Camera/Anchor").gameObject;

        var backSetPrefab = Resources.Load("UI/SysDialogs/SysDlg_Back", typeof(GameObject)) as GameObject;
        backCover = Instantiate(backSetPrefab) as GameObject;
        backCover.transform.parent         = parentAnchor.transform;
        backCover.transform.localPosition  = Vector3.zero;
        backCover.transform.localScale     = Vector3.one;
        backCover.SetActive(false);

        DeActivateSysUIRoot();
    }

    public static void ActivateSysUIRoot()
    {
        sysUIRootRefCount++;
        sysUIRootDisableDelay = 0f;
        sysUIRoot.SetActive(true);
    }

    public static void UpdateSysUIRoot()
    {
        if (sysUIRootDisableDelay > 0f)
        {
            // After DeActivateSysUIRoot sets 2, the first call leaves 1, and the second reaches 0
            // and hides the root.
            sysUIRootDisableDelay--;
            
            if (sysUIRootDisableDelay == 0f) 
            {
                sysUIRoot.SetActive(false);
            }
        }
        
    }

    public static void DeActivateSysUIRoot()
    {
        if (sysUIRootRefCount > 0)
        {
            sysUIRootRefCount--;

            if (sysUIRootRefCount == 0)
            {
                sysUIRootDisableDelay = 2f;
            }
        }
    }
}
