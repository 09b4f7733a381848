/*
 * Draws one chat entry. The entry has two layouts as its first two children: one for the current
 * user's messages and one for other users' messages, which also gets a translate button. Child
 * references are looked up once and cached. UpdateWidgets fills the name, time, server, nickname,
 * VIP and head, then shows either a voice button sized by its duration or the text. The text is
 * parsed for face tags, which become sprites placed after the measured text. Playing a voice
 * message animates its icon on a 0.3 timer for the recorded duration.
 */
using System.Text;
using UnityEngine;


public class ServerWarChatItem : BaseViewWidgets
{
  private Transform mHeadRoot;
  private Transform mFaceRoot;
  private Transform mFacePrefab;
  private Transform mUserHeadPre;

  private FUILabel mChatLab;
  private FUILabel mVipLab;
  private FUILabel mNameLab;
  private FUILabel mTimeLab;

  private FUILabel mZbNameLab;
  private FUILabel mServer;

  private ServerWarChatData mData;
  /// <summary>
  /// Compared with each new entry's chat type to decide whether the layout must be chosen again.
  /// </summary>
  private ServerWarModel.ChatType mOldChat;

  private StringBuilder mChatStr;
  private bool mIsTranslated;
  private FUIButton translateBtn;
  private string txt;
  private FUIButton mTrumpetBtn;
  private UISprite audioIocn;
  private float audioTime;
  private bool mInit = false;
  private int audioIconNum = 1;

  public void InitWidgets(ServerWarChatData data, Transform userPrefab)
  {
    mUserHeadPre = userPrefab;
    UpdateWidgets(data);
  }

  public void UpdateWidgets(ServerWarChatData data)
  {
    mData = data;
    mIsTranslated = false;
    CheckMessageRoot(data);
    mChatLab.text = string.Empty;
    // Private entries keep their face sprites, and all other entries clear them before the text is
    // rebuilt.
    if (data.chatType != ServerWarModel.ChatType.Private) Utils.clearChild(mFaceRoot);
    SetText(mNameLab, data.name);
    SetText(mTimeLab, data.time);
    if (data.chatType == ServerWarModel.ChatType.Battleground && mServer != null) mServer.setText(data.server);
    SetNickName();
    SetVipShow(data.vip);
    if (data.audioTime > 0)
    {
      mTrumpetBtn.gameObject.SetActive(true);
      this.find<FUILabel>(mTrumpetBtn.transform, "time").setText(data.audioTime + "S");
      // The button grows 5 per second of audio, so a 10 second clip gives 112 + 50 = 162.
      mTrumpetBtn.GetComponent<UISprite>().width = 112 + data.audioTime * 5;
      mTrumpetBtn.OnClickCallback = PlayAudio;
    }
    else
    {
      if (mTrumpetBtn != null) mTrumpetBtn.gameObject.SetActive(false);
      // Voice entries skip text parsing, since their chatStr is what PlayAudio passes to the SDK.
      CheckStr(data.chatStr);
    }
    SetHeadShow(data);
  }

  public void PlayAudio(GameObject o)
  {
    // Stops any other icon animation first, then records the duration in ChatModel for
    // OnChatStartPlayAudio to read. The handler is removed before it is added so that it is not
    // registered twice.
    if (mData != null && !mData.chatStr.IsNullOrEmpty())
    {
      GlobalEvent.dispatch(eEventName.ChatAudioAnimStop);
      SDKHandler.inst.playVedio(mData.chatStr);
      ChatModel.inst.currAudioTime = mData.audioTime;
      if (GlobalEvent.hasEvent(eEventName.ChatStartPlayAudio))
        GlobalEvent.remove(eEventName.ChatStartPlayAudio, OnChatStartPlayAudio);
      GlobalEvent.add(eEventName.ChatStartPlayAudio, OnChatStartPlayAudio, true);
    }
  }

  void StopAudioAnim(params object[] args)
  {
    // Zeroing the time lets the next UpdateAudioIcon tick reset the icon and unregister itself.
    audioTime = 0;
    UpdateAudioIcon();
  }

  void OnChatStartPlayAudio(params object[] args)
  {
    // Removing a running timer first keeps this entry to a single animation.
    if (SetTimeout.contains(UpdateAudioIcon)) SetTimeout.remove(UpdateAudioIcon, false);
    audioTime = ChatModel.inst.currAudioTime;
    SetTimeout.add(0.3f, UpdateAudioIcon, false, true);
    GlobalEvent.add(eEventName.ChatAudioAnimStop, StopAudioAnim, true);
  }

