/*
 * Renders one message in the battle chat list and is reused for successive messages. UpdateWidgets
 * is the entry point: CheckMessageRoot picks the own-player or other-player child and caches its
 * widgets, then name, time, title texture, VIP badge and head are filled. The message body is
 * either a voice button or text built by CheckStr. CheckStr splits the decoded text on brace
 * markers, collects plain text in mChatStr and places face sprites through AddFace. It also
 * filters deny words and, when the text starts with a short "(x,y)" prefix, underlines it and
 * makes the position button locate it. Voice playback runs through global events and a 0.3 second
 * timer that cycles the trumpet icon until the clip length is used up.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
///     Description: 水晶大战聊天单个item
/// </summary>
public class CrystalChatItem : BaseViewWidgets
{
    /// <summary>
    /// Guards InitAwake so widget lookups run only once. CheckMessageRoot resets it when the chat
    /// type differs.
    /// </summary>
    private bool mInit = false;

    /**<需要刷新UI**/
    private Transform mHeadRoot;
    private Transform mFaceRoot;
    private Transform mFacePrefab;
    private Transform mUserHeadPre;
    private FUILabel mChatLab;
    private FUILabel mVipLab;
    private FUILabel mNameLab;
    private FUILabel mTimeLab;
    private FUITexture mZbNameLab;
    private FUIButton mPosBtn;

    private GfChatData mData;
    /// <summary>
    /// Compared with the incoming chat type in CheckMessageRoot to decide whether to switch roots.
    /// </summary>
    private GFChatType mOldChat;

    /// <summary>
    ///     聊天显示内容
    /// </summary>
    private StringBuilder mChatStr;


    /// <summary>
    /// 播放音频控件
    ///</summary>
    private FUIButton mTrumpetBtn;
    /// <summary>
    /// Frame number 1–3 used to build the trumpet sprite name.
    /// </summary>
    private int audioIconNum = 1;
    private UISprite audioIocn;
    /// <summary>
    /// Seconds of playback left for the icon animation. It counts down by 0.3 on each timer tick.
    /// </summary>
    private float audioTime;


    /// <summary>
    ///     初始化信息
    /// </summary>
    /// <param name="data"></param>
    /// <param name="userPrefab"> </param>
    public void InitWidgets(GfChatData data, Transform userPrefab)
    {
        // Prefab that SetHeadShow instantiates when headRoot has no head yet.
        mUserHeadPre = userPrefab;
        UpdateWidgets(data);
    }

    /// <summary>
    ///     更新信息
    /// </summary>
    /// <param name="data"> </param>
    public void UpdateWidgets(GfChatData data)
    {
        mData = data;
        //确定角色root是否要显示
        CheckMessageRoot(data);
        // The item is reused, so the previous message's text and position button are reset first.
        mChatLab.text = string.Empty;
        mPosBtn.gameObject.SetActive(false);
        // Face sprites from the previous message are cleared only for non-default chat types.
        if (data.chatType != default(GFChatType)) Utils.clearChild(mFaceRoot);

        SetText(mNameLab, data.name);
        SetText(mTimeLab, data.time);
        SetNickName(data.title);

        SetVipShow(data.vip);

        if (data.audioTime > 0)
        {
            mTrumpetBtn.gameObject.SetActive(true);
            find<FUILabel>(mTrumpetBtn.transform, "time").setText(data.audioTime + "S");
            // The button widens with clip length: 112 plus 5 per second, e.g. a 6 second clip
            // gives 142.
            mTrumpetBtn.GetComponent<UISprite>().width = 112 + data.audioTime*5;
            mTrumpetBtn.OnClickCallback = PlayAudio;
        }
        else
        {
            if (mTrumpetBtn != null) mTrumpetBtn.gameObject.SetActive(false);
            // Voice messages skip CheckStr, so their label stays empty. Their chatStr is passed to
            // playback instead of being shown.
            CheckStr(data.chatStr);
        }

        SetHeadShow(data);
    }

    //播放音频
    public void PlayAudio(GameObject o)
    {
        if (mData == null || mData.chatStr.IsNullOrEmpty()) return;
        // The stop event is sent first, so any item currently animating resets before this clip
        // starts.
        GlobalEvent.dispatch(eEventName.ChatAudioAnimStop);
        SDKHandler.inst.playVedio(mData.chatStr);
        ChatModel.inst.currAudioTime = mData.audioTime;
        // The listener is removed before it is added again, so repeated clicks do not register
        // OnChatStartPlayAudio twice.
        if(GlobalEvent.hasEvent(eEventName.ChatStartPlayAudio))
            GlobalEvent.remove(eEventName.ChatStartPlayAudio, OnChatStartPlayAudio);
        GlobalEvent.add(eEventName.ChatStartPlayAudio, OnChatStartPlayAudio, true);
    }
    //停止音频动画
    private void StopAudioAnim(params object[] args)
    {
         audioTime = 0;
         UpdateAudioIcon();
    }
    //开始播放音频
    private void OnChatStartPlayAudio(params object[] args)
    { 
        // Any running tick chain for this item is removed, so the animation restarts cleanly.
        if(SetTimeout.contains(UpdateAudioIcon))
            SetTimeout.remove(UpdateAudioIcon);
        // The duration comes from the shared ChatModel value that PlayAudio stored.
        audioTime = ChatModel.inst.currAudioTime; 
        SetTimeout.add(0.3f, UpdateAudioIcon, false, true);

        GlobalEvent.add(eEventName.ChatAudioAnimStop, StopAudioAnim, true);
    }

    private void UpdateAudioIcon()
    {
        // The Unity object may already be destroyed while the timer still fires; the timer and the
        // stop listener are removed then.
        if (this == null)
        {
            SetTimeout.remove(UpdateAudioIcon);
            GlobalEvent.remove(eEventName.ChatAudioAnimStop, StopAudioAnim);
            return;
        }
        // When the time is used up, the icon rests on trumpet3, the counter resets, and both the
        // timer and the stop listener are removed.
        if (audioTime <= 0)
        {
            audioIconNum = 1;
            audioIocn.spriteName = "trumpet3";
            SetTimeout.remove(UpdateAudioIcon);
             
            GlobalEvent.remove(eEventName.ChatAudioAnimStop, StopAudioAnim);
        }
        else
        {
            // For a 1 second clip the ticks show frames 1, 2, 3 and 1 while the time goes 0.7,
            // 0.4, 0.1 and -0.2. The fifth tick then rests the icon.
            audioTime -= 0.3f;
            // After frame 3 the counter wraps back to 1.
            if (audioIconNum > 3) audioIconNum = 1;
            audioIocn.spriteName = "trumpet" + audioIconNum;
            audioIconNum++;
        }
    }

    /// <summary>
    ///     显示昵称
    /// </summary>
    /// <param name="t"> </param>
    private void SetNickName(int t)
    {
        // Roots without a zbName texture skip the title entirely.
        if (mZbNameLab == null) return;

        if (t > 0)
        {
            mZbNameLab.gameObject.SetActive(true);
            // The texture path comes from the title id, e.g. 2 gives GuildFightView/nickname_2.
            mZbNameLab.load(string.Format("GuildFightView/nickname_{0}", t), null);
        }
        else
        {
            mZbNameLab.gameObject.SetActive(false);
        }
    }

    /// <summary>
    ///     判断上个chat消息和这个chat消息是否一样
    ///     如果不一样就清除root
    /// </summary>
    /// <param name="data"> </param>
    private void CheckMessageRoot(GfChatData data)
    {
        //实际是只有ChatType枚举类型不一样才需要清除，因为UID是玩家自己
        if (mOldChat != data.chatType)
        {
            mInit = false;
            Transform root;
            // Messages whose Uid equals the local player's use child 1, and all others use child
            // 0. The unused side is hidden.
            if (data.Uid.Equals(UserInfoModel.inst.Uid))
            {
                root = transform.GetChild(1);
                root.gameObject.SetActive(true);
                transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                root = transform.GetChild(0);
                root.gameObject.SetActive(true);
                transform.GetChild(1).gameObject.SetActive(false);
            }

            InitAwake(root);
        }
        else
        {
            // With an unchanged type, lookups run against the item transform itself, but only if
            // mInit is still false.
            InitAwake(transform);
        }
    }

    private void InitAwake(Transform root)
    {
        // Once mInit is true, the cached references are kept whatever root is passed.
        if (mInit) return; //还未赋值，那么就赋值

        mHeadRoot = root.Find("headRoot");
        mFaceRoot = root.Find("emojRoot");
        mFacePrefab = root.Find("emoj");
        mChatLab = Utils.FindObj<FUILabel>(root, "talk");
        mPosBtn = Utils.FindObj<FUIButton>(root, "PosBtn");
        mNameLab = Utils.FindObj<FUILabel>(root, "name");
        mTimeLab = Utils.FindObj<FUILabel>(root, "time");
        mZbNameLab = Utils.FindObj<FUITexture>(root, "zbName");
        mVipLab = Utils.FindObj<FUILabel>(root, "vip/Label");
        // The trumpet button and its icon are looked up only for non-default chat types.
        if (mData.chatType != default(GFChatType))
        { // 喇叭
            mTrumpetBtn = find<FUIButton>(root, "trumpet");
            audioIocn = find<UISprite>(mTrumpetBtn.transform, "icon");
        }
        mInit = true;
    }

    /// <summary>
    ///     显示VIP等级
    /// </summary>
    /// <param name="vip"></param>
    private void SetVipShow(int vip)
    {
        if (vip > 0) {
            SetText(mVipLab, vip.ToString());
        }
        // The badge's parent object is shown only for vip above 0. The label text is updated only
        // in that case.
        if (mVipLab != null) mVipLab.transform.parent.gameObject.SetActive(vip > 0);
    }

    /// <summary>
    ///     检测每一行是否合法
    /// </summary>
    private void CheckStr(string str)
    {
        ClearChatStr();
        // The opening marker is "{" followed by a full-width space. The closing marker is "}".
        var aButton = "{　";
        var aButton2 = "}";
        // The text first passes through ChatModel.DecodeFace. After the split, aArr[0] holds the
        // text before the first marker.
        var contentDeCode = ChatModel.inst.DecodeFace(str);
        var aArr = Regex.Split(contentDeCode, aButton, RegexOptions.IgnoreCase);
        if (aArr.Length > 1) {
            AddToText(aArr[0]);
            for (var i = 1; i < aArr.Length; i++) {
                var aArr2Str = aArr[i];
                var aArr2 = Regex.Split(aArr2Str, aButton2, RegexOptions.IgnoreCase);
                // Only the first 14 marker segments are parsed for key:value tokens. Later ones
                // are appended as plain text.
                if (i <= 14)
                {
                    for (var j = 0; j < aArr2.Length; j++) {
                        // Each piece is split on ':'. "f:name" adds a face sprite named name,
                        // other keys add nothing, and pieces without ':' are appended as they are.
                        var btex = aArr2[j].ToString().Split(':');
                        if (btex.Length > 1) {
                            var e = btex[1].ToString().Split('|');
                            switch (btex[0]) {
                                //装备
                                case "equip":
                                    break;

                                case "tool":
                                    break;

                                case "links":
                                    break;

                                case "player":
                                    break;

                                case "f": //Face
                                    AddFace(btex[1]);
                                    // The full-width space leaves room in the text where the face
                                    // sprite sits.
                                    AddToText("　 ");
                                    break;
                            }
                        }
                        else {
                            AddToText(btex[0]);
                        }
                    }
                }
                else
                {
                    // In these later segments a keyed token before "}" is written as "#1",
                    // followed by the text after "}".
                    if (aArr2.Length > 1) {
                        var hh = aArr2[0].ToString().Split(':');
                        if (hh.Length > 1) {
                            AddToText("#" + 1);
                        }
                        else {
                            AddToText(hh[0]);
                        }

                        AddToText(aArr2[1].ToString());
                    }
                    else
                    {
                        AddToText(aArr2[0]);
                    }
                }
            }
        }
        else
        {
            AddToText(aArr[0]);
        }

        var aa = mChatStr.ToString();
        var count = 0;
        int x = 0, y = 0;
        if (CheckIsPos(aa, out x, out y, out count))
        {
            mPosBtn.gameObject.SetActive(true);
            // The lambda captures the x and y found by CheckIsPos for this message.
            mPosBtn.OnClickCallback = go =>
            {
                if (RootView is CrystalBattleView)
                {
                    var cs = RootView as CrystalBattleView;
                    if (cs.CheckPosLegal(x, y))
                    {
                        CrystalBattleModel.Inst.CurrentArrow = eCsArrowType.floor;
                        cs.InitCamera(x, y, false);
                        var cv = cs.UI_Widgets.GetComponentInChildren<CrystalChatView>();
                        cv.Close();
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_Chat_Command_ErrorPos"));
                    }
                } 
            };
             // count is the index of ')', so msg is the bracketed prefix. For example, "(12,5) go"
             // gives count 5, msg "(12,5)" and the remainder " go".
             var msg = aa.Substring(0, count + 1);
            if ((count + 1) < aa.Length)
            {
                aa = aa.Substring(count + 1, aa.Length - (count + 1));
            }
            else
            {
                aa = string.Empty;
            }
            // The prefix is wrapped in NGUI underline tags. The closing tag is inserted first so
            // the opening insert does not shift it.
            msg = msg.Insert(msg.Length, "[/u]");
            msg = msg.Insert(0, "[u]");

            //非法字符过滤
            var endStr = GameConfig.get<DenyWordConfig>("0").Parse(aa);
            // Only the remainder passes the two deny-word configs. The underlined prefix is not
            // filtered.
            endStr = GameConfig.get<DenyWordConfig>("1").Parse(endStr);

            endStr = string.Format("{0}{1}", msg, endStr);
            mChatLab.text = endStr;
        }
        else
        {
            //非法字符过滤
            var endStr = GameConfig.get<DenyWordConfig>("0").Parse(aa);
            endStr = GameConfig.get<DenyWordConfig>("1").Parse(endStr);

            // Without a position, each full-width space followed by '*' becomes a full-width space
            // followed by a normal space.
            if (endStr.Contains("　*")) endStr = endStr.Replace("　*", "　 "); 

            mChatLab.text = endStr;
        }
    }

    private bool CheckIsPos(string content, out int x, out int y, out int index)
    {
        // Text of 3 or fewer characters, or text not starting with '(', is not treated as a
        // position.
        if (string.IsNullOrEmpty(content) || content.Length <= 3)
        {
            x = 0;
            y = 0;
            index = 0;
            return false;
        }

        var asscii = new ASCIIEncoding();
        var intAsciiCode = asscii.GetBytes(content[content.Length - 1].ToString())[0];
        if (content[0] != '(')
        {
            x = 0;
            y = 0;
            index = 0;
            return false;
        }

        // ')' is searched for only in the first 9 characters, so the longest accepted prefix is
        // like "(123,456)". count stays 0 when no ')' is found, since index 0 holds '('.
        var max = content.Length > 9 ? 9 : content.Length;
        var count = 0;
        for (var i = 0; i < max; i++)
        {
            if (content[i] != ')') continue;
            count = i;
            break;
        }

        if (count == 0)
        {
            x = 0;
            y = 0;
            index = 0;
            return false;
        }

        // The text between the brackets must give two int parts. For example, "(12,5)" gives x=12,
        // y=5 and index 5.
        var sunStr = content.Substring(1, count - 1);
        var parts = sunStr.Split(',');
        if (parts.Length > 1 && int.TryParse(parts[0], out x) && int.TryParse(parts[1], out y))
        {
            index = count;
            return true;
        }

        x = 0;
        y = 0;
        index = 0;
        return false;
    }

    /// <summary>
    ///     把相应的字符和表情加到该改聊天信息里
    /// </summary>
    /// <param name="str"> </param>
    private void AddToText(string str)
    {
        // Text only accumulates in the builder here. The label is set from it at the end of
        // CheckStr.
        mChatStr.Append(str);
    }

    /// <summary>
    ///     增加表情
    /// </summary>
    /// <param name="face"></param>
    private void AddFace(string face)
    {
        // The label is set to the text so far so that NGUI can measure where the face should go.
        mChatLab.text = mChatStr.ToString();

        var array = Encoding.Default.GetBytes(mChatStr.ToString());
        var length = array.Length;
        //第一步，获取字符大小列表
        mChatLab.UpdateNGUIText();
        float width = 0;
        float height = 0;
        var Sizes = new BetterList<int>();
        var Positions = new BetterList<Vector3>();
        if (!mChatLab.text.IsNullOrEmpty())
        {
            // The last recorded character position gives the spot just after the current text.
            NGUIText.PrintExactCharacterPositions(mChatLab.text, Positions, Sizes);
            width = Positions[Positions.size - 1].x;
            height = Positions[Positions.size - 1].y;
        }

        //拷贝表情预设
        var aFaceObj = Object.Instantiate(mFacePrefab.gameObject);
        aFaceObj.transform.parent = mFaceRoot;
        aFaceObj.SetActive(true);

        var sprite = aFaceObj.transform.GetComponent<UISprite>();

        if (width + sprite.width >= mChatLab.width)
        {
            height -= 32;
            width = 0;
        }

        aFaceObj.transform.localScale = Vector3.one;
        aFaceObj.transform.localPosition = new Vector3(width, height, 0); //位置
        aFaceObj.GetComponent<UISprite>().spriteName = face;
    }

    /// <summary>
    ///     清除下聊天内容，为了重复使用，其实聊天消息没清之前还可以通过内容大小来重新给该ITEM赋值
    /// </summary>
    private void ClearChatStr()
    {
        // A reused builder is cleared in place. A null or empty one is replaced with a new
        // builder.
        if (mChatStr != null && mChatStr.Length > 0)
            mChatStr.Remove(0, mChatStr.Length);
        else
            mChatStr = new StringBuilder();
    }

    /// <summary>
    ///     显示文本
    /// </summary>
    /// <param name="lab"> </param>
    /// <param name="str"> </param>
    private void SetText(FUILabel lab, string str)
    {
        if (lab != null) lab.text = str;
    }

    /// <summary>
    ///     是否显示头像
    /// </summary>
    /// <param name="data"> </param>
    private void SetHeadShow(GfChatData data)
    {
        // Heads are shown only for non-default chat types. An existing head under headRoot is
        // reused, otherwise one is created from mUserHeadPre.
        if (data.chatType != default(GFChatType))
        {
            CommonUserHead Role;
            if (mHeadRoot.childCount > 0)
                Role = mHeadRoot.GetChild(0).GetComponent<CommonUserHead>();
            else
                Role = GetWidgets<CommonUserHead>(mUserHeadPre, mHeadRoot);

            // The head shows the sender's style icon and level and is not clickable.
            Role.ShowUserHead(new UserInfo(GameUtils.GetUserIcon(data.style)) {C_lv = data.lv, C_IsClick = false, C_Scroll = true});
        }
    }
}
