/*
 * Declares an empty widget that takes all its behavior from BaseViewWidgets.
 */
using UnityEngine;


public class ChatUserInfoWidgets : BaseViewWidgets 
{
  
 
}
