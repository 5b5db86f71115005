/*
 * Detail popup for one catalogue partner. Awake publishes the instance as Self and Start finds its
 * labels by path. SetData, called when a catalogue slot is clicked, fills in the name, ability,
 * class icon, description and a frozen model, then opens the window and rewinds its scroll list.
 */
using UnityEngine;
public class CandymonBookWindow : PopupWindow
{
    UILabel mAbility;
    GameObject mModel;
    UILabel mName;
    UILabel mDesc;
    UILabel mSkill1;
    UILabel mSkill2;
    UILabel mCostLabel;

    UISprite mClass;
    public static CandymonBookWindow Self = null;
    UIDraggablePanel mDraggablePanel;
    void Awake()
    {
        Self = this;
    }
    protected override void Start()
    {
        mAbility = Helper.FindObject<UILabel>("TopLayer/Anchor/CandymonBookWindow/Ability1");
        mName = Helper.FindObject<UILabel>("TopLayer/Anchor/CandymonBookWindow/Name");
        mDesc = Helper.FindObject<UILabel>("TopLayer/Anchor/CandymonBookWindow/List/Grid/Desc");
        mClass = Helper.FindObject<UISprite>("TopLayer/Anchor/CandymonBookWindow/Class");
        mDraggablePanel = transform.FindChild("List").GetComponent<UIDraggablePanel>();
        base.Start();
    }
    public void SetData(SysTable.PARTNER data)
    {
        // Clicks are ignored while the partner level-up window is showing.
        if (PartnerLevelUpWindow.Self.gameObject.activeSelf) return;

        mName.text = data.Name;
        mAbility.text = StringTable.Get(SysTable.Get<SysTable.PARTNERSKILL>(data.Skill).TextId2);

        if (mModel != null)
        {
            Destroy(mModel);
            mModel = null;
        }
        // The previous model is destroyed first, so the window holds only one model.
        mModel = Helper.CreateCandymonModel(data.ModelName);
        if (mModel != null)
        {
            Vector3 scale = mModel.transform.localScale;
            //위치
            mModel.transform.parent = transform;
            mModel.transform.localPosition = new Vector3(-150f, 0f, -1f);
            mModel.transform.localScale = scale;

            tk2dSpineAnimation animation = mModel.GetComponent<tk2dSpineAnimation>();

            animation.animationName = "RUN";
            // A speed of 0 holds the RUN animation on a single pose instead of playing it.
            animation.animationSpeed = 0f;
            animation.loop = true;
            animation.SetBindAnimatedPose(true);
        }

        mClass.spriteName = Helper.GetClassIconName(data.PartnerClass);
        mDesc.text = StringTable.Get(data.TextId);
        Vector2 size = mDesc.relativeSize;
        // Sizes the description's box collider to the measured text so the whole text can be
        // dragged in the list. A centre of (w/2, -h/2) places the box to the right of and below
        // the label's origin.
        BoxCollider boxcol = mDesc.collider as BoxCollider;
        boxcol.size = new Vector3(size.x, size.y, 0f);
        boxcol.center = new Vector3(size.x / 2f, -size.y / 2f, 0f);

        Show();
        // Rewinds the scroll list so a new description starts from its beginning.
        mDraggablePanel.ResetPosition();
    }
}
