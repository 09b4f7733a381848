/*
 * Fills one statue part card with a level name, type title, texture and a list of attribute
 * bonuses, for either the current or the next quality. InitStatuePart is used in the attribute
 * panel; it also sets the lock and repositions the card according to purchase state.
 * InitStatuePartForUpgrade fills the same texts with fixed colors and leaves the lock and layout
 * untouched. Both entry points call Init first, which looks up the child objects once.
 */
using UnityEngine;

public class StatuePartItem : MonoBehaviour
{
    /// <summary>
    /// Color codes for the attribute names and values in InitStatuePart's list. As public fields,
    /// they are serialized and can be set per prefab.
    /// </summary>
    public string ColorStr1 = "5f330d";
    public string ColorStr2 = "26960c";

    private FUILabel mLevelLab;
    private FUILabel mLevelLaben;
    private FUILabel mTitleLab;
    private FUILabel mAttributeLab;
    private FUITexture mStatueTet;
    private UIScrollView mScrollView;
    private Transform mLock;
    private Transform mBuyBg;
    private Transform mHint;
    private Transform mLevelRoot;
    private Transform mAttributeRoot;

    private Transform mTransform;

    private StatueAttributeWidget ParentView;

    private FeteStatuePartData mStatuePartData;
    private FeteStatuePartQualityConfig mStatuePartQualityCfg;

    private bool mChangePos;

    /// <summary>
    /// Guards Init so the child lookups happen only on the first public call.
    /// </summary>
    private bool mInit=false;

    private void Init()
    {
        if (mInit) return;
        mInit = true;
        mTransform = transform;
        mLevelRoot = mTransform.Find("level");

        mAttributeRoot = mTransform.Find("attribute");

        mLevelLaben = Utils.FindObj<FUILabel>(mLevelRoot, "Labelen");

        mLevelLab= Utils.FindObj<FUILabel>(mLevelRoot, "Label");

        mTitleLab = Utils.FindObj<FUILabel>(mAttributeRoot, "title");

        mAttributeLab = Utils.FindObj<FUILabel>(mAttributeRoot, "ScrillView/desc");

        mScrollView = Utils.FindObj<UIScrollView>(mAttributeRoot, "ScrillView");

        mStatueTet = Utils.FindObj<FUITexture>(mTransform, "bg/StatueTet");

        mLock = mTransform.Find("lock");
        mHint = mTransform.Find("hint");
        mBuyBg = mTransform.Find("bg/buyBg");
    }

    public void InitStatuePart(FeteStatuePartData dat, StatueAttributeWidget root, bool isNext = false,bool setPos=true)
    {
        Init();

        ParentView = root;

        mChangePos = setPos;

        mStatuePartData = dat;
        GetStatuePartQuality(isNext);

        // The "Labelen" label is optional. When it exists, Japanese text goes there and other
        // languages use "Label".
        if (mLevelLaben != null)
        {
            if (Main.inst.LangType == Lang.EType.jp)
                mLevelLaben.text = GetPartLevelStr();
            else
                mLevelLab.text = GetPartLevelStr();
        }
        else
            mLevelLab.text = GetPartLevelStr();

        mTitleLab.text = GetStatueTypeName();

        if (mLock != null)
            mLock.gameObject.SetActive(isNext);

        SetStatueTexture();
        UnbindAttributeAndInstance();
        OperateChangeLayout(isNext);
    }

    public void InitStatuePartForUpgrade(FeteStatuePartData dat, StatueAttributeWidget root, bool isNext = false)
    {
        Init();

        ParentView = root;

        mStatuePartData = dat;
        GetStatuePartQuality(isNext);

        if (mLevelLaben != null)
        {
            if (Main.inst.LangType == Lang.EType.jp)
                mLevelLaben.text = GetPartLevelStr();
            else
                mLevelLab.text = GetPartLevelStr();
        }
        else
            mLevelLab.text = GetPartLevelStr();

        mTitleLab.text = GetStatueTypeName();

        SetStatueTexture();
        UnbindAttributeAndInstanceForUpgrade();
    }

    private void GetStatuePartQuality(bool isNext)//是否是下一级配件
    {
        if (isNext)
        {
            // The key is the part Sid with a quality number appended: Sid "301" at Quality 2 gives
            // "3013" for the next quality.
            mStatuePartQualityCfg = mStatuePartData.GetQualityBaseData(mStatuePartData.Sid + (mStatuePartData.Quality + 1));
        }
        else
        {
            mStatuePartQualityCfg = mStatuePartData.BasePartQualityData;
            //对接数值 强化等级为0时没有Quality1 此处修改为默认为1
            if (mStatuePartQualityCfg == null)
                mStatuePartQualityCfg = mStatuePartData.GetQualityBaseData(mStatuePartData.Sid + "1");
        }
    }

