/*
 * Finds a path between two world-space points on a hex layout with A*, using float positions
 * instead of cell indices. Each expanded node proposes six neighbours at fixed offsets and skips
 * any that fall outside the border rectangle, are already open or closed, or lie within 0.01 of a
 * blocked point. Scores are G, 10 per step, plus H, the straight-line distance to the goal times
 * 10. The search stops once a neighbour lands within 0.01 of the goal or the open list empties,
 * then follows m_parent links back to the start. Both entry points share the same lists and start
 * and end nodes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AStarPoly6
{
	///每经过一格加10 
	private const int SPEND_H = 10;
	///每次走动 远端 自加10 （斜边）
	private const int SPEND_G_FAR = 10;
	///每次走动 横向或者竖向 自加10 
	private const int SPEND_G_NEAR = 10;
	/// <summary>
	/// Tolerance used when comparing float positions for the goal and for block hits.
	/// </summary>
	private const float m_errorLimit = 0.01f;
	/// <summary>
	/// 开启列表
	/// </summary>
	private List<SearchNode> m_openList = new List<SearchNode>();
	/// <summary>
	/// 关闭列表
	/// </summary>
	private List<SearchNode> m_closedList = new List<SearchNode>();
	/// <summary>
	/// 测试的结束节点
	/// </summary>
	private SearchNode m_testEndNode = null;
	/// <summary>
	/// 开始节点
	/// </summary>
	private SearchNode m_startSearchNode = null;
	/// <summary>
	/// 结束节点
	/// </summary>
	private SearchNode m_endSearchNode = null;
	/// <summary>
	/// 不能走的节点
	/// </summary>
	private List<Vector2> m_blockList = null;

	/// <summary>
	/// Every search reuses this list, and OnFindPath returns this list itself, so a reference a
	/// caller keeps is cleared and refilled by the next search.
	/// </summary>
	private List<Vector2> m_pathList = new List<Vector2>();
	/// <summary>
	/// When true and the goal was reached, the walk back starts at the goal node; otherwise it
	/// starts at the node whose expansion reached the goal, so the goal is not in the path.
	/// </summary>
	private bool m_allowStartPointInThePath = false;

	private float BORDER_LEFT = 0f;
	private float BORDER_RIGHT = 20f;
	private float BORDER_UP = 20f;
	private float BORDER_DOWN = 0f;

	float m_r;
	float m_R = 1f;

    /// <summary>
    /// Reads only the matrix's dimensions, so _matrix needs at least one row; blocked points come
    /// from _blockList. With 10 rows, 10 columns and R 1, x runs from 0 to 13.5 and y from 0 to 19
    /// × 0.866 ≈ 16.45, the outermost cell centres.
    /// </summary>
    public AStarPoly6(int[][] _matrix, List<Vector2> _blockList, float _R, bool _allowStartPointInThePath = false)
	{
        m_R = _R;
		m_allowStartPointInThePath = _allowStartPointInThePath;

		int row = _matrix.Length;
		int col = _matrix[0].Length;
		float maxOffset = 0f;
		BORDER_LEFT = -maxOffset;
		BORDER_RIGHT = (col - 1) * 1.5f * m_R + maxOffset;

		m_r = Mathf.Sqrt (3) * 0.5f * m_R;
		BORDER_UP = m_r * (2 * row - 1) + maxOffset;
		BORDER_DOWN = -maxOffset;
		m_blockList = _blockList;
		m_startSearchNode = new SearchNode();
		m_endSearchNode = new SearchNode ();
		m_testEndNode = null;
	}
	public AStarPoly6(int row, int col, List<Vector2> _blockList, float _R, bool _allowStartPointInThePath = false)
	{
		m_R = _R;
		m_allowStartPointInThePath = _allowStartPointInThePath;

		float maxOffset = 0f;
		BORDER_LEFT = -maxOffset;
		BORDER_RIGHT = (col - 1) * 1.5f * m_R + maxOffset;

		m_r = Mathf.Sqrt (3) * 0.5f * m_R;
		BORDER_UP = m_r * (2 * row - 1) + maxOffset;
		BORDER_DOWN = -maxOffset;
		m_blockList = _blockList;
		m_startSearchNode = new SearchNode();
		m_endSearchNode = new SearchNode ();
		m_testEndNode = null;
	}

	/// <summary>
	/// Rebuilds m_blockList from a matrix: each cell holding 0 is converted to its centre and
	/// stored as (x, z).
	/// </summary>
	private void SetBlockList(int[][] _matrix)
	{
		m_blockList = new List<Vector2>();

		int row = _matrix.Length;
		int col = _matrix[0].Length;
		for (int y = 0; y < row; y++)
		{
			for (int x = 0; x < col; x++)
			{
				if (_matrix[y][x] == 0)
				{
					Vector3 positionOnMap = GetPositionByIndex (_matrix,new Vector2(x,y));
					m_blockList.Add(new Vector2(positionOnMap.x, positionOnMap.z));
				}
			}
		}
	}

	/// <summary>
	/// Converts a column and row index to a cell centre on the x–z plane, with odd columns raised
	/// by r. With R 1, index (3, 2) gives x 4.5 and z 2 × 1.732 + 0.866 ≈ 4.33.
	/// </summary>
	private Vector3 GetPositionByIndex(int[][] _matrix,Vector2 _index)
	{
		Vector3 newPos = Vector3.zero;

		int row = _matrix.Length;
		int col = _matrix [0].Length;
		Vector2 originPoint = Vector2.zero;
		float r = Mathf.Sqrt (3) * 0.5f * m_R;
		Vector2 gridOffset = new Vector2 (m_R / 2f * 3f, r * 2f);
		Vector2 pos = Vector2.zero;
		pos.x = originPoint.x + gridOffset.x * (int)_index.x;
		pos.y = originPoint.y + gridOffset.y * (int)_index.y;
		if ((int)_index.x % 2 == 1)
		{
			pos.y += r;
		}
		newPos = new Vector3 (pos.x, 0, pos.y);
		return newPos;
	}

	/// <summary>
	/// 设置起点.
	/// </summary>
	/// <param name="_startNode">Start node.</param>
	private void SetStartNode(Vector2 _startNode)
	{
		m_startSearchNode.Position.x = _startNode.x;
		m_startSearchNode.Position.y = _startNode.y;
	}

	/// <summary>
	/// 设置终点.
	/// </summary>
	/// <param name="_endNode">End node.</param>
	private void SetEndNode(Vector2 _endNode)
	{
		m_endSearchNode.Position.x = _endNode.x;
		m_endSearchNode.Position.y = _endNode.y;
	}

	/// <summary>
	/// 搜寻
	/// </summary>
	private void Search()
	{
		if (m_startSearchNode == m_endSearchNode)
			return;
		m_openList.Clear();
		m_closedList.Clear();
		m_testEndNode = null;
		// The start node object is reused across searches, so its parent and scores are reset
		// before it seeds the open list.
		SearchNode currentNode = m_startSearchNode;
		//.calculate node to therear
		currentNode.m_parent = null;
		currentNode.m_GValue = 0;
		SetH(currentNode);
		SetF(currentNode);
		m_openList.Add(m_startSearchNode);
		int testNum = 0;
		while (true)
		{
			testNum++;

			// The open list is never empty here, because the loop breaks as soon as it empties.
			currentNode = GetBestNode();
			// put opened the surrounding  node add   open  list
			AddNeibourToOpenList(currentNode);
			m_closedList.Add (currentNode);
			// If the goal is never reached, the loop ends when the open list empties, and the path
			// ends at the last node expanded.
			if (m_openList.Count < 1 || m_testEndNode != null)
			{
				if (m_testEndNode != null && m_allowStartPointInThePath)
				{
					currentNode = m_testEndNode;
				}
				break;
			}
		}
		Log.l (testNum + "———计算次数");
		m_pathList.Clear();
		while (true)
		{
			m_pathList.Add (currentNode.Position);
			if (currentNode.Position.x == m_startSearchNode.Position.x && currentNode.Position.y == m_startSearchNode.Position.y) {
				break;
			}
			currentNode = currentNode.m_parent;
		}
		m_pathList.Reverse ();
		// Dropping index 0 removes the start point. If only the start was expanded before the open
		// list emptied, the path comes back empty.
		m_pathList.RemoveAt (0);
	}

	public List<Vector2> OnFindPath(Vector2 _start, Vector2 _end, bool _async = false)
	{
		SetStartNode(_start);
		SetEndNode(_end);
		Search ();
		return m_pathList;
	}
	/// <summary>
	/// 异步处理
	/// </summary>
	/// <returns>The find path async.</returns>
	/// <param name="_start">Start.</param>
	/// <param name="_end">End.</param>
	public System.Collections.IEnumerator OnFindPathAsync(Vector2 _start, Vector2 _end,List<Vector2> pathList)
	{
		// This coroutine sets CrystalBattleModel.Inst.isCountPath while it runs, yields during
		// long searches and copies the result into the caller's pathList. That list stays empty if
		// the search is abandoned.
		pathList.Clear();
		CrystalBattleModel.Inst.isCountPath = true;
		SetStartNode(_start);
		SetEndNode(_end);
		if (m_startSearchNode == m_endSearchNode) {

			CrystalBattleModel.Inst.isCountPath = false;
			yield break;
		}

		m_openList.Clear();
		m_closedList.Clear();
		m_testEndNode = null;
		SearchNode currentNode = m_startSearchNode;
		//.calculate node to therear
		currentNode.m_parent = null;
		currentNode.m_GValue = 0;
		SetH(currentNode);
		SetF(currentNode);
		m_openList.Add(m_startSearchNode);
		int testNum = 1;
		while (true)
		{
			currentNode = GetBestNode();
			// put opened the surrounding  node add   open  list
			AddNeibourToOpenList(currentNode);
			m_closedList.Add (currentNode);
			if (m_openList.Count < 1 || m_testEndNode != null)
			{
				if (m_testEndNode != null && m_allowStartPointInThePath)
				{
					currentNode = m_testEndNode;
				}
				break;
			}
			testNum++;
			// testNum is one more than the number of expansions so far, so the first yield comes
			// after 99 expansions and then one every 100.
			if (testNum % 100 == 0)
				yield return 1;
			// After 1500 expansions without reaching an end, the coroutine quits and leaves
			// pathList empty.
			if(testNum > 1500)
			{
				CrystalBattleModel.Inst.isCountPath = false;
				yield break;
			}
		}
		Log.l (testNum + "———计算次数");
		m_pathList.Clear();
		while (true)
		{
			m_pathList.Add (currentNode.Position);
			if (currentNode.Position.x == m_startSearchNode.Position.x && currentNode.Position.y == m_startSearchNode.Position.y) {
				break;
			}
			currentNode = currentNode.m_parent;
		}
		m_pathList.Reverse ();
		m_pathList.RemoveAt(0);
		pathList.AddRange(m_pathList);
		CrystalBattleModel.Inst.isCountPath = false;
	}

	/// <summary>
	/// 放入开启列表
	/// </summary>
	/// <param name="_currentNode">Current node.</param>
	private void AddNeibourToOpenList(SearchNode _currentNode)
	{
		// These are the six hex neighbours: straight up and down by 2r, and into the left and
		// right columns by 1.5R, shifted up or down by r.
		GetNodeByPoint (_currentNode, _currentNode.Position.x, _currentNode.Position.y + 2*m_r);
		GetNodeByPoint (_currentNode, _currentNode.Position.x, _currentNode.Position.y - 2*m_r);
		GetNodeByPoint (_currentNode, _currentNode.Position.x - 1.5f*m_R, _currentNode.Position.y + m_r);
		GetNodeByPoint (_currentNode, _currentNode.Position.x - 1.5f*m_R, _currentNode.Position.y - m_r);
		GetNodeByPoint (_currentNode, _currentNode.Position.x + 1.5f*m_R, _currentNode.Position.y + m_r);
		GetNodeByPoint (_currentNode, _currentNode.Position.x + 1.5f*m_R, _currentNode.Position.y - m_r);
	}
	/// <summary>
	/// Adds the candidate at (_x, _y) to the open list with this parent unless it is outside the
	/// borders, closed, blocked or already open. A candidate within m_errorLimit of the goal is
	/// recorded in m_testEndNode.
	/// </summary>
	private void GetNodeByPoint(SearchNode _parentNode, float _x, float _y)
	{
			//Verify that whether to meet the requirements
		if (_x < BORDER_LEFT || _y < BORDER_DOWN || _x > BORDER_RIGHT || _y > BORDER_UP) {
			return;
		}

		SearchNode childrenNode = new SearchNode();
		childrenNode.Position.x = _x;
		childrenNode.Position.y = _y;

		// is  in the  closeList
		bool isInClose = IsInClosedList(childrenNode);
		///是否存在于不能行走的集合里
		bool isInBlockList = IsBlock(childrenNode);
		// is in the openlist
		bool isInOpen = IsInOpenList(childrenNode);
		// A node already in the open list keeps its first parent and G; a cheaper route found
		// later does not replace them.
		if (isInClose || isInBlockList || isInOpen)
		{
			return;
		}
		//父节点
		childrenNode.m_parent = _parentNode;
		//G  H  F值
		SetG (childrenNode);
		SetH(childrenNode);
		SetF(childrenNode);
		//add endlist
		m_openList.Add(childrenNode);
		// x and y are compared within m_errorLimit. Setting m_testEndNode ends the search
		// loop.
		if (Mathf.Abs(childrenNode.Position.x-m_endSearchNode.Position.x) < m_errorLimit && Mathf.Abs(childrenNode.Position.y-m_endSearchNode.Position.y) < m_errorLimit)
		{
			m_testEndNode = childrenNode;
		}
	}
	/// <summary>
	/// 是否存在于关闭列表
	/// </summary>
	/// <returns></returns>
	private bool IsInClosedList(SearchNode _node)
	{
		// Open and closed membership uses Vector2 equality rather than the m_errorLimit tolerance
		// used for blocks and the goal.
		return (m_closedList.Exists(v => v.Position == _node.Position));
	}

	/// <summary>
	/// 是否存在于开启列表
	/// </summary>
	/// <returns></returns>
	private bool IsInOpenList(SearchNode _node)
	{
		return (m_openList.Exists (v => v.Position == _node.Position));
	}
	///是否是阻挡物节点
	private bool IsBlock (SearchNode _node ){
		for (int i = 0, max = m_blockList.Count; i < max; i++)
		{
			if (Mathf.Abs(m_blockList[i].x - _node.Position.x)<m_errorLimit && Mathf.Abs(m_blockList[i].y - _node.Position.y)<m_errorLimit)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 设置_node的H值.
	/// </summary>
	/// <param name="_node">Node.</param>
	private void SetH(SearchNode _node)
	{
		_node.m_HValue = Vector2.Distance (_node.Position, m_endSearchNode.Position) * SPEND_H;
	}

	/// <summary>
	/// 设置_node的G值.
	/// </summary>
	/// <param name="_node">Node.</param>
	private void SetG(SearchNode _node)
	{
		// Both branches add 10, so G is 10 times the number of steps from the start; a node three
		// steps out has G 30.
		if (_node.Position.x != _node.m_parent.Position.x && _node.Position.y != _node.m_parent.Position.y)
		{
			// 斜角
			_node.m_GValue = _node.m_parent.m_GValue + SPEND_G_FAR;
		}
		else
		{
			// 同一横行或竖排
			_node.m_GValue = _node.m_parent.m_GValue + SPEND_G_NEAR;
		}
	}

	/// <summary>
	/// 设置_node的F值.
	/// </summary>
	/// <param name="_node">Node.</param>
	private void SetF(SearchNode _node)
	{
		_node.m_FValue = _node.m_GValue + _node.m_HValue;
	}

	/// <summary>
	/// Gets the best node.
	/// </summary>
	/// <returns>The best node.</returns>
	private SearchNode GetBestNode()
	{
		// Picks the lowest F. Among entries whose F equals the best so far, one directly above the
		// best (same x, larger y) or directly left of it (same y, smaller x) takes over. The
		// chosen node is removed from the open list, and null is returned only for an empty list.
		SearchNode bestNode = null;
		float value = float.MaxValue;
		SearchNode value2 = null;
		for (int i = m_openList.Count, j = 0; j < i; j++)
		{
			if (value > m_openList[j].m_FValue)
			{
				value = m_openList[j].m_FValue;
				bestNode = m_openList[j];
			}

			if (value == m_openList[j].m_FValue)
			{
				value2 = m_openList [j];
				// find not  line
				if (value2.Position.x == bestNode.Position.x && value2.Position.y > bestNode.Position.y) {
					bestNode = value2;
				}
				if (value2.Position.y == bestNode.Position.y && value2.Position.x < bestNode.Position.x) {
					bestNode = value2;
				}
			}
		}

		if (bestNode != null)
		{
			m_openList.Remove(bestNode);
		}

		return bestNode;
	}
}
