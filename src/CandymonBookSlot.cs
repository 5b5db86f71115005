/*
 * Shows one entry of a scrolling partner catalogue and reuses slot objects as the list scrolls.
 * SetDatas builds the shared list mDatas from the partner table, with owned partners first and
 * each group ordered by class through SortByClass. Each slot registers itself in the static mSlots
 * in Start and stays disabled until Show, which rebuilds the list, re-enables every slot and
 * forces it to reload. In Update a slot compares its height with the drag camera's height, jumps a
 * fixed distance and 12 indices when it leaves a band, and then redraws itself through SetData.
 */
using UnityEngine;
using System.Collections.Generic;
public class CandymonBookSlot : MonoBehaviour
{
    UILabel mName;
    UILabel mDesc;
    GameObject mModel;
    UISprite mClass;
    GameObject mBlackBg;
    GameObject mLockIcon;
    GameObject mNew;
    tk2dSpineAnimation mAnimation;
    Transform mTransform;
    SysTable.PARTNER mData;
    bool m_bIsHaveMe;
    /// <summary>
    /// False means the slot must load mDatas[mIndex] on its next Update. It starts false, and Show
    /// and every scroll jump reset it to false.
    /// </summary>
    bool mIsChanged;
    /// <summary>
    /// Position in mDatas that this slot shows. Update changes it only in steps of 12 and undoes
    /// any step that would leave the range 0 to mDatas.Count - 1.
    /// </summary>
    public int mIndex;
    /// <summary>
    /// Display order shared by all slots. Every slot's Awake replaces it with a new empty list, so
    /// SetDatas needs at least one slot to have woken first.
    /// </summary>
    public static List<SysTable.PARTNER> mDatas = null;
    /// <summary>
    /// Registry of live slots that Show and Hide walk. It is cleared on scene load so slots from an
    /// unloaded scene are not touched.
    /// </summary>
    static List<CandymonBookSlot> mSlots = null;
    Transform mDraggableCamera;
    void OnLevelWasLoaded(int level)
    {
        mSlots = null;
    }
    void Awake()
    {
        mTransform = transform;
        mName = mTransform.FindChild("Name").GetComponent<UILabel>();
        mDesc = mTransform.FindChild("Desc").GetComponent<UILabel>();
        mClass = mTransform.FindChild("Class").GetComponent<UISprite>();
        mNew = mTransform.FindChild("NEW").gameObject;
        mBlackBg = mTransform.FindChild("Sprite").gameObject;
        mLockIcon = mTransform.FindChild("lock").gameObject;
        // Caches the transform of the camera that scrolls this slot; Update measures scrolling
        // from its local height.
        mDraggableCamera = GetComponent<UIDragCamera>().draggableCamera.camera.transform;
        mDatas = new List<SysTable.PARTNER>();
    }
    public static void Show()
    {
        SetDatas();
        if (mSlots != null)
        {
            for (int i = 0; i < mSlots.Count; i++)
            {
                if (mSlots[i].mModel != null)
                {
                    mSlots[i].mAnimation.enabled = true;
                }
                mSlots[i].enabled = true;
                mSlots[i].mIsChanged = false;
                // Calls Update directly, so the slot reloads its entry now instead of on the next
                // frame.
                mSlots[i].Update();
            }
        }
    }
    public static void Hide()
    {
        if (mSlots != null)
        {
            for (int i = 0; i < mSlots.Count; i++)
            {
                if (mSlots[i].mModel != null)
                {
                    mSlots[i].mAnimation.enabled = false;
                }
                // A disabled slot stops running Update, so it neither scrolls nor reloads while
                // hidden.
                mSlots[i].enabled = false;
            }
        }
    }
    void Start()
    {
        if (mSlots == null)
        {
            mSlots = new List<CandymonBookSlot>();
        }
        mSlots.Add(this);
        // The slot starts idle, and only Show turns its per-frame updates on.
        enabled = false;
    }
    void Click()
    {
        // Hands this slot's partner to the detail window, which ignores it while the level-up
        // window is open.
        CandymonBookWindow.Self.SetData(mData);
    }
    void Update()
    {
        // Positive when the camera sits above the slot. The two thresholds below form a band that
        // the slot is kept inside.
        float cameraOffsetY = mDraggableCamera.transform.localPosition.y - mTransform.localPosition.y;
        if (cameraOffsetY > 48485f)
        {
            // For example, index 15 becomes 3 and the slot moves up 582.09686 units. Index 5 would
            // become -7, so it is restored to 5 and the slot stays where it is.
            mIndex = mIndex - 12;
            if (mIndex < 0)
            {
                mIndex = mIndex + 12;
            }
            else
            {
                mIsChanged = false;
                mTransform.localPosition = mTransform.localPosition + new Vector3(0f, 582.09686f, 0f);
            }
        }
        else if (cameraOffsetY < 47847f)
        {
            // This is the mirror case: the slot moves down only if index + 12 is still inside
            // mDatas, otherwise the step is undone.
            mIndex = mIndex + 12;
            if (mIndex >= mDatas.Count)
            {
                mIndex = mIndex - 12;
            }
            else
            {
                mIsChanged = false;
                mTransform.localPosition = mTransform.localPosition + new Vector3(0f, -582.09686f, 0f);
            }
        }

        if (!mIsChanged)
        {
            mIsChanged = true;
            // An index past the end of the list leaves the slot showing its previous entry.
            if (mDatas.Count > mIndex)
            {
                SetData(mDatas[mIndex]);
            }
        }
    }


