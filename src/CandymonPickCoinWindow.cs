/*
 * Result popup for a pick that paid out coins. CandymonPickWindow calls Show, which fills in the
 * labels, builds the model and plays every tweener forward. Ok plays the tweeners backward; when
 * the first tweener finishes it calls HideTrue, which deactivates the window and, for a
 * fortune-candy pick, also closes FortuneWindow.
 */
using UnityEngine;

public class CandymonPickCoinWindow : MonoBehaviour
{
    GameObject mModel;
    UILabel mName;
    UILabel mCoin;
    UISprite mClass;
    UITweener[] mTweener;
    UITopBack mUITopBack;
    bool mUseFCandy;
    public static CandymonPickCoinWindow Self = null;
    void Awake()
    {
        Self = this;
    }
    void Start()
    {
        // The tweeners stay off until Show plays them; index 0 is the one that carries the finish
        // callback.
        mTweener = GetComponents<UITweener>();
        for (int i = 0; i < mTweener.Length; i++)
        {
            mTweener[i].enabled = false;
        }
        mName = transform.FindChild("Name").GetComponent<UILabel>();
        mCoin = transform.FindChild("Coin").GetComponent<UILabel>();
        mClass = transform.FindChild("Class").GetComponent<UISprite>();
        // The window starts hidden. mUseFCandy is still false here, so FortuneWindow is not
        // touched.
        HideTrue();
    }
    public void Show(SysTable.PARTNER data, int coin, bool useFCandy = false)
    {
        mUseFCandy = useFCandy;
        mUITopBack = UITopBackManager.Get();
        if (mUITopBack != null)
        {
            // Shows a backdrop behind the popup; Hide releases this same backdrop.
            mUITopBack.Show(-30f);
        }
        gameObject.SetActive(true);
        // N0 adds thousands separators with no decimals in the current culture, so 12500 becomes
        // "12,500".
        mCoin.text = string.Format("{0:N0}", coin);
        if (mModel != null)
            Destroy(mModel);
        mModel = Helper.CreateCandymonModel(data.ModelName);
        if (mModel != null)
        {
            Vector3 scale = mModel.transform.localScale;
            //위치
            mModel.transform.parent = transform;
            mModel.transform.localPosition = new Vector3(0f, 73f, -10f);
            mModel.transform.localScale = scale;

        }

        mName.text = data.Name;
        mClass.spriteName = Helper.GetClassIconName(data.PartnerClass);


        // Fortune-candy picks place the popup at z -100 instead of -40.
        if (mUseFCandy)
        {
            transform.localPosition = new Vector3(0f, 0f, -100f);
        }
        else
        {
            transform.localPosition = new Vector3(0f, 0f, -40f);
        }
        mTweener[0].eventReceiver = gameObject;
        // Clears any HideTrue callback left by an earlier Hide, so the opening animation does not
        // close the window.
        mTweener[0].callWhenFinished = string.Empty;
        for (int i = 0; i < mTweener.Length; i++)
        {
            mTweener[i].Play(true);
        }
    }
    public void Show(int sid, int coin)
    {
        CCSound.Play("cball_end");
        Show(SysTable.Get<SysTable.PARTNER>(sid), coin);
    }
    void HideTrue()
    {
        gameObject.SetActive(false);
        if (mUseFCandy)
        {
            FortuneWindow.Self.Hide();
        }
    }
    void Hide()
    {
        if (mUITopBack != null)
        {
            mUITopBack.Hide();
            mUITopBack = null;
        }
        // The window stays visible during the reverse animation and is deactivated only when it
        // ends.
        mTweener[0].callWhenFinished = "HideTrue";
        for (int i = 0; i < mTweener.Length; i++)
        {
            mTweener[i].Play(false);
        }
    }
    public void Ok(object obj)
    {
        Hide();
        CandymonPickWindow.Self.End();
        // Fades the lobby music back to full volume.
        CCSound.SetSmoothVolume("bgm_lobby", 1f, 0.25f);
    }
}
