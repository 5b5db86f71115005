/*
 * Runs the pick sequence. Show plays the opening tween and a staggered series of sounds; MakeModel
 * then adds the partner model after 5 seconds and, 2 seconds later, opens one of three result
 * popups through ShowPopup. A coin value of zero means a partner result, split by the
 * CandymonLevelUp flag that callers set beforehand, and any other value opens the coin popup. When
 * the player confirms, that popup calls End, which removes the model and plays the closing tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CandymonPickWindow : MonoBehaviour
{
    GameObject mIcon;
    GameObject mModel;
    UITweener mStartTweener;
    UITweener mEndTweener;
    UISprite mCoin;
    int mModelSid;
    int mGetCoint;
    int msid;
    public bool CandymonLevelUp;
    static public CandymonPickWindow Self = null;
    void Awake()
    {
        Self = this;
    }
    void Start()
    {
        // 이벤트 신경쓸 필요 없음
        mStartTweener = transform.FindChild("Back").GetComponent<UITweener>();
        mStartTweener.enabled = false;
        mEndTweener = GetComponent<UITweener>();
        mEndTweener.enabled = false;
        mCoin = transform.FindChild("Coin").GetComponent<UISprite>();

        // The window stays inactive until Show.
        gameObject.SetActive(false);
        if (Screen.width == 960 && Screen.height == 640)
        {
            // On a 960 by 640 screen the backdrop is scaled to 860 by 536.
            mStartTweener.transform.localScale = new Vector3(860f, 536f, 1f);
        }
    }
    public void Show(int sid, int coin)
    {
        msid = sid;
        mGetCoint = coin;
        gameObject.SetActive(true);
        // Rewinds the closing tween so End can play it again for this pick.
        mEndTweener.Reset();

        string path = "UI/Candymon_A";

        // Instantiates the UI/Candymon_A prefab as the opening icon, 50 units below the window
        // centre.
        mIcon = Instantiate(Resources.Load(path)) as GameObject;
        mIcon.transform.parent = transform;
        mIcon.transform.localPosition = new Vector3(0f, -50f, -30f);
        mIcon.transform.localScale = Vector3.one;

        transform.localPosition = new Vector3(0f, 0f, 0f);

        CCSound.Play("cball_drop");
        OutGameManager.Instance.PlayAudio("cball_rattle", 1f);
        // The second arguments step through 1, 3, 5 and 7, staggering the sounds instead of
        // playing them together.
        OutGameManager.Instance.PlayAudio("cball_open", 3f);
        OutGameManager.Instance.PlayAudio("cball_", 5f);
        OutGameManager.Instance.PlayAudio("cball_sharang", 7f);
        mStartTweener.Reset();
        mStartTweener.Play(true);
        mCoin.gameObject.SetActive(false);

        mModelSid = sid;
        // Coroutines stop if this object is deactivated, so the window must stay active until
        // ShowPopup runs.
        StartCoroutine(MakeModel(mModelSid));
        OutGameManager.Instance.SetPartnerList();
    }
    IEnumerator MakeCoin(int coin)
    {
        yield return new WaitForSeconds(5f);
        mCoin.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        ShowPopup();
    }

    IEnumerator MakeModel(int sid)
    {
        yield return new WaitForSeconds(5f);
        SysTable.PARTNER data = SysTable.Get<SysTable.PARTNER>(sid);
        mModel = Helper.CreateCandymonModel(data.ModelName);
        if (mModel != null)
        {
            Vector3 scale = mModel.transform.localScale;
            //위치
            mModel.transform.parent = transform;
            mModel.transform.localPosition = new Vector3(0f, -93f, -10f);
            // The model appears 5 seconds after Show, at 1.5 times its prefab scale.
            mModel.transform.localScale = scale * 1.5f;
        }
        yield return new WaitForSeconds(2f);
        ShowPopup();


    }
    void Hide()
    {
        if (mIcon != null)
        {
            Destroy(mIcon);
            mIcon = null;
        }
        gameObject.SetActive(false);
    }
    void ShowPopup()
    {
        // Zero coins means a partner result; any other amount opens the coin popup.
        if (0 == mGetCoint)
        {
            if (CandymonLevelUp)
            {
                CandymonPickLevelupWindow.Self.Show(msid);
            }
            else
            {
                CandymonPickOkWindow.Self.Show(msid);
            }
        }
        else
        {
            CandymonPickCoinWindow.Self.Show(msid, mGetCoint);
        }
        // The flag resets after each result, so a later pick shows the plain result unless a
        // caller sets it again.
        CandymonLevelUp = false;
    }
    public void End()
    {
        if (mModel != null)
        {
            Destroy(mModel);
            mModel = null;
        }
        // Resetting before Play restarts the closing tween from its beginning.
        mEndTweener.Reset();
        mEndTweener.Play(true);
    }
}
