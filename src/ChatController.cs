/*
 * Connects the chat view to global events. It sets ChatModel as the model, refreshes chat info on
 * InitData, forwards god-trial messages into the recruit list, and mutes game audio while a voice
 * message plays. Before the view shows, onPreShow fetches chat info and picks the opening channel
 * from the kind of unread message that arrived.
 */
using UnityEngine;

public class ChatController : BaseController {

	public ChatController():base(typeof(ChatView),eEventName.ChatShow,eEventName.ChatClose)
	{
        SetModel<ChatModel>(); 
        GlobalEvent.add(eEventName.InitData, InitChatInfo, true);

        GlobalEvent.add(eEventName.ChatStartPlayAudio, OnChatStartPlayAudio, false);

        GlobalEvent.add(eEventName.ReceiveGodTrialMessage, OnReceiveGodTrialMsg, false);
	}


    /// <summary>
    /// Adds the message to ChatRecruit and re-sorts the list by time, then forwards the same args
    /// so an open interface can refresh.
    /// </summary>
    private void OnReceiveGodTrialMsg(object[] args)
    {
        ChatModel.inst.ChatRecruit.AddUserToList((ChatBaseData)args[0]);
        ChatModel.inst.ChatRecruit.OrderByTime(true);

        GlobalEvent.dispatch(eEventName.ReceiveGodTrialMessageRefreshInterface, args);
    }

	protected override void onPreShow( params object[] args )
	{
        // When the show is part of a combined UI load, a handle is taken so that load waits until
        // the info reply arrives.
        AsyncCombiner.AsyncHandle handle = null;
        var syncEvent = SyncUiEvent.Get(args);
        if (syncEvent != null) 
            handle = syncEvent.Combiner.CreateAsyncHandle();
      
        // base.onPreShow runs inside the callback, so the view shows only after the reply.
        ChatModel.inst.ReqGetInfo(delegate()
        {
            if (ChatModel.inst.ReceiverPrivateMsg)
            {
                // Counts unread private entries that have content. More than one opens the private
                // channel; otherwise the latest channel opens. For example, one unread message
                // opens the latest channel.
                int num = 0;
                for (int i = 0; i < ChatModel.inst.ChatRecent.Count; i++)
                {
                    if (ChatModel.inst.ChatRecent.ChatList[i].isLook == false &&
                    ChatModel.inst.ChatRecent.ChatList[i].chatContent != null)
                    {
                        num++;
                    }
                }
                ChatModel.inst.CurrentChatChanel = num > 1 ? ChatModel.ChatChannel.CHAT_CHANNEL_PRIVATE : ChatModel.ChatChannel.CHAT_CHANNEL_LATEST;
                GlobalEvent.dispatch(eEventName.ChatPrivateRead);

            }
            else if (ChatModel.inst.ReceiverTeamMsg)
            {

                ChatModel.inst.CurrentChatChanel = ChatModel.ChatChannel.CHAT_CHANNEL_TEAM;
                GlobalEvent.dispatch(eEventName.ChatTeamRead);
            }
            else if (ChatModel.inst.ReceiverMsg)
            {
                ChatModel.inst.CurrentChatChanel = ChatModel.ChatChannel.CHAT_CHANNEL_WORLD;
                GlobalEvent.dispatch(eEventName.ChatWorldRead);
            }

            // If no flag chose a channel and none was set before, the world channel is used.
            if (ChatModel.inst.CurrentChatChanel == 0)
            {
                ChatModel.inst.CurrentChatChanel = ChatModel.ChatChannel.CHAT_CHANNEL_WORLD;
                GlobalEvent.dispatch(eEventName.ChatWorldRead);
            }
            base.onPreShow(args);

          

            if(handle != null)
                handle.Finish();
        });
	}

    private void InitChatInfo(params object[] args)
    {
        getNet<ChatNet>().OnUpDataChatInfo();
    }

    /// <summary>
    /// The volume is saved only when it is above zero, so a second start while muted does not
    /// overwrite the saved level with 0. The restore timer is then re-armed for currAudioTime
    /// seconds.
    /// </summary>
    private void OnChatStartPlayAudio(params object[] args)
    {
        if (AudioListener.volume > 0)
        {
            ChatModel.inst.beforeAudioVolume = AudioListener.volume;
            AudioListener.volume = 0;
        }
       
        SetTimeout.remove(OnPlayAudioTimeOver);
        SetTimeout.add(ChatModel.inst.currAudioTime, OnPlayAudioTimeOver, true, true);
    }

    private void OnPlayAudioTimeOver()
    {
        AudioListener.volume = ChatModel.inst.beforeAudioVolume;
    }

}
