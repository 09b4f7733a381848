/*
 * Represents one board cell: it holds a MirCellData, shows frame and icon sprites chosen by the
 * cell's type, and knows its screen rectangle from its left and right children. InitCell must run
 * before RestCell, SetStatus or InRange, because they use the cell data and rectangle it records.
 * Starting a drag on a type 3 cell dispatches MagicMirrorDragStart with this tile.
 */
using UnityEngine;

public class MapTiles : MonoBehaviour
{
    public MirCellData cell
    {
        get;
        private set;
    }

    public Transform center { get; private set; }

    //渲染
    private UISprite mCellSpr;
    private UISprite mLightSpr;

    private FUIButton mBtn;

    private Vector2 mLeftTop;
    private Vector2 mRightDown;

    private void Awake()
    {
        Transform mine = transform;

        mLightSpr = mine.Find("light").GetComponent<UISprite>();
        mCellSpr = mine.Find("light/Sprite").GetComponent<UISprite>();
        center = mine.Find("pos");

        mBtn = transform.GetComponent<FUIButton>();
        mBtn.OnDragStartCallback = OnClickDragStart;
    }

    public void RestCell()
    {
        cell.sid = 0;
        cell.type = 0;
        mLightSpr.gameObject.SetActive(false);
    }

    public void InitCell(MirCellData cell)
    {
        this.cell = cell;
        // The corners are taken in screen space at init time, so InRange works in the same
        // coordinates as MagicMirrorMnager's screen points.
        mLeftTop = UICamera.mainCamera.WorldToScreenPoint(transform.Find("left").position);
        mRightDown = UICamera.mainCamera.WorldToScreenPoint(transform.Find("right").position);
    }

    public MapTiles InRange(Vector2 screenPos)
    {
        if (mLeftTop.x < screenPos.x && screenPos.x < mRightDown.x && mRightDown.y < screenPos.y && screenPos.y < mLeftTop.y)
        {
            return this;
        }

        return null;
    }

    public void SetStatus(MirCellData temp)
    {
        cell.sid = temp.sid;
        cell.type = temp.type;

        // Type 0 is an empty cell with the light hidden. Any other type n uses frame_n and
        // icon_mir_n, so type 3 shows frame_3 and icon_mir_3.
        if (cell.type == 0)
        {
            mLightSpr.gameObject.SetActive(false);
        }
        else
        {
            mLightSpr.spriteName = string.Format("frame_{0}", cell.type);
            mCellSpr.spriteName = string.Format("icon_mir_{0}", cell.type);
            mLightSpr.gameObject.SetActive(true);
        }
    }

    //显示的图片随着鼠标的移动而移动
    private void OnClickDragStart(GameObject go)
    {
        if (cell.type == 3)
        {
            Log.l("DragStart");
            GlobalEvent.dispatch(eEventName.MagicMirrorDragStart, this);
        }
    }
}
