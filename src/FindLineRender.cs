/*
 * Traces a light ray across the screen from a start point, one unit step at a time, and turns it
 * at mirror tiles. It returns the turning points followed by the end point. The public
 * FindRefractionPoint resets the shared fields and then starts the private overload. That overload
 * walks the ray, asks CheckObstacle about each position, and calls itself again after every
 * reflection. Position, step count and angle stay in fields between these calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class FindLineRender : MonoBehaviour
{
    bool mBreak;
    float mStartDis;//开始距离
    float mMaxDis;
    float mLineAngle;
    Vector2 mCachePos;
    Vector2 mObstacleCenterPos;

    List<Vector2> mFinds = new List<Vector2>();
    /// <summary>
    /// Holds the step counts at which a reflection was already recorded, so the same hit cannot add
    /// a second turn.
    /// </summary>
    HashSet<float> mHostry = new HashSet<float>();

    public List<Vector2> FindRefractionPoint(Vector3 start3dPos, float eulerAngles, int maxDic)
    {
        mBreak = false;
        mFinds.Clear();
        mHostry.Clear();
        mStartDis = 0;
        mMaxDis = maxDic;
        mLineAngle = eulerAngles;
        Vector2 startPos = UICamera.mainCamera.WorldToScreenPoint(start3dPos);
        mCachePos = startPos;
        FindRefractionPoint(startPos);
        // The final point is wherever the walk stopped: it left the safe range, reached a blocking
        // tile, got a negative angle, or used up mMaxDis steps.
        mFinds.Add(mCachePos);//终点
        // The returned list is the shared mFinds field, so the next call clears it.
        return mFinds;
    }

    /// <summary> /// 判断屏幕坐标点所在的tile有几个障碍物 /// </summary> /// <returns></returns>
    void FindRefractionPoint(Vector2 startScreenPos)
    {
        MagicMirrorMnager manager = MagicMirrorMnager.GetInstance();
        // This converts degrees to radians, so each step adds a unit vector; for example, 90
        // degrees gives a step of (0, 1).
        float curEuler = mLineAngle / 180 * Mathf.PI;

        for (; mStartDis < mMaxDis; mStartDis++)
        {
            mCachePos += new Vector2(Mathf.Cos(curEuler), Mathf.Sin(curEuler));
            if (!MagicMirrorMnager.GetInstance().IsSafeRange(mCachePos)) return;
            manager.CheckPassEndPos(mCachePos);
            if (CheckObstacle())
            {
                if (mBreak) return;
                // At an already recorded step count there is no new reflection; the loop breaks,
                // and the next pass keeps stepping at the current angle.
                if (!mHostry.Contains(mStartDis))
                {
                    if (mFinds.Count == 0)
                        mLineAngle = manager.ReflexEulerAngles(startScreenPos, mCachePos, mObstacleCenterPos);
                    else
                        mLineAngle = manager.ReflexEulerAngles(mFinds[mFinds.Count - 1], mCachePos, mObstacleCenterPos);
                    // A negative angle from ReflexEulerAngles ends the trace with no point added.
                    if (mLineAngle < 0) return;
                    mFinds.Add(new Vector2(mCachePos.x, mCachePos.y));
                    mHostry.Add(mStartDis);
                }
                break;
            }
        }

        if (mStartDis < mMaxDis)
            FindRefractionPoint(startScreenPos);
    }


    /// <summary> /// 判断是否找到障碍物 /// </summary>
    bool CheckObstacle()
    {
        MapTiles tiles = MagicMirrorMnager.GetInstance().GetTiles(mCachePos);
        if (tiles != null && tiles.cell.type > 0)
        {
            // Tile types 1 and 3 reflect the ray around the tile centre; any other positive type
            // sets mBreak so the trace stops there.
            if (tiles.cell.type == 1 || tiles.cell.type == 3)
            {
                mObstacleCenterPos = UICamera.mainCamera.WorldToScreenPoint(tiles.center.position);
            }
            else
            {
                mBreak = true;
            }
            return true;
        }
        return false;
    }
}