    public static int SortByClass(SysTable.PARTNER a, SysTable.PARTNER b)
    {
        // Lower-casing makes the comparison case-insensitive, so "S" and "s" tie.
        string classA = a.PartnerClass.ToLower();
        string classB = b.PartnerClass.ToLower();
        if (classA == classB)
        {
            return 0;
        }
        else
        {
            // The resulting order is r, s, a, b, then any other class, and a negative result sorts
            // a first. For example, a = "A" and b = "S" returns 1, so the S partner comes first.
            if (classA == "r")
            {
                return -1;
            }
            else if (classA == "s") //"s","r"
            {
                if (classB == "r")
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            else if (classA == "a") //"a","s","r"
            {
                if (classB == "r" || classB == "s")
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            else if (classA == "b") //"b","a","s","r"
            {
                if (classB == "r" || classB == "s" || classB == "a")
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            else    // "c","b","a","s","r"
            {
                return 1;
            }
        }
    }

    public static void SetDatas()
    {
        // This needs mDatas to exist, which some slot's Awake guarantees.
        mDatas.Clear();
        Dictionary<int, SysTable.PARTNER> allSyspartner = SysTable.Datas<SysTable.PARTNER>();
        List<AHCandymonInfo> myPartners = Account.Instance.MyPartners();
        List<SysTable.PARTNER> owned = new List<SysTable.PARTNER>();
        List<SysTable.PARTNER> notOwned = new List<SysTable.PARTNER>();
        // Adds the table entry for each owned partner record; a Sid that matches no table row adds
        // nothing.
        for (int i = 0; i < myPartners.Count; i++)
        {
            AHCandymonInfo info = myPartners[i];
            foreach (KeyValuePair<int, SysTable.PARTNER> data in allSyspartner)
            {
                if (info.Sid == data.Value.ID)
                {
                    owned.Add(data.Value);
                }
            }
        }

        owned.Sort(SortByClass);

        // The second pass keeps every table entry with no matching owned record, so the two lists
        // together cover the whole table.
        foreach (KeyValuePair<int, SysTable.PARTNER> data in allSyspartner)
        {
            bool isHaveMe = false;
            for (int i = 0; i < myPartners.Count; i++)
            {
                AHCandymonInfo info = myPartners[i];
                if (info.Sid == data.Value.ID)
                {
                    isHaveMe = true;
                }
            }
            if (!isHaveMe)
            {
                notOwned.Add(data.Value);
            }
        }

        notOwned.Sort(SortByClass);

        // Owned partners come first and unowned ones follow, each group already in class order.
        for (int i = 0; i < owned.Count; i++)
        {
            mDatas.Add(owned[i]);
        }
        for (int i = 0; i < notOwned.Count; i++)
        {
            mDatas.Add(notOwned[i]);
        }
    }

    public void SetData(SysTable.PARTNER data)  // 외부에서 데이터를 받아오는 곳.
    {
        mData = data;
        // The old model is destroyed before a new one is made, so a reused slot never holds two.
        if (mModel != null)
        {
            Destroy(mModel);
            mModel = null;
            mAnimation = null;
        }
        mNew.SetActive(false);
        // The NEW marker appears only for partner IDs 23 to 26, and only until
        // GameSystem.newLabelLimitTime.
        if (System.DateTime.Now < GameSystem.newLabelLimitTime)
        {
            if (data.ID >= 23 && data.ID <= 26)
            {
                mNew.SetActive(true);
            }
        }
        List<AHCandymonInfo> myPartners = Account.Instance.MyPartners();

        // The dark overlay and lock are on by default and are turned off only when the account
        // owns this partner.
        mBlackBg.SetActive(true);
        mLockIcon.SetActive(true);

        for (int i = 0; i < myPartners.Count; i++)
        {
            AHCandymonInfo info = myPartners[i];
            if (info.Sid == mData.ID)
            {
                mBlackBg.SetActive(false);
                mLockIcon.SetActive(false);
            }
        }


        mClass.spriteName = Helper.GetClassIconName(data.PartnerClass);

        mName.text = data.Name;
        mModel = Helper.CreateCandymonModel(data.ModelName);
        if (mModel != null)
        {
            // Show and Hide toggle mAnimation, and they read it only when mModel exists.
            mAnimation = mModel.GetComponent<tk2dSpineAnimation>();
            Vector3 scale = mModel.transform.localScale;
            //위치
            mModel.transform.parent = transform;
            mModel.transform.localPosition = new Vector3(0f, 0f, -10f);
            // Parents the model to the slot and shrinks it to 0.7417157 of its prefab scale.
            mModel.transform.localScale = scale * 0.7417157f;

        }

        mDesc.text = StringTable.Get(data.BookTextId);
    }
}
