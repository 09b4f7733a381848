/*
 * Shows one maze tile. Awake caches the tile's own renderer and those of its fog, step and neibour
 * children, and OnRefresh, which needs Awake to have run first, enables one of them from the
 * tile's past, current and neighbour flags. On a passed tile whose event is still in the current
 * maze's remaining event list, it asks the MazeView to spawn a monster model with its header, or
 * an event icon.
 */
using UnityEngine;

public class MazeBlockView : MonoBehaviour {
    MazeBlockInfo m_MazeBlockInfo;

    MeshRenderer m_blockMeshRenderer; //白色底
    MeshRenderer m_fogMeshRenderer; //迷雾
    MeshRenderer m_stepMeshRenderer; //绿色脚印
    MeshRenderer m_neibourMeshRenderer; //迷雾周边
    MazeView m_MazeView;
    Transform m_Transform;

    /// <summary>
    /// Find returns null for a missing fog, step or neibour child, and the GetComponent call on it
    /// then throws here.
    /// </summary>
    void Awake() {
        m_Transform = transform;
        m_blockMeshRenderer = m_Transform.GetComponent<MeshRenderer>();
        m_fogMeshRenderer = m_Transform.Find("fog").GetComponent<MeshRenderer>();
        m_stepMeshRenderer = m_Transform.Find("step").GetComponent<MeshRenderer>();
        m_neibourMeshRenderer = m_Transform.Find("neibour").GetComponent<MeshRenderer>();
    }

    void Start() {

    }
    /// <summary>
    /// m_MazeView is replaced on every call with non-null info, and it becomes null when the second
    /// argument is left out.
    /// </summary>
    public void OnRefresh(MazeBlockInfo _info, MazeView _mazeView = null) {
        m_MazeBlockInfo = _info;
        // With null info the tile keeps its previous renderer states and no event visuals are
        // created.
        if (m_MazeBlockInfo == null) {
            return;
        }
        m_MazeView = _mazeView;

        // Exactly one renderer stays enabled: passed and current gives step, passed only gives the
        // white base, not passed gives fog.
        if (m_MazeBlockInfo.m_past) {
            if (m_MazeBlockInfo.m_currentState) {  //当前位置状态
                m_blockMeshRenderer.enabled = false;
                m_fogMeshRenderer.enabled = false;
                m_stepMeshRenderer.enabled = true;
                m_neibourMeshRenderer.enabled = false;
            } else {
                m_blockMeshRenderer.enabled = true;
                m_fogMeshRenderer.enabled = false;
                m_stepMeshRenderer.enabled = false;
                m_neibourMeshRenderer.enabled = false;
            }
            // Checked after the current-state branch, so on a passed tile the neighbour overlay
            // replaces both the step and the base. m_neibour is ignored on tiles that were not
            // passed.
            if (m_MazeBlockInfo.m_neibour) { //用作表现迷雾白影
                m_blockMeshRenderer.enabled = false;
                m_fogMeshRenderer.enabled = false;
                m_stepMeshRenderer.enabled = false;
                m_neibourMeshRenderer.enabled = true;
            }
        } else {  //迷雾完全遮挡
            m_blockMeshRenderer.enabled = false;
            m_fogMeshRenderer.enabled = true;
            m_stepMeshRenderer.enabled = false;
            m_neibourMeshRenderer.enabled = false;
        }
        // The null check on the event runs first so the sid lookup never dereferences a missing
        // event. An event whose sid is missing from the remaining list is not drawn.
        if (_info.m_MazeEventInfo != null && MazeModel.s_instance.m_CurrentMazeBaseInfo.m_ReimainMazeEventInfoList.Exists(v => v.m_eventSid == _info.m_MazeEventInfo.m_eventSid) && m_MazeBlockInfo.m_past) {
            //根据事件类型，表现方式
            if (_info.m_MazeEventInfo.m_MazeEventConfig.Type == (int)MazeEventConfig.eEvent.Monster ||
                (_info.m_MazeEventInfo.m_MazeEventConfig.Type == (int)MazeEventConfig.eEvent.MonsterBOSS) || //生成怪物3D模型
                _info.m_MazeEventInfo.m_MazeEventConfig.Type == (int)MazeEventConfig.eEvent.BossMonster) {
                // All three monster types get both the 3D model and a header placed at this tile's
                // world position.
                m_MazeView.OnInitMonster(_info.m_MazeEventInfo, m_MazeBlockInfo.m_currentState);
                m_MazeView.OnInitMonsterInfo(_info.m_MazeEventInfo, m_Transform.position, m_MazeBlockInfo.m_currentState); //生成怪物头信息
            } else if (_info.m_MazeEventInfo.m_MazeEventConfig.Type == (int)MazeEventConfig.eEvent.Item) { //生成事件ICON
                // Item and Treasure make the same icon call. Any other event type draws nothing.
                m_MazeView.OnInitEventIcon(_info.m_MazeEventInfo, m_Transform.position, m_MazeBlockInfo.m_currentState);
            } else if(_info.m_MazeEventInfo.m_MazeEventConfig.Type == (int)MazeEventConfig.eEvent.Treasure) { // 藏宝点生成事件ICON
                m_MazeView.OnInitEventIcon(_info.m_MazeEventInfo, m_Transform.position, m_MazeBlockInfo.m_currentState);
            }
        }
    }
}
