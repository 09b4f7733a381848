/*
 * Renders one chat row. InitChat fills the head, name, time, VIP badge and body from a
 * ChatBaseData, using a right-aligned layout for the user's own messages, a left-aligned one for
 * other users, and separate layouts for chatType 1, 2 and -2. Text goes through two deny-word
 * filters. CheckStr then rebuilds it, replacing face markup with padding and placing face sprites
 * under mFaceRoot through AddFace. A voice message shows a trumpet button instead of text;
 * PlayAudio, OnChatStartPlayAudio and UpdateAudioIcon animate the trumpet icon from a shared
 * audioTime countdown. Awake must run before Init, and both must run before InitChat.
 */
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 聊天，世界聊天，私聊，团队聊天，公告
/// </summary>
public class Chat : BaseViewWidgets 
{
    public FUIButton Btn_Icon;//头像按钮
    public FUILabel cName;//说话人名称
    public FUILabel word;//说话内容
    public FUILabel time;//时间
    /// <summary>
    /// Parent for the face sprites cloned by AddFace. InitChat hides and destroys its children on
    /// every refill, so a reused row does not keep faces from an earlier message.
    /// </summary>
    private Transform mFaceRoot;

    /// <summary>
    /// Message set by the last InitChat call. PlayAudio, OnClickIcon and OnJoinArmyClick read the
    /// speaker and content from it, so they act on whatever message the row holds at click time.
    /// </summary>
    public ChatBaseData chatBaseData;

    /// <summary>
    /// 表情
    /// </summary>
    public UISprite face;

    private UISprite mChatBg;//聊天背景
    /// <summary>
    /// Marker shown only for chatType -2 notices; every refill hides it first.
    /// </summary>
    private GameObject mNotice;
    private Transform mInfo;

    //VIP
    private GameObject mVIPLabel;
    private FUILabel mVipNum;

    //军团招募
    private FUIButton mWorldRecruit;
    private FUILabel mWorldRecruitLabel;

    //语音信息
        private GameObject mTrumpet;
    /// <summary>
    /// Icon inside whichever trumpet InitChat picked for this row's side; UpdateAudioIcon switches
    /// its sprite between trumpet1 and trumpet3.
    /// </summary>
    private UISprite audioIocn;
    /// <summary>
    /// Animation frame index, kept in the range 1 to 3 by UpdateAudioIcon and reset to 1 when
    /// playback ends.
    /// </summary>
    private int audioIconNum = 1;
    /// <summary>
    /// Remaining seconds of the voice clip for the icon animation, lowered by 0.3 on each
    /// UpdateAudioIcon tick.
    /// </summary>
    float audioTime = 0;

    private FUIButton translateBtn;
    /// <summary>
    /// True while the label shows translated text; InitChat resets it so a reused row starts
    /// untranslated.
    /// </summary>
    private bool mIsTranslated = false;
    /// <summary>
    /// Text that was on the label before translation, restored on the second click.
    /// </summary>
    private string txt;

    /// <summary>
    /// Copied from chatBaseData.cursor on every InitChat call.
    /// </summary>
    public int cursor = 0;//信息保存位置

    /// <summary>
    /// Head is the template widget taken from ViewInfo in Init. userHead is the slot under which
    /// one head instance is created and then reused.
    /// </summary>
    Transform Head = null;
    Transform userHead = null;

    #region 表情字段
    /// <summary>
    /// Type keys of the {type:value} markup. In CheckStr only "f" produces output; segments of the
    /// other listed types are dropped from the shown text.
    /// </summary>
    private const string TYPE_Equip = "equip";
    private const string TYPE_Tool = "tool";
    private const string TYPE_Player = "player";
    private const string TYPE_Links = "links";

    private const string TYPE_Face = "f";
    private const string TYPE_Organism = "organism";
    private const string TYPE_Go = "go";
    #endregion

    /// <summary>
    /// Buffer that setText appends to during CheckStr. AddFace reads it to find where the text
    /// currently ends.
    /// </summary>
    private string strText = "";
    /// <summary>
    /// Incremented once for each face CheckStr places.
    /// </summary>
    private int faceNum = 0;

