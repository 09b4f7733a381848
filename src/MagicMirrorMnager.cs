/*
 * Holds the puzzle board and the path geometry: a 6 by 4 grid of MapTiles cells, the screen
 * rectangle of the play area, the latest refraction points from FindLineRender, and the goal
 * markers. Create stores the single instance that GetInstance returns. CreateLine must run before
 * FindPoints, and CreateMap must have built the grid before GetTiles or WorldPixelToPoint are
 * used. Angles are in degrees, counted counterclockwise from +x and rounded to whole numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MagicMirrorMnager : MonoBehaviour
{
    /// <summary>
    /// One drawn segment: its direction angle in degrees and its length in local units.
    /// </summary>
    public class LineCache
    {
        public float eulerAngles;   //线的角度
        public float hypotenuse;    //线段长度
    }

    private Vector2 mLeftTop;
    private Vector2 mRightDown;

    private Transform mMapRoot;
    private List<Vector2> mScreenPos = new List<Vector2>();
    private FindLineRender mLineRender;

    private int width;
    private int height;
    public MapTiles[,] maps;

    /// <summary>
    /// Must be assigned before GetLineCaches or any method that converts through it is called.
    /// </summary>
    public Transform cachePos;  //缓存坐标，每帧不要多次使用new

    private static MagicMirrorMnager mInstance;

    public List<MagicMirTargetPos> endPos = new List<MagicMirTargetPos>();

    public static void Create(GameObject go)
    {
        mInstance = go.AddComponent<MagicMirrorMnager>();
    }

    public static MagicMirrorMnager GetInstance()
    {
        return mInstance;
    }

    public void CreateLine(Transform leftTop, Transform rightDown)
    {
        mLineRender = gameObject.AddComponent<FindLineRender>();
        // Both corners are captured once in screen space; IsSafeRange tests against these stored
        // values.
        mLeftTop = UICamera.mainCamera.WorldToScreenPoint(leftTop.position);
        mRightDown = UICamera.mainCamera.WorldToScreenPoint(rightDown.position);
    }

    public void CreateMap(GameObject parent, GameObject prefab, List<MirCellData> list)
    {
        // Existing children are taken to mean the grid was already built. In that case every cell
        // is only reset, which relies on maps from an earlier call on this instance.
        if (parent.transform.childCount > 0)
        {
            for (int i = 0, max1 = maps.GetLength(0), max2 = maps.GetLength(1); i < max1; i++)
            {
                for (int j = 0; j < max2; j++)
                {
                    maps[i, j].RestCell();
                }
            }
        }
        else
        {
            // Cells are 115 by 115 units. Column i runs right along x and row j runs down along
            // -y, so cell (2,1) sits at (230,-115).
            width = 115;
            height = 115;
            maps = new MapTiles[6, 4];
            mMapRoot = parent.transform;

            for (int i = 0, max1 = maps.GetLength(0), max2 = maps.GetLength(1); i < max1; i++)
            {
                for (int j = 0; j < max2; j++)
                {
                    GameObject go = NGUITools.AddChild(parent, prefab);
                    go.transform.localPosition = new Vector3(i * width, -j * height);
                    go.name = i + "," + j;
                    maps[i, j] = go.AddComponent<MapTiles>();
                    maps[i, j].InitCell(new MirCellData(i, j));
                    maps[i, j].RestCell();
                }
            }
        }

        // Each entry's x and y index the grid directly and must lie in 0..5 and 0..3.
        for (int i = 0; i < list.Count; i++)
        {
            maps[list[i].x, list[i].y].SetStatus(list[i]);
        }
    }

    /// <summary>
    /// Returns an empty list when no points were found. Otherwise the start transform's screen
    /// point is put first and each consecutive pair becomes a segment, so n found points give n
    /// segments.
    /// </summary>
    public List<LineCache> GetLineCaches(Transform startPos)
    {
        List<LineCache> list = new List<LineCache>();
        List<Vector2> points = GetScreenPos();

        if (points.Count > 0)
        {
            Vector3 tempVec, startLocalPos, endLocalPos;
            float hypotenuse = 0, eulerAngles = 0;
            LineCache lineCache;

            points.Insert(0, UICamera.mainCamera.WorldToScreenPoint(startPos.position));

            for (int i = 0, max = points.Count - 1; i < max; i++)
            {
                // Both ends go through cachePos into its local space with z dropped, so lengths
                // and angles are measured in that plane.
                cachePos.position = UICamera.mainCamera.ScreenToWorldPoint(points[i]);
                startLocalPos = cachePos.localPosition;
                startLocalPos.z = 0;

                cachePos.position = UICamera.mainCamera.ScreenToWorldPoint(points[i + 1]);
                endLocalPos = cachePos.localPosition;
                endLocalPos.z = 0;

                tempVec = endLocalPos - startLocalPos;
                // Pythagoras: a step of (30,40) gives a length of 50.
                hypotenuse = Mathf.Pow(Mathf.Abs(tempVec.x), 2) + Mathf.Pow(Mathf.Abs(tempVec.y), 2);
                hypotenuse = Mathf.Sqrt(hypotenuse);
                eulerAngles = GetEulerAngles(startLocalPos, endLocalPos);

                lineCache = new LineCache();
                lineCache.hypotenuse = hypotenuse;
                lineCache.eulerAngles = eulerAngles;

                list.Add(lineCache);
            }
        }

        return list;
    }

    public void FindPoints(Vector3 worldPos, float eulerAngles, int maxDic = 10000)
    {
        mScreenPos.Clear();
        // Replaces the stored list with the one FindRefractionPoint returns, starting at worldPos
        // and heading along eulerAngles, with maxDic passed through.
        mScreenPos = mLineRender.FindRefractionPoint(worldPos, eulerAngles, maxDic);
    }

    public List<Vector2> GetScreenPos()
    {
        // Returns a new list, so GetLineCaches can insert the start point without changing the
        // stored points.
        List<Vector2> points = new List<Vector2>();
        points.AddRange(mScreenPos.ToArray());
        return points;
    }

    public int GetGetScreenPosCount()
    {
        return mScreenPos.Count;
    }

    public List<Vector3> GetFindWorldPos()
    {
        List<Vector3> list = new List<Vector3>();
        for (int i = 0; i < mScreenPos.Count; i++)
        {
            list.Add(UICamera.mainCamera.ScreenToWorldPoint(mScreenPos[i]));
        }
        return list;
    }

    public Vector2 WorldPixelToPoint(float x, float y)
    {
        // Converts the world point into the map root's local space before dividing it into cells.
        Vector3 vec = mMapRoot.InverseTransformPoint(x, y, 0);
        return PixelToPoint(vec.x, vec.y);
    }

    public Vector2 PixelToPoint(float x, float y)
    {
        // Truncates toward zero. Local (250,-130) gives column 2 and row 1, because rows grow
        // downward along -y.
        return new Vector2((int)(x / width), Mathf.Abs((int)(y / height)));
    }

    public bool IsSafeRange(Vector2 screen)
    {
        var isSafe = false;
        // A strict inside test in which mLeftTop has the larger y, since screen y grows upward.
        if (mLeftTop.x < screen.x && screen.x < mRightDown.x && mRightDown.y < screen.y && screen.y < mLeftTop.y)
            return isSafe = true;

        return isSafe;
    }

    public MapTiles GetTiles(Vector2 point)
    {
        MapTiles tiles;
        // Scans columns, then rows, and returns the first cell whose stored screen rectangle
        // contains the point, or null if none does.
        for (int i = 0, max1 = maps.GetLength(0), max2 = maps.GetLength(1); i < max1; i++)
        {
            for (int j = 0; j < max2; j++)
            {
                tiles = maps[i, j].InRange(point);
                if (tiles != null)
                    return tiles;
            }
        }

        return default(MapTiles);
    }

    /// <summary>
    /// Reflects the direction startPos to endPos, using the angle of endPos as seen from center to
    /// decide which face was hit. An axis-aligned move picks 90/270 or 0/180 from which side of the
    /// center endPos lies on.
    /// </summary>
    public float ReflexEulerAngles(Vector2 startPos, Vector2 endPos, Vector2 center)
    {
        float value = 0;
        Vector2 vec = endPos - startPos;
        // value stays 0 when endPos lies exactly level with the center in these axis-aligned
        // cases.
        if (vec.x == 0)
        {
            if (endPos.y > center.y)
                value = 90;
            else if (center.y > endPos.y)
                value = 270;
        }
        else if (vec.y == 0)
        {
            if (center.x < endPos.x)
                value = 0;
            else if (endPos.x < center.x)
                value = 180;
        }
        else
        {
            float angle = GetEulerAngles(center, endPos);

            //过于平的反射容易卡死在循环中，目前这样做为了防止游戏卡死，huai反射
            if (angle > 40 && angle < 50 || angle > 130 && angle < 140 || angle > 220 && angle < 230 || angle > 310 && angle < 320)
            {
                // Hits whose center angle lies within 5 degrees of 45, 135, 225 or 315 return -1
                // instead of an angle.
                value = -1;
                return value;
            }

            float reduce = GetEulerAngles(startPos, endPos);

            if (angle == 360)
                angle = 0;

            // Right face: incoming 200 gives reduce 70 and value 340; incoming 30 gives reduce -60
            // and value 150.
            if (angle >= 0 && angle < 45 || (angle > 315 && angle < 360))
            {
                if (reduce > 180 && reduce < 270)
                {
                    reduce = (90 - (reduce - 180));
                    value = (270 + reduce);
                }
                else
                {
                    reduce = 90 - (180 - reduce);
                    value = (90 - reduce);
                }
            }
            else if (angle > 135 && angle < 225)
            {

                // Left face: incoming 300 gives 240 and incoming 20 gives 160; any other incoming
                // angle leaves value at 0.
                if (reduce > 270)
                {
                    reduce = (90 - (reduce - 270));
                    value = (180 + reduce);
                }
                else if (reduce > 0 && reduce < 90)
                {
                    reduce = 90 - reduce;
                    value = (90 + reduce);
                }
            }
            else if (angle > 45 && angle < 135)
            {
                // Top face: incoming 200 gives 160 and incoming 300 gives 60.
                if (reduce > 180 && reduce < 270)
                {
                    reduce -= 180;
                    value = (180 - reduce);
                }
                else
                {
                    reduce -= 270;
                    value = (90 - reduce);
                }
            }
            else
            {
                // Bottom face: incoming 30 gives 330 and incoming 150 gives 210.
                if (reduce > 0 && reduce < 90)
                {
                    reduce = 90 - reduce;
                    value = (270 + reduce);
                }
                else
                {
                    reduce = 90 - (180 - reduce);
                    value = (270 - reduce);
                }
            }
        }

        return value;
    }

    /// <summary>
    /// Returns the direction from start to endPos in degrees, counterclockwise from +x; equal
    /// points give 0. Rounding can produce 360, which ReflexEulerAngles maps back to 0.
    /// </summary>
    public float GetEulerAngles(Vector2 start, Vector2 endPos)
    {
        float eulerAngles = 0;
        float d = 0;  //斜边

        Vector2 vecotr = endPos - start;
        if (vecotr.x == 0)
        {
            if (vecotr.y > 0)
                eulerAngles = 90;
            else if (vecotr.y < 0)
                eulerAngles = 270;
        }
        else if (vecotr.y == 0)
        {
            if (vecotr.x > 0)
                eulerAngles = 0;
            else if (vecotr.x < 0)
                eulerAngles = 180;
        }
        else
        {
            d = Mathf.Pow(Mathf.Abs(vecotr.x), 2) + Mathf.Pow(Mathf.Abs(vecotr.y), 2);
            d = Mathf.Sqrt(d);

            //角度转换
            if (vecotr.x > 0 && vecotr.y > 0)
            {
                // Asin of |y|/d gives the angle to the x axis, which each quadrant then places;
                // (-3,4) gives 180-53.13, rounded to 127.
                eulerAngles = Mathf.Asin(vecotr.y / d) / Mathf.PI * 180;
            }
            else if (vecotr.x < 0 && vecotr.y > 0)
            {
                eulerAngles = Mathf.Asin(vecotr.y / d) / Mathf.PI * 180;
                eulerAngles = 180 - eulerAngles;
            }
            else if (vecotr.x < 0 && vecotr.y < 0)
            {
                eulerAngles = Mathf.Asin(Mathf.Abs(vecotr.y) / d) / Mathf.PI * 180;
                eulerAngles = 180 + eulerAngles;
            }
            else
            {
                eulerAngles = Mathf.Asin(Mathf.Abs(vecotr.y) / d) / Mathf.PI * 180;
                eulerAngles = 360 - eulerAngles;
            }
        }

        return (float)Math.Round(eulerAngles, 0);
    }

    //----------------------检测目的地------------------------------------
    public void DestroyEndPos()
    {
        if (endPos.Count > 0)
        {
            for (int i = 0; i < endPos.Count; i++)
                Destroy(endPos[i].target);
            endPos.Clear();
        }
    }

    /// <summary>
    /// Only markers not yet reached are tested, so a reached marker stays reached.
    /// </summary>
    public void CheckPassEndPos(Vector2 screen)
    {
        for (int i = 0; i < endPos.Count; i++)
        {
            if (!endPos[i].isOk)
                endPos[i].CheckOk(screen);
        }
    }

    /// <summary>
    /// True only when there is at least one marker and every marker is reached; an empty list gives
    /// false.
    /// </summary>
    public bool IsPassEndPosOver()
    {
        if (endPos.Count > 0)
        {
            for (int i = 0; i < endPos.Count; i++)
            {
                if (!endPos[i].isOk)
                    return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Resets the reached flags but keeps the markers, so the same goals can be checked again.
    /// </summary>
    public void ClearEndPos()
    {
        for (int i = 0; i < endPos.Count; i++)
        {
            endPos[i].isOk = false;
        }
    }
}
