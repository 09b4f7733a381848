/*
 * Ties ChatUserInfoView to the chat-user-info show and close events.
 */
using UnityEngine;

public class ChatUserInfoController : BaseController {

	public ChatUserInfoController():base(typeof(ChatUserInfoView),eEventName.ChatUserInfoShow,eEventName.ChatUserInfoClose){

	}
}