    /// <summary>
    /// Finds child widgets by fixed prefab paths. Init and InitChat use these fields and assume
    /// they are already set.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        Btn_Icon = Utils.FindObj<FUIButton>(this.transform, "Icon");
        face = Utils.FindObj<UISprite>(this.transform, "Info/Face");
        cName = Utils.FindObj<FUILabel>(this.transform, "Info/Name");
        mInfo = transform.Find("Info");
        word = Utils.FindObj<FUILabel>(this.transform, "Info/Word");
        time = Utils.FindObj<FUILabel>(this.transform, "Info/Time");

        mVIPLabel = Utils.FindObj<Transform>(transform, "Info/VIPLabel").gameObject;
        mVipNum = Utils.FindObj<FUILabel>(mVIPLabel.transform, "Label");

        mChatBg = transform.Find("Info/Bg").GetComponent<UISprite>();
        mFaceRoot = transform.Find("Info/FaceRoot");
        userHead = transform.Find("Head");
        mNotice = transform.Find("notice").gameObject;

        mWorldRecruit = transform.Find("Info/JoinArmy").GetComponent<FUIButton>();
        mWorldRecruitLabel = transform.Find("Info/JoinArmy/Label").GetComponent<FUILabel>();

        translateBtn = transform.Find("Info/TranslateBtn").GetComponent<FUIButton>();
    }

    /// <summary>
    /// Binds the recruit and translate buttons and takes the head template that InitChat
    /// instantiates into userHead.
    /// </summary>
    public override void Init()
    {
        base.Init();

        Head = ViewInfo.TransfDic["UserHead"];

        mWorldRecruitLabel.text = Lang.get("Army_ApplyJoinText");
        mWorldRecruit.OnClickCallback = new CallBack<GameObject>(OnJoinArmyClick);

        translateBtn.OnClickCallback = OnClickSelf;

    }

    /// <summary>
    /// Toggles translation. The first click saves the label text in txt, disables the button and
    /// asks Translater for a translation into Main.inst.LangType; the callback re-enables the
    /// button and shows the result. A second click restores txt. mIsTranslated flips at once,
    /// before the callback arrives.
    /// </summary>
    private void OnClickSelf(GameObject go)
    {
        if (mIsTranslated)
        {
            word.setText(txt);
            mIsTranslated = false;
        }
        else
        {
            txt = word.text;
            translateBtn.isEnabled = false;
            Translater.Go(Main.inst.LangType, txt, (str) =>
            {
                translateBtn.isEnabled = true;
                word.text = str;
            });
            mIsTranslated = true;
        }
    }
    /// <summary>
    /// 用于临时聊天的创建，点击头像不会弹起聊天框，而会创建战器
    /// </summary>
    /// <param name="chatBaseData">聊天的数据</param>
    /// <param name="chatView">聊天框</param>
    /// <param name="clickHead">自定义的头像的事件～临时聊天</param>
    public void InitChat(ChatBaseData chatBaseData, ChatView chatView = null, CallBack<GameObject> clickHead = null)
    {
        // Rows can be refilled with a new message, so every optional element (notice, recruit,
        // translate, both trumpets, old faces) is reset before the new layout is applied.
        this.cursor = chatBaseData.cursor;
        this.chatBaseData = chatBaseData;
        // Marks the message as read; the controller's unread count in onPreShow checks isLook.
        this.chatBaseData.isLook = true;
        mIsTranslated = false;
        mNotice.SetActive(false);
        
        //军团招募消息
        mWorldRecruit.gameObject.SetActive(false);
        translateBtn.gameObject.SetActive(false);

        // Both trumpets are hidden here. The side chosen below decides which one a voice message
        // shows later.
        transform.Find("Info/trumpet_R").gameObject.SetActive(false);
        transform.Find("Info/trumpet_L").gameObject.SetActive(false);
        // Own messages (uid equal to the logged-in user) go on the right, with the bubble mirrored
        // by an x scale of -1 and the right trumpet. Other users' messages go on the left, with
        // the normal bubble, the translate button and the left trumpet.
        if (chatBaseData.user.Uid == UserInfoModel.inst.Uid)
        {
            userHead.localPosition = new Vector3(327f, 0, 0);
            mChatBg.spriteName = "chat_1";
            mChatBg.transform.localScale = new Vector3(-1, 1, 1);
            mChatBg.transform.localPosition = new Vector3(-262f, 0, 0);

            mTrumpet = transform.Find("Info/trumpet_R").gameObject;
            audioIocn = find<UISprite>(mTrumpet.transform, "icon");
        }
        else
        {
            translateBtn.gameObject.SetActive(true);
            mNotice.transform.localPosition = new Vector3(-352.5f, 0, 0);
            userHead.localPosition = new Vector3(-352.5f, 0, 0);
            mChatBg.spriteName = "chat_2";
            mChatBg.transform.localScale = Vector3.one;
            mChatBg.transform.localPosition = new Vector3(-276.01f, 0, 0);

            mTrumpet = transform.Find("Info/trumpet_L").gameObject;
            audioIocn = find<UISprite>(mTrumpet.transform, "icon");
        }
        // Clears faces from the previous content so that CheckStr and AddFace start from an empty
        // root.
        SetAllChildrrenFalse(mFaceRoot);
        Utils.clearChildImmediate(mFaceRoot);

        // chatType 2 is labelled "sys" and chatType 1 "gm". Both use the fixed t1001 icon and
        // never offer translation.
        if (chatBaseData.chatType == 1 || chatBaseData.chatType == 2) // 1 系统 ,滚动的ID为1  2  公告 信息为2
        {
            translateBtn.gameObject.SetActive(false);
            if(chatBaseData.chatType == 2)
                cName.text = Lang.get("sys");
            else if(chatBaseData.chatType == 1)
                cName.text = Lang.get("gm");         
            CommonUserHead head;

            // Reuses the head already under userHead, otherwise instantiates one from the Head
            // template.
            if (userHead.childCount > 0)
                head = userHead.GetChild(0).GetComponent<CommonUserHead>();
            else
                head = GetWidgets<CommonUserHead>(Head, userHead,null);

            head.ShowUserHead(new UserInfo("RoleIcon/t1001"));
        }
        else if(chatBaseData.chatType == -2)
        {
            // chatType -2 is a notice. The head instance is destroyed and the notice marker is
            // shown in its place.
            translateBtn.gameObject.SetActive(false);
            cName.text = Lang.get("chat_notice");
            if (userHead.childCount > 0)
                Destroy(userHead.GetChild(0).gameObject);
            mNotice.SetActive(true);

        }

        else
        {
            // The slot is re-activated because earlier content may have left it without a visible
            // head.
            userHead.gameObject.SetActive(true);

            CommonUserHead head;

            if (userHead.childCount > 0)
            {
                head = userHead.GetChild(0).GetComponent<CommonUserHead>();
            }
            else
                head = GetWidgets<CommonUserHead>(Head, userHead,null);

            // A sender uid of "2" gets the system icon and name instead of a profile head.
            if (chatBaseData.user.Uid == "2")
            {
                head.ShowUserHead(new UserInfo("RoleIcon/t1001"));
                cName.text = Lang.get("sys");
            }
            else
            {
                // The head is built from the sender's style, level and title. clickHead, which may
                // be null, is passed through to ShowUserHead.
                FUITexture t = head.ShowUserHead(new UserInfo(GameUtils.GetUserIcon(chatBaseData.user.Style))
                {
                    C_lv = chatBaseData.user.Lv,
                    C_IsClick = true,
                    C_Scroll = true,
                    C_title = chatBaseData.user.Title,//头衔
                }, clickHead);

                // From here on, Btn_Icon refers to the button on the head texture returned for
                // this message.
                Btn_Icon = t.GetComponent<FUIButton>();

                // For another user's world or system message, a head click opens that user's
                // profile through OnClickIcon. While the private channel is current, clickHead is
                // used instead, and it is null when the caller did not give one.
                if ((chatBaseData.chatType == (int)ChatModel.ChatChannel.CHAT_CHANNEL_WORLD || 
                    chatBaseData.chatType == (int)ChatModel.ChatChannel.CHAT_CHANNEL_SYSTEM) && 
                    chatBaseData.user.Uid != UserInfoModel.inst.Uid)
                {
                    if (ChatModel.inst.CurrentChatChanel == ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE)
                    {
                        Btn_Icon.OnClickCallback = clickHead;
                    }
                    else
                    {
                        Btn_Icon.OnClickCallback = OnClickIcon;
                    }
                }

                Debug.Log("+++++++++++" + chatBaseData.TeamPosition);
                // An empty TeamPosition shows only the nickname. Otherwise a nickname "Name" with
                // position "P" is shown as "Name[P]".
                if ("".Equals(chatBaseData.TeamPosition))
                {
                    cName.text = chatBaseData.user.Nickname;
                }
                else
                {
                    cName.text = chatBaseData.user.Nickname + "[" + chatBaseData.TeamPosition + "]";
                }
                // Another user who belongs to an army gets the recruit button, and the translate
                // button is hidden in that case.
                if (!string.IsNullOrEmpty(chatBaseData.user.ArmyUid) && chatBaseData.user.Uid != UserInfoModel.inst.Uid)
                {
                    mWorldRecruit.gameObject.SetActive(true);
                    translateBtn.gameObject.SetActive(false);
                }
            }
        }

        // Content passes through the deny-word configs with keys 0 and then 1 before it is shown.
        string str = GameConfig.get<DenyWordConfig>("0").Parse(chatBaseData.chatContent);
        str = GameConfig.get<DenyWordConfig>("1").Parse(str);

        // A positive audioTime marks a voice message. chatContent is then played by PlayAudio and
        // not shown, and the trumpet bubble is 112 px plus 5 px per second; for example, 8 s gives
        // 152 px.
        if (chatBaseData.audioTime > 0)
        {
            translateBtn.gameObject.SetActive(false);
            word.text = string.Empty;
            mTrumpet.gameObject.SetActive(true);
            mTrumpet.gameObject.SetActive(true);
            find<FUILabel>(mTrumpet, "time").setText(chatBaseData.audioTime + "S");
            mTrumpet.GetComponent<UISprite>().width = 112 + chatBaseData.audioTime * 5;
            mTrumpet.GetComponent<FUIButton>().OnClickCallback = PlayAudio;
        }
        else
        {
            // Plain text and face markup are rendered by CheckStr.
            CheckStr(str);
        }



        time.text = "[" + chatBaseData.sendTime + "]";

        mVipNum.text = string.Format("{0}", chatBaseData.user.vip);
        // The VIP badge shows only for a vip level above zero.
        mVIPLabel.SetActive(chatBaseData.user.vip > 0);

	}

    /// <summary>
    /// Plays chatContent as voice when the row has content. ChatAudioAnimStop is dispatched first
    /// so that rows still animating reset their icons. The clip length is stored in ChatModel for
    /// the controller's mute timer. Any earlier registration of this row's start handler is removed
    /// before it is added again, so it is not registered twice.
    /// </summary>
    public void PlayAudio(GameObject o)
    {
        if (chatBaseData != null && !chatBaseData.chatContent.IsNullOrEmpty())
        {
            GlobalEvent.dispatch(eEventName.ChatAudioAnimStop);
            SDKHandler.inst.playVedio(chatBaseData.chatContent);
            ChatModel.inst.currAudioTime = chatBaseData.audioTime;
            if (GlobalEvent.hasEvent(eEventName.ChatStartPlayAudio))
                GlobalEvent.remove(eEventName.ChatStartPlayAudio, OnChatStartPlayAudio);
            GlobalEvent.add(eEventName.ChatStartPlayAudio, OnChatStartPlayAudio, true);
        }
    }

    /// <summary>
    /// Setting audioTime to zero makes UpdateAudioIcon restore trumpet3 and unregister both the
    /// timer and this listener.
    /// </summary>
    private void StopAudioAnim(params object[] args)
    {
        audioTime = 0;
        UpdateAudioIcon();
    }

    /// <summary>
    /// Restarts the icon animation. Any pending tick is dropped, the countdown is taken from
    /// ChatModel.currAudioTime, UpdateAudioIcon is scheduled at a 0.3 s interval, and
    /// ChatAudioAnimStop is listened for so that playback started from another row stops this
    /// animation.
    /// </summary>
    private void OnChatStartPlayAudio(params object[] args)
    {
        if(SetTimeout.contains(UpdateAudioIcon))
            SetTimeout.remove(UpdateAudioIcon);
        audioTime = ChatModel.inst.currAudioTime;
        SetTimeout.add(0.3f, UpdateAudioIcon, false, true);
        GlobalEvent.add(eEventName.ChatAudioAnimStop, StopAudioAnim, true);
    }

    private void UpdateAudioIcon()
    {
        // Unity's null check is true once the row has been destroyed, so the timer and the stop
        // listener are dropped instead of touching dead sprites.
        if (this == null)
        {
            SetTimeout.remove(UpdateAudioIcon);
            GlobalEvent.remove(eEventName.ChatAudioAnimStop, StopAudioAnim);
            return;
        }
        // When the countdown reaches zero or below, the icon returns to its idle sprite and the
        // tick and stop listener are removed.
        if (audioTime <= 0)
        {
            audioIconNum = 1;
            audioIocn.spriteName = "trumpet3";
            SetTimeout.remove(UpdateAudioIcon);
            GlobalEvent.remove(eEventName.ChatAudioAnimStop, StopAudioAnim);
            return;
        }
        // Each tick subtracts 0.3 s. For example, a 1.0 s clip animates on four ticks (frames 1,
        // 2, 3, then 1 again) and resets on the fifth, when audioTime is -0.2.
        audioTime = audioTime - 0.3f;

        if (audioIconNum > 3)
            audioIconNum = 1;
        audioIocn.spriteName = "trumpet" + audioIconNum;
        
        audioIconNum++;
    }
    /// <summary>
    /// Only appends to strText. The label itself is updated at the end of CheckStr or inside
    /// AddFace.
    /// </summary>
    private void setText(string str)
    {
        strText += str;
    }
    private void CheckStr(string str)
    {
        strText = "";
        string splitBefore = "{　";
        string splitAfter = "}";
        string decoded = ChatModel.inst.DecodeFace(str);
        string[] parts = Regex.Split(decoded, splitBefore, RegexOptions.IgnoreCase);
        if (parts.Length > 1)
        {
            this.setText(parts[0]);
            for (int i = 1; i < parts.Length; i++)
            {
                string[] segments = Regex.Split(parts[i], splitAfter, RegexOptions.IgnoreCase);
                // Only parts 1 to 14 get markup handling. From the 15th delimiter on, a first
                // segment containing ':' is shown as "#1", the second segment is shown as text,
                // and further segments are dropped, so no faces are drawn past that point.
                if (i <= 14)
                {
                    for (int j = 0; j < segments.Length; j++)
                    {
                        string[] pair = segments[j].ToString().Split(new char[]
						{
							':'
						});
                        if (pair.Length <= 1)
                        {
                            this.setText(pair[0]);
                        }
                        else
                        {
                            string[] values = pair[1].ToString().Split(new char[]
							{
								'|'
							});
                            string type = pair[0];
                            if (type != null)
                            {
                                // The listed types add nothing to the text; any other type with a
                                // value is shown as its raw segment.
                                if (type == "equip")
                                {
                                }
                                else
                                {
                                    if (type == "tool")
                                    {
                                    }
                                    else
                                    {
                                        if (type == "links")
                                        {
                                        }
                                        else
                                        {
                                            if (type == "player")
                                            {
                                            }
                                            else
                                            {
                                                if (!(type == "f"))
                                                {
                                                    if (type == "organism")
                                                    {
                                                    }
                                                    else
                                                    {
                                                        this.setText(segments[j]);
                                                    }
                                                }
                                                else
                                                {
                                                    // AddFace runs before the padding is appended, so it
                                                    // measures the text up to this face. The two
                                                    // full-width spaces then reserve the room the sprite
                                                    // covers.
                                                    this.AddFace(pair[1]);
                                                    this.setText("　　");
                                                    this.faceNum++;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (segments.Length > 1)
                    {
                        string[] keyParts = segments[0].ToString().Split(':');
                        if (keyParts.Length > 1)
                        {
                            this.setText("#" + 1);
                        }
                        else
                        {
                            this.setText(keyParts[0]);
                        }
                        this.setText(segments[1].ToString());
                    }
                    else
                    {
                        this.setText(segments[0]);
                    }
                }
            }
        }
        else
        {
            this.setText(parts[0]);
        }
        // The label gets the rebuilt text only here, after all faces are placed.
        word.text = this.strText;
    }
    /// <summary>
    /// Places a clone of the face template where the text built so far ends. It writes strText to
    /// the label, has NGUI compute exact character positions into mBv and mBi, and takes the last
    /// position as x and y. If the sprite would reach the label width, it moves to x = 0 and 32 px
    /// lower.
    /// </summary>
    private void AddFace(string face)
    {
        word.text = strText;
        byte[] bytes = System.Text.Encoding.Default.GetBytes(strText);
        int byteCount = bytes.Length;
        float width = 0;
        float height = 0;
        word.UpdateNGUIText();

        // With empty text, the face stays at (0, 0), the start of the label.
        if (!word.text.IsNullOrEmpty())
        {
            NGUIText.PrintExactCharacterPositions(word.text, mBv, mBi);
            width = mBv[mBv.size - 1].x;
            height = mBv[mBv.size - 1].y;
        }

        GameObject obj = GameObject.Instantiate(this.face.gameObject);
        obj.transform.parent = mFaceRoot.transform;
        obj.SetActive(true);
        UISprite uiFace = obj.transform.GetComponent<UISprite>();
        if (width + uiFace.width >= word.width)
        {
            height -= 32f; 
            width = 0;
        }
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(width, height, 0);
        obj.GetComponent<UISprite>().spriteName = face;
    }
    /// <summary>
    /// Alternative renderer for {bq:n} markup. The text is split on braces, and odd-indexed pieces
    /// are treated as markup. A bq value from 1 to 36 adds a sprite named n and puts two full-width
    /// spaces in the shown text s. The string y stands in for measuring, with each face counted as
    /// the ChatView_tips2 text.
    /// </summary>
    private void SetBqShow(string txt)
    {
        string s = "";
        string y = "";
        string[] arrStr = txt.Split(new char[] { '{', '}' });
        string[] S = txt.Split(new char[] { ':' });
        // Fewer than three pieces, as when there is no brace pair, shows the text unchanged.
        if (arrStr.Length > 2)
        {
            for (int i = 0; i < arrStr.Length; i++)
            {
                if (i % 2 != 0)//isface
                {
                    string[] rgbStr = arrStr[i].Split(new char[] { ':' });
                    if (rgbStr.Length > 1)
                    {
                        if(rgbStr[0].Equals("bq"))
                        {
                            if(ClassStaticEx.ToInt(rgbStr[1]) > 0 && ClassStaticEx.ToInt(rgbStr[1]) < 37)
                            {
                                byte[] bytes = System.Text.Encoding.Default.GetBytes(y);
                                int byteCount = bytes.Length;
                                // x is estimated at 24 px per two bytes of y; for example, 12
                                // bytes give 144 px. Past the label width, the sprite is moved 25
                                // px down and the width is subtracted once.
                                double len = (byteCount / 2.00);
                                float wight = ((float)len * 24f);
                                float height = 0;
                                if(wight > word.width)
                                {
                                    height = -25f;
                                    wight = wight - word.width;
                                }
                                GameObject obj = GameObject.Instantiate(face.gameObject);
                                obj.transform.parent = mFaceRoot.transform;
                                obj.SetActive(true);
                                obj.transform.localScale = Vector3.one;
                                obj.transform.localPosition = new Vector3(wight, height, 0);
                                obj.GetComponent<UISprite>().spriteName = rgbStr[1];
                                s = s + "　　";
                                y = y + Lang.get("ChatView_tips2");
                            }
                            else
                            {
                                y = y + arrStr[i];
                                s = s + arrStr[i];
                            }

                        }
                        else
                        {
                            y = y + arrStr[i];
                            s = s + arrStr[i];
                        }
                    }
                    else
                    {
                        y = y + arrStr[i];
                        s = s + arrStr[i];
                    }
                }
                else
                {
                    y = y + arrStr[i];
                    s = s + arrStr[i];
                }
            }
        }
        else
        {
            s = txt;
        }

        word.text = s;
    }

    /// <summary>
    /// Buffers reused by AddFace for NGUI's exact character positions and their indices.
    /// </summary>
    private BetterList<Vector3> mBv = new BetterList<Vector3>();
    private BetterList<int> mBi = new BetterList<int>();

    /// <summary>
    /// 聊天面板详情头像
    /// </summary>
    /// <param name="arg0"></param>
    private void OnClickIcon(GameObject arg0)
    {
        // Closes the face picker, then requests the speaker's profile. When the reply arrives,
        // ChatUserInfoShow is dispatched with ChatModel's ChatUserData.
        GlobalEvent.dispatch(eEventName.ChatFaceViewClose);
        ChatModel.inst.ReqGetChatUserInfo(delegate
        {
        	GlobalEvent.dispatch(eEventName.ChatUserInfoShow, ChatModel.inst.ChatUserData);
        }, chatBaseData.user.Uid);
       
    } 

    /// <summary>
    /// 表情替换
    /// </summary>
    /// <param name="content"></param>
    private void FaceAndText(FUILabel content)
    {
        // Positions the single face template for the first {type:name} in the label, assuming
        // every character has the same width. For example, a width of 400 over 20 characters gives
        // 20 px each; with '{' at index 3 and '}' at index 8, startP is 80 and endP is 180, so x
        // is 130. It returns early when the text has no '{'.
        if (!content.text.Contains("{"))
            return;
        int wight = content.width;
        int wZi = content.text.Length;
        int wZiWight = wight / wZi;//每个字的像素


        int i = content.text.IndexOf('{');//开始位置
        int ii = content.text.IndexOf('}');//结束位置
        int startP = wZiWight * (i + 1);//开始坐标
        int endP = wZiWight * (ii + 1);//第一个表情结束坐标
        int pW = (startP + endP) / 2;//1.5个字的坐标

        string[] strs = content.text.Split(new char[] { '{', '}' });
        string strNames = strs[1];
        string[] StrsName = strNames.Split(new char[] { ':' });
        string names = StrsName[1];//表情名字

        face.gameObject.SetActive(true);
        face.transform.localPosition = new Vector3(pW, word.transform.localPosition.y, 0);
        face.spriteName = names;
    }

    private void SetAllChildrrenFalse(Transform trans)
    {
        // A null transform is ignored; otherwise every direct child is hidden.
        if (trans == null) return;
        int n = trans.childCount;
        for (int i = 0; i < n; i++)
        {
            trans.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// An application is sent only when the player has no army name, the army feature is open, and
    /// the speaker has an ArmyUid. An ErlArray reply is read as seven army fields (id, name, badge,
    /// exp, count, advertisement, needed level), recorded as applied with State 1, and followed by
    /// a tip. A string reply "add_ok" stores the speaker's army name as the player's own. In the
    /// other cases, a tip explains why nothing was sent.
    /// </summary>
    private void OnJoinArmyClick(GameObject go)
    {
        if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName))
        {
            bool b = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty);
            
            if(b)
            {
                if (!string.IsNullOrEmpty(chatBaseData.user.ArmyUid))
                {
                    GameNetBase.getNet<JoinSociatyNet>().ApplyJoinSociaty(chatBaseData.user.ArmyUid, (_erlArray) =>
                    {
                        if (_erlArray is ErlArray)
                        {
                            ErlArray erlArray = _erlArray as ErlArray;
                            SociatyItemData sociatyData = new SociatyItemData();
                            sociatyData.ID = erlArray.Value[0].getValueString();
                            sociatyData.Name = erlArray.Value[1].getValueString();
                            sociatyData.BadgeID = erlArray.Value[2].getValueString();
                            sociatyData.Exp = Utils.StrToInt(erlArray.Value[3].getValueString());
                            sociatyData.Count = Utils.StrToInt(erlArray.Value[4].getValueString());
                            sociatyData.Advertisement = erlArray.Value[5].getValueString();
                            sociatyData.NeedLevel = Utils.StrToInt(erlArray.Value[6].getValueString());
                            sociatyData.State = 1;
                            JoinSociatyModel.inst.HadApplySociatyDic.Add(sociatyData.ID, sociatyData);
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_applyOk"));
                        }
                        else if (_erlArray is string)
                        {
                            string state = (string)_erlArray;
                            if (state.Equals("add_ok"))
                            {
                                SociatySystemModel.s_instance.m_sociatyName = chatBaseData.user.ArmyName;
                            }
                        }
                    });
                }
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openArmyLimited"));
            }
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_hadJoinArmy"));
        }
    }
}