    private void SetStatueTexture()
    {
        // The last character of Sid selects the texture; a Sid ending in 2 passes "2".
        var count = mStatuePartData.Sid; 
        count = count.Substring(count.Length-1,1);
        ParentView.StatueTextureShow(mStatueTet, count);
    }

    private string GetPartLevelStr()
    {
        return mStatuePartQualityCfg.name;
    }

    private string GetStatueTypeName()
    {
        var typeName = mStatuePartQualityCfg.typeName2;
        // Replaces the six characters after the first with ffffff, then inserts localized text
        // three characters before the end. For example, "[abcdef]Name[-]" becomes "[ffffff]Name",
        // then the text, then "[-]". typeName2 must be at least 7 characters long.
        typeName = typeName.Remove(1, 6);
        typeName = typeName.Insert(1, "ffffff");
        typeName = typeName.Insert(typeName.Length - 3, Lang.get("OtherResHeroRoleWidgets_tips43"));
        return typeName;
    }

    private void UnbindAttributeAndInstance()
    {
        // Each growValue row is read as [property name, value]. Physical and magic attack strength
        // rows are skipped, and each remaining row becomes a "name  +value" line.
        var attributeArr = mStatuePartQualityCfg.growValue;
        if (attributeArr == null)
            return;

        string dec = "";
        mAttributeLab.text = string.Empty;
        for (int i = 0; i < attributeArr.Length; i++)
        {
            if (attributeArr[i][0].Equals("PAttackStrength") || attributeArr[i][0].Equals("MAttackStrength"))
            {
                continue;
            }
            dec +=
                string.Format("[{0}]{1}[-]" + "  " + "[{2}]+{3}[-]" + "\r\n", ColorStr1, Lang.get(attributeArr[i][0]),
                    ColorStr2, attributeArr[i][1]);
        }
        // Drops the trailing \r\n after the last line.
        if (dec.Length > 0)
            dec = dec.Substring(0, dec.Length - 2);

        mAttributeLab.text = dec;
        // The collider is sized to the text and centered at (width/2, -height/2), so it extends
        // right and down from the label's origin for scrolling. ResetPosition then returns the
        // scroll view to its start.
        var box = mAttributeLab.GetComponent<BoxCollider>();
        box.size = new Vector2(mAttributeLab.width, mAttributeLab.height);
        box.center = new Vector2(box.size.x / 2, -box.size.y / 2);
        mScrollView.ResetPosition();
    }

    private void UnbindAttributeAndInstanceForUpgrade()
    {
        var attributeArr = mStatuePartQualityCfg.growValue;
        if (attributeArr == null)
            return;

        string dec="";
        mAttributeLab.text = string.Empty;
        for (int i = 0; i < attributeArr.Length; i++)
        {
            if (attributeArr[i][0].Equals("PAttackStrength") || attributeArr[i][0].Equals("MAttackStrength"))
            {
                continue;
            }
            dec += string.Format("[F7EFD8]{0}[-]" + "  " + "[67F04E]+{1}[-]" + "\r\n", Lang.get(attributeArr[i][0]), attributeArr[i][1]);
        }
        if (dec.Length > 0)
            dec = dec.Substring(0, dec.Length - 2);

        mAttributeLab.text = dec;
        var box = mAttributeLab.GetComponent<BoxCollider>();
        box.size = new Vector2(mAttributeLab.width,mAttributeLab.height);
        box.center = new Vector2(box.size.x / 2, -box.size.y / 2);
        mScrollView.ResetPosition();
    }

    private void OperateChangeLayout(bool isNext)
    {
        //规避配件升级界面来刷新 做特殊处理
        if (!isNext&&mChangePos)
        {
            // Both overlays are hidden first, and then the card is placed for one of three states.
            // Not bought (Quality 0 or below) shows the buy background. An intermediate quality
            // moves the card left. The last quality shows the hint.
            mHint.gameObject.SetActive(false);
            mBuyBg.gameObject.SetActive(false);
            //未激活 购买状态
            if (mStatuePartData.Quality <= 0)
            {
                mBuyBg.gameObject.SetActive(true);
                mTransform.localPosition = new Vector3(0, -53, 0);
                mLevelRoot.localPosition = new Vector3(-200, 131, 0);
                mAttributeRoot.localPosition = new Vector3(287, 130, 0);
            }
            else if (mStatuePartData.Quality < mStatuePartData.BasePartData.qualityArr.Length)
            {
                mTransform.localPosition = new Vector3(-241, -57, 0);
                mLevelRoot.localPosition = new Vector3(-151, 80, 0);
                mAttributeRoot.localPosition = new Vector3(-9, -90, 0);
            }
            else
            {
                mHint.gameObject.SetActive(true);
                mTransform.localPosition = new Vector3(0, -53, 0);
                mLevelRoot.localPosition = new Vector3(-200, 131, 0);
                mAttributeRoot.localPosition = new Vector3(0, -95, 0);
            }
        }
    }
}
