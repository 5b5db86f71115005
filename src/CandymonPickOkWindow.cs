/*
 * Result popup for a partner pick that is not a level-up. Show clears earlier models, fills in the
 * name, ability text and class icon, puts the partner model under the Model container, shows the
 * New icon and plays every tweener forward. Ok plays the tweeners backward and hands control back
 * to CandymonPickWindow; when the first tweener finishes it calls HideTrue, which only deactivates
 * the window.
 */
using UnityEngine;

public class CandymonPickOkWindow : MonoBehaviour
{
    Transform mModel;
    UILabel mName;
    GameObject mAbility;
    UILabel mAbilityLabel;
    UILabel mDesc;
    UISprite mCoin;
    UISprite mClass;
    GameObject mNewIcon;
    UITweener[] mTweener;
    UITopBack mUITopBack;
    public static CandymonPickOkWindow Self = null;
    void Awake()
    {
        Self = this;
    }
    void Start()
    {
        mTweener = GetComponents<UITweener>();
        for (int i = 0; i < mTweener.Length; i++)
        {
            mTweener[i].enabled = false;
        }
        // Model is a container transform; each Show places a fresh partner model under it.
        mModel = transform.FindChild("Model");
        mName = transform.FindChild("Name").GetComponent<UILabel>();
        mAbility = transform.FindChild("Ability").gameObject;
        mAbilityLabel = transform.FindChild("Ability/Ability1").GetComponent<UILabel>();
        mDesc = transform.FindChild("Desc").GetComponent<UILabel>();
        mCoin = transform.FindChild("Coin").GetComponent<UISprite>();
        mClass = transform.FindChild("Class").GetComponent<UISprite>();
        mNewIcon = transform.FindChild("New").gameObject;

        // The window starts hidden until CandymonPickWindow opens it.
        HideTrue();
    }
    public void Show(int sid)
    {
        mUITopBack = UITopBackManager.Get();
        if (mUITopBack != null)
        {
            mUITopBack.Show(-30f);
        }
        gameObject.SetActive(true);
        CCSound.Play("cball_end");
        mName.text = string.Empty;
        // DestroyImmediate removes the child at once, so childCount drops on each pass. A deferred
        // Destroy would leave the count unchanged and the loop would not end.
        while (mModel.childCount > 0)
        {
            DestroyImmediate(mModel.GetChild(0).gameObject);
        }
        // Resets the layout for a partner result: the description and coin are hidden, the name
        // moves to a fixed spot and the ability row is shown.
        mDesc.enabled = false;
        mName.transform.localPosition = new Vector3(8f, -1f, -10f);
        mCoin.gameObject.SetActive(false);
        SysTable.PARTNER partner = SysTable.Get<SysTable.PARTNER>(sid);
        mName.text = partner.Name;
        mAbility.SetActive(true);
        mAbilityLabel.text = StringTable.Get(SysTable.Get<SysTable.PARTNERSKILL>(partner.Skill).TextId2);
        GameObject model = Helper.CreateCandymonModel(partner.ModelName);

        if (model != null)
        {
            Vector3 scale = model.transform.localScale;
            //위치
            model.transform.parent = mModel;
            model.transform.localPosition = new Vector3(0f, 33f, -10f);
            model.transform.localScale = scale;
        }
        mClass.enabled = true;
        mClass.spriteName = Helper.GetClassIconName(partner.PartnerClass);
        mNewIcon.SetActive(true);
        // The z position is always -40, because this window has no fortune-candy case.
        transform.localPosition = new Vector3(0f, 0f, -40f);
        mTweener[0].eventReceiver = gameObject;
        // Clears the close callback so finishing the opening animation leaves the window open.
        mTweener[0].callWhenFinished = string.Empty;
        for (int i = 0; i < mTweener.Length; i++)
        {
            mTweener[i].Play(true);
        }
    }
    void HideTrue()
    {
        gameObject.SetActive(false);
    }
    void Hide()
    {
        if (mUITopBack != null)
        {
            mUITopBack.Hide();
            mUITopBack = null;
        }
        // HideTrue runs only once the reverse animation of tweener 0 has ended.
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
        CCSound.SetSmoothVolume("bgm_lobby", 1f, 0.25f);
    }
}
