/*
 * Finds a path between two integer grid cells in the A* manner, inside an inclusive rectangular
 * border and around a list of blocked cells. Callers set the start and end (directly or through
 * OnInitMap), the border and the blocks, then call OnSearch and read the result with OnGetPath.
 * OnSearch repeatedly takes the cheapest open node, moves it to the closed list and passes its
 * neighbours to GetNodeByPoint. GetNodeByPoint scores each new node with SetG, SetH and SetF, and
 * records the end cell in m_testEndNode once it is reached. The path is then rebuilt by following
 * parent links back to the start.
 */
using System.Collections.Generic;
using UnityEngine;

public class AStar
{
    /// <summary>
    /// H charges 10 per cell of Manhattan distance, and G charges 14 for a step that changes both x
    /// and y or 10 for a straight step, so every score stays an integer.
    /// </summary>
    private const int SPEND_H = 10;
    private const int SPEND_G_FAR = 14;
    private const int SPEND_G_NEAR = 10;

    /// <summary>
    /// Open holds scored nodes still waiting to be expanded and closed holds nodes already
    /// expanded; membership is tested with List.Contains.
    /// </summary>
    private List<SearchNode> m_openList = new List<SearchNode>();
    private List<SearchNode> m_closedList = new List<SearchNode>();

    /// <summary>
    /// Set by GetNodeByPoint when a newly added node sits on the end cell; a non-null value stops
    /// the search loop.
    /// </summary>
    private SearchNode m_testEndNode = null;

    private SearchNode m_startSearchNode = null;
    private SearchNode m_endSearchNode = null;

    private List<Vector2> m_blockList = new List<Vector2>();
    private List<Vector2> m_pathList = new List<Vector2>();

    
    /// <summary>
    /// Inclusive cell bounds that GetNodeByPoint checks before anything else, so cells outside them
    /// are never scored or added.
    /// </summary>
    private int BORDER_LEFT = 0;
    private int BORDER_RIGHT = 10;
    private int BORDER_UP = 10;
    private int BORDER_DOWN = 0;

    public AStar()
    {
        m_startSearchNode = new SearchNode();
        m_endSearchNode = new SearchNode();

        m_testEndNode = null;
    }

    /// <summary>
    /// Uses the first two entries of each config array as x and y.
    /// </summary>
    public void OnInitMap(MazeMapConfig _config)
    {
        OnSetStartNode(new Vector2(_config.StartPoint[0], _config.StartPoint[1]));
        OnSetEndNode(new Vector2(_config.EndPoint[0], _config.EndPoint[1]));
    }

    //设置地图障碍函数
    public void OnSetBlockList(Vector2[] _array)
    {
        m_blockList.Clear();

        int nCount = _array.Length;
        for (int i = 0; i < nCount; ++i)
        {
            Vector2 _block = new Vector2(_array[i].x, _array[i].y);
            m_blockList.Add(_block);
        }
    }

    /// <summary>
    /// The third argument becomes BORDER_DOWN and the fourth BORDER_UP, so the order is left,
    /// right, lower y, upper y; OnSetBorder(0, 10, 0, 10) allows x and y from 0 to 10 inclusive.
    /// </summary>
    public void OnSetBorder(int _x0, int _x1, int _y1, int _y0)
    {
        BORDER_LEFT = _x0;
        BORDER_RIGHT = _x1;
        BORDER_UP = _y0;
        BORDER_DOWN = _y1;
    }

    public void OnSetStartNode(Vector2 _startNode)
    {
        m_startSearchNode.Position.x = _startNode.x;
        m_startSearchNode.Position.y = _startNode.y;
    }

    public void OnSetEndNode(Vector2 _endNode)
    {
        m_endSearchNode.Position.x = _endNode.x;
        m_endSearchNode.Position.y = _endNode.y;
    }

    public void OnSearch()
    {
        // The start gets no parent and a G of 0, so its F is its heuristic alone.
        SearchNode _node = m_startSearchNode;
        _node.m_parent = null;
        _node.m_GValue = 0;
        SetH(_node);
        SetF(_node);

        m_openList.Add(m_startSearchNode);
        while (true)
        {
            // Each pass expands the cheapest open node: its neighbours are scored into the open
            // list and the node itself goes to the closed list.
            _node = GetBestNode();
            AddToOpenList(_node);
            m_closedList.Add(_node);

            // The goal is detected when it is generated as a neighbour, not when it is expanded,
            // and the loop also ends once no open nodes remain.
            if (m_openList.Count < 1 || m_testEndNode != null)
            {
                break;
            }
        }

        // Follows parent links from the last expanded node until the start cell, so m_pathList
        // runs backwards toward the start; when the goal was found, that last node is the one
        // whose neighbour is the goal.
        m_pathList.Clear();
        while (true)
        {
            m_pathList.Add(_node.Position);
            if (_node.Position.x == m_startSearchNode.Position.x && _node.Position.y == m_startSearchNode.Position.y)
            {
                break;
            }

            _node = _node.m_parent;
        }
    }

