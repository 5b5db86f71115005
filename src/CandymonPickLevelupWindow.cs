/*
 * Result popup for a pick that raised the level of a partner the account already owns. Show fills
 * in the name, model and class icon, along with the old and new level and the skill text at each
 * level, then plays every tweener forward. Ok plays them backward, and when the first tweener
 * finishes it calls HideTrue, which deactivates the window and, for a fortune-candy pick, also
 * closes FortuneWindow.
 */
using UnityEngine;

public class CandymonPickLevelupWindow : MonoBehaviour
{
    GameObject mModel;
    UILabel mName;
    UILabel mOldLevel;
    UILabel mNewLevel;
    UILabel mOldDesc;
    UILabel mNewDesc;
    UISprite mClass;
    UITweener[] mTweener;
    UITopBack mUITopBack;
    bool mUseFCandy;
    public static CandymonPickLevelupWindow Self = null;
    void Awake()
    {
        Self = this;
    }
    void Start()
    {
        // The tweeners stay off until Show plays them; index 0 carries the finish callback.
        mTweener = GetComponents<UITweener>();
        for (int i = 0; i < mTweener.Length; i++)
        {
            mTweener[i].enabled = false;
        }
        mName = transform.FindChild("Name").GetComponent<UILabel>();
        mOldLevel = transform.FindChild("OldLevel").GetComponent<UILabel>();
        mNewLevel = transform.FindChild("NewLevel").GetComponent<UILabel>();
        mOldDesc = transform.FindChild("OldDesc").GetComponent<UILabel>();
        mNewDesc = transform.FindChild("NewDesc").GetComponent<UILabel>();
        mClass = transform.FindChild("Class").GetComponent<UISprite>();

        // The window starts hidden. mUseFCandy is false at this point, so FortuneWindow is left
        // alone.
        HideTrue();
    }

    public void Show(SysTable.PARTNER data, bool useFCandy = false)
    {
        mUseFCandy = useFCandy;
        mUITopBack = UITopBackManager.Get();
        if (mUITopBack != null)
        {
            // Shows a backdrop behind the popup, which Hide later releases.
            mUITopBack.Show(-30f);
        }
        gameObject.SetActive(true);
        mName.text = data.Name;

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

        SysTable.PARTNERSKILL skillData = SysTable.Get<SysTable.PARTNERSKILL>(data.Skill);

        int nowLevel = Account.Instance.GetPartnerLv(data.ID);
        // Assumes the account already holds the raised level. If GetPartnerLv returns 3, the
        // labels show 2 and 3 and the descriptions come from skill levels 2 and 3.
        int oldLevel = nowLevel - 1;
        mOldLevel.text = (oldLevel).ToString();
        mNewLevel.text = (nowLevel).ToString();

        mOldDesc.text = skillData.GetText(oldLevel);
        mNewDesc.text = skillData.GetText(nowLevel);

        mClass.spriteName = Helper.GetClassIconName(data.PartnerClass);

        if (mUseFCandy)
        {
            // Fortune-candy picks place the popup at z -100, other picks at -40.
            transform.localPosition = new Vector3(0f, 0f, -100f);
        }
        else
        {
            transform.localPosition = new Vector3(0f, 0f, -40f);
        }
        mTweener[0].eventReceiver = gameObject;
        // Clears the close callback so only the reverse play started by Hide deactivates the
        // window.
        mTweener[0].callWhenFinished = string.Empty;
        for (int i = 0; i < mTweener.Length; i++)
        {
            mTweener[i].Play(true);
        }
    }
    public void Show(int sid)
    {
        // The sid overload plays the result sound, then looks up the partner row and opens without
        // fortune candy.
        CCSound.Play("cball_end");
        Show(SysTable.Get<SysTable.PARTNER>(sid));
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
        // The window stays visible while the tweeners run backward and is deactivated by HideTrue
        // when they finish.
        mTweener[0].callWhenFinished = "HideTrue";
        for (int i = 0; i < mTweener.Length; i++)
        {
            mTweener[i].Play(false);
        }
    }
    public void Ok(object obj)
    {
        Hide();
        // Lets the pick window remove its model and play its closing tween.
        CandymonPickWindow.Self.End();
        CCSound.SetSmoothVolume("bgm_lobby", 1f, 0.25f);
    }
}