  void UpdateAudioIcon()
  {
    // The timer can still fire after the entry is destroyed; it removes itself and the stop
    // listener then.
    if (this == null)
    {
      SetTimeout.remove(UpdateAudioIcon, false);
      GlobalEvent.remove(eEventName.ChatAudioAnimStop, StopAudioAnim);
    }
    else if (audioTime <= 0)
    {
      audioIconNum = 1;
      audioIocn.spriteName = "trumpet3";
      SetTimeout.remove(UpdateAudioIcon, false);
      GlobalEvent.remove(eEventName.ChatAudioAnimStop, StopAudioAnim);
    }
    else
    {
      // Each tick takes 0.3 off the remaining time and cycles trumpet1 to trumpet3. For 1.0
      // second, four ticks leave 0.7, 0.4, 0.1 and then -0.2, and the fifth tick resets the icon
      // to trumpet3 and stops.
      audioTime -= 0.3f;
      if (audioIconNum > 3) audioIconNum = 1;
      audioIocn.spriteName = "trumpet" + audioIconNum;
      audioIconNum++;
    }
  }

  void SetNickName()
  {
    if (mZbNameLab != null)
    {
      if (string.IsNullOrEmpty(mData.type))
      {
        mZbNameLab.gameObject.SetActive(false);
      }
      else
      {
        mZbNameLab.gameObject.SetActive(true);
        mZbNameLab.text = mData.type;
      }
    }
  }

  void CheckMessageRoot(ServerWarChatData data)
  {
    if (mOldChat != data.chatType)
    {
      mInit = false;
      Transform mRoot;
      // Entries from the current user show child 1; all others show child 0 with its translate
      // button.
      if (data.Uid.Equals(UserInfoModel.inst.Uid))
      {
        mRoot = transform.GetChild(1);
        mRoot.gameObject.SetActive(true);
        transform.GetChild(0).gameObject.SetActive(false);
      }
      else
      {
        mRoot = transform.GetChild(0);
        mRoot.gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(false);
        translateBtn = mRoot.Find("TranslateBtn").GetComponent<FUIButton>();
        translateBtn.gameObject.SetActive(true);
        translateBtn.OnClickCallback = OnClickSelf;
      }
      InitAwake(mRoot);
    }
    else
    {
      InitAwake(transform);
    }
  }

  void OnClickSelf(GameObject go)
  {
    // The first click saves the shown text and requests a translation, disabling the button until
    // the reply arrives. The next click restores the saved text.
    if (mIsTranslated)
    {
      mChatLab.setText(txt);
      mIsTranslated = false;
    }
    else
    {
      txt = mChatLab.text;
      translateBtn.isEnabled = false;
      Translater.Go(Main.inst.LangType, txt, delegate (string str)
      {
        translateBtn.isEnabled = true;
        mChatLab.text = str;
      });
      mIsTranslated = true;
    }
  }

  void InitAwake(Transform root)
  {
    if (mInit) return;
    mHeadRoot = root.Find("headRoot");
    mFaceRoot = root.Find("emojRoot");
    mFacePrefab = root.Find("emoj");
    mChatLab = Utils.FindObj<FUILabel>(root, "talk");
    mNameLab = Utils.FindObj<FUILabel>(root, "name");
    mTimeLab = Utils.FindObj<FUILabel>(root, "time");
    mZbNameLab = Utils.FindObj<FUILabel>(root, "zbName");
    mVipLab = Utils.FindObj<FUILabel>(root, "vip/Label");
    // Private entries skip these lookups, so mTrumpetBtn, audioIocn and mServer can stay null for
    // them.
    if (mData.chatType != ServerWarModel.ChatType.Private)
    {
      mTrumpetBtn = this.find<FUIButton>(root, "trumpet");
      audioIocn = this.find<UISprite>(mTrumpetBtn.transform, "icon");
      mServer = root.Find("server").GetComponent<FUILabel>();
    }
    mInit = true;
  }

  private void SetVipShow(int vip)
  {
    if (vip > 0)
    {
      SetText(mVipLab, vip.ToString());
    }
    // A VIP level of 0 or below hides the whole VIP group, which is the label's parent.
    if (mVipLab != null) mVipLab.transform.parent.gameObject.SetActive(vip > 0);
  }

