using UnityEngine;

/// <summary>
/// 聊天界面内需要展现的聊天内容信息
/// </summary>
public class StoryChatContent
{
    /// <summary>
    /// One dialogue line passed to StoryChatView.SayChat.
    /// </summary>
    public StoryChatPosition ChatPosition;              //气泡显示位置
    public string m_roleSid;                             //角色的名字id
    public string ChatContent;                          //说话内容,如果是一张图片，那么这个就是图片路径+名字
    public float HideDelayTime;                         //隐藏操作延迟
}