    public List<Vector2> OnGetPath()
    {
        return m_pathList;
    }

    /// <summary>
    /// Linear scan of any given path list for cell (i, j); reads no state of this instance.
    /// </summary>
    public bool isPath(List<Vector2> path, int i, int j)
    {   
        for (int x=path.Count,k = 0; k < x; k++)
        {
            if (path[k].x == i && path[k].y == j)
            {
                return true;
            }

        }
        return false;

    }
    /// <summary>
    /// Six neighbours are tried: straight up and down in y, plus the four diagonals.
    /// </summary>
    private void AddToOpenList(SearchNode _node)
    {
        GetNodeByPoint(_node, (int)_node.Position.x, (int)_node.Position.y + 1);
        GetNodeByPoint(_node, (int)_node.Position.x, (int)_node.Position.y - 1);
        GetNodeByPoint(_node, (int)_node.Position.x - 1, (int)_node.Position.y + 1);
        GetNodeByPoint(_node, (int)_node.Position.x - 1, (int)_node.Position.y - 1);
        GetNodeByPoint(_node, (int)_node.Position.x + 1, (int)_node.Position.y + 1);
        GetNodeByPoint(_node, (int)_node.Position.x + 1, (int)_node.Position.y - 1);
    }

    /// <summary>
    /// A candidate is dropped if it is outside the border, already closed, blocked or already open;
    /// an accepted one keeps _parentNode as its parent and must have it set before SetG runs.
    /// </summary>
    private void GetNodeByPoint(SearchNode _parentNode, int _x, int _y)
    {
        if (_x < BORDER_LEFT || _y < BORDER_DOWN || _x > BORDER_RIGHT || _y > BORDER_UP)
        {
            return;
        }

        SearchNode _node = new SearchNode();
        _node.Position.x = _x;
        _node.Position.y = _y;
        if (IsInClosedList(_node) || IsBlock(_node) || IsInOpenList(_node))
        {
            return;
        }

        _node.m_parent = _parentNode;
        SetG(_node);
        SetH(_node);
        SetF(_node);

        m_openList.Add(_node);
        if (_node.Position.x == m_endSearchNode.Position.x && _node.Position.y == m_endSearchNode.Position.y)
        {
            m_testEndNode = _node;
        }
    }

    private bool IsInClosedList(SearchNode _node)
    {
        return m_closedList.Contains(_node);
    }

    private bool IsInOpenList(SearchNode _node)
    {
        return m_openList.Contains(_node);
    }

    private bool IsBlock(SearchNode _node)
    {
        int nCount = m_blockList.Count;
        for (int i = 0; i < nCount; ++i)
        {
            if (_node.Position.x == m_blockList[i].x && _node.Position.y == m_blockList[i].y)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Manhattan distance to the end times SPEND_H: a node at (2,3) with the end at (5,7) gets (3 +
    /// 4) * 10 = 70.
    /// </summary>
    private void SetH(SearchNode _node)
    {
        _node.m_HValue = (int)(Mathf.Abs(_node.Position.x - m_endSearchNode.Position.x) +
                               Mathf.Abs(_node.Position.y - m_endSearchNode.Position.y)) * SPEND_H;
    }

    /// <summary>
    /// Adds to the parent's G, so a diagonal step from a parent with G 10 gives 24 and a straight
    /// step gives 20.
    /// </summary>
    private void SetG(SearchNode _node)
    {
        if (_node.Position.x != _node.m_parent.Position.x && _node.Position.y != _node.m_parent.Position.y)
        {
            _node.m_GValue = _node.m_parent.m_GValue + SPEND_G_FAR;
        }
        else
        {
            _node.m_GValue = _node.m_parent.m_GValue + SPEND_G_NEAR;
        }
    }

    private void SetF(SearchNode _node)
    {
        _node.m_FValue = _node.m_GValue + _node.m_HValue;
    }

    /// <summary>
    /// Linear scan for the lowest F. Among equal F, a node replaces the current best only when it
    /// is in the same row with a smaller x, or in the same column with a larger y; other ties keep
    /// the earlier node. The chosen node is removed from the open list, and an empty list yields
    /// null.
    /// </summary>
    private SearchNode GetBestNode()
    {
        SearchNode _bestNode = null;

        float min = float.MaxValue;
        SearchNode _node = null;
        int nCount = m_openList.Count;
        for (int i = 0; i < nCount; ++i)
        {
            if (min > m_openList[i].m_FValue)
            {
                min = m_openList[i].m_FValue;
                _bestNode = m_openList[i];
            }

            if (min == m_openList[i].m_FValue)
            {
                _node = m_openList[i];
                if (_node.Position.y == _bestNode.Position.y && _node.Position.x < _bestNode.Position.x)
                {
                    _bestNode = _node;
                }

                if (_node.Position.x == _bestNode.Position.x && _node.Position.y > _bestNode.Position.y)
                {
                    _bestNode = _node;
                }
            }
        }

        if (_bestNode != null)
        {
            m_openList.Remove(_bestNode);
        }
        

        return _bestNode;
    }
}