  /// <summary>
  /// Text is split at each tag opener, a '{' followed by a full-width space, and each piece is
  /// split at '}'. Within the first 14 tags, "f:name" adds a face sprite plus spacing text to
  /// reserve room, equip, tool, links and player tags add nothing, and plain text is kept. For
  /// example, "hi", an opener, then "f:x}yo" gives "hi", face x, the spacing, then "yo".
  /// </summary>
  void CheckStr(string str)
  {
    ClearChatStr();
    string allTag = @"{　";
    string recTag = @"}";
    string newStr = ChatModel.inst.DecodeFace(str);
    string[] words = System.Text.RegularExpressions.Regex.Split(newStr, allTag, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    if (words.Length > 1)
    {
      AddToText(words[0]);
      for (int i = 1; i < words.Length; i++)
      {
        string valueStr = words[i];
        string[] valueWords = System.Text.RegularExpressions.Regex.Split(valueStr, recTag, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        if (i <= 14)
        {
          for (int j = 0; j < valueWords.Length; j++)
          {
            string[] tags = valueWords[j].ToString().Split(':');
            if (tags.Length > 1)
            {
              string[] keys = tags[1].ToString().Split('|');
              switch (tags[0])
              {
                case "equip":
                  break;
                case "tool":
                  break;
                case "links":
                  break;
                case "player":
                  break;
                case "f":
                  AddFace(tags[1]);
                  AddToText(@"　 ");
                  break;
              }
            }
            else
            {
              AddToText(tags[0]);
            }
          }
        }
        else
        {
          // Tags after the 14th are not parsed. A key:value part becomes the literal text "#1",
          // and any other part is kept as it is, followed by the text after the '}'.
          if (valueWords.Length > 1)
          {
            string[] nameTags = valueWords[0].ToString().Split(':');
            if (nameTags.Length > 1)
            {
              AddToText("#" + 1);
            }
            else
            {
              AddToText(nameTags[0]);
            }
            AddToText(valueWords[1].ToString());
          }
          else
          {
            AddToText(valueWords[0]);
          }
        }
      }
    }
    else
    {
      AddToText(words[0]);
    }
    mChatLab.text = mChatStr.ToString();
  }

  void AddToText(string str)
  {
    mChatStr.Append(str);
  }

  /// <summary>
  /// Puts the text built so far into the label so NGUI can measure it. The face goes at the last
  /// character's position, or at the origin when the text is empty.
  /// </summary>
  void AddFace(string face)
  {
    mChatLab.text = mChatStr.ToString();
    byte[] strLength = System.Text.Encoding.Default.GetBytes(mChatStr.ToString());
    int strLen = strLength.Length;
    mChatLab.UpdateNGUIText();
    float x = 0;
    float y = 0;
    BetterList<int> indexOffsets = new BetterList<int>();
    BetterList<Vector3> verts = new BetterList<Vector3>();
    if (!mChatLab.text.IsNullOrEmpty())
    {
      NGUIText.PrintExactCharacterPositions(mChatLab.text, verts, indexOffsets);
      x = verts[verts.size - 1].x;
      y = verts[verts.size - 1].y;
    }

    GameObject obj = GameObject.Instantiate(mFacePrefab.gameObject);
    obj.transform.parent = mFaceRoot.transform;
    obj.SetActive(true);
    UISprite sc = obj.transform.GetComponent<UISprite>();
    // A face that would pass the label's right edge wraps to the next line, 32 lower at x 0.
    if (x + sc.width >= mChatLab.width)
    {
      y = y - 32;
      x = 0;
    }
    obj.transform.localScale = Vector3.one;
    obj.transform.localPosition = new Vector3(x, y, 0);
    obj.GetComponent<UISprite>().spriteName = face;
  }

  private void ClearChatStr()
  {
    // The builder is created on first use and emptied on later calls.
    if (mChatStr != null && mChatStr.Length > 0) mChatStr.Remove(0, mChatStr.Length);
    else mChatStr = new StringBuilder();
  }

  private void SetText(FUILabel lab, string str)
  {
    if (lab != null) lab.text = str;
  }

  private void SetHeadShow(ServerWarChatData data)
  {
    if (data.chatType != ServerWarModel.ChatType.Private)
    {
      CommonUserHead user;
      // A head widget made earlier is reused; the first one is built from the prefab passed to
      // InitWidgets.
      if (mHeadRoot.childCount > 0)
        user = mHeadRoot.GetChild(0).GetComponent<CommonUserHead>();
      else
        user = GetWidgets<CommonUserHead>(mUserHeadPre, mHeadRoot);
      user.ShowUserHead(new UserInfo(GameUtils.GetUserIcon(data.style)) {
        C_lv = data.lv,
        C_IsClick = false,
        C_Scroll = true
      });
    }
  }
}
