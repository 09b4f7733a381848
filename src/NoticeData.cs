/*
 * Describes one notice: its titles, icons, body text, button entries and sort order.
 */
using System.Collections.Generic;

public class NoticeData
{
    public int type;
    public string noticeID;
	public string title;
	public string titleTip;
	public string titleIcon;
	public string notice;
	public string icon;

	public List<List<object>> BtnList;
	public int sort;

	/// <summary>
	/// Sets only noticeID; the other fields stay at their defaults until assigned.
	/// </summary>
	public NoticeData(string id)
	{
		noticeID = id;
    }
}
