/*
 * Pairs a discount id and value with an expiry converted from a Unix timestamp.
 */
using System;

public class GdDiscountData
{

	public  string id;
	public int value;
	public DateTime endTime ;
	

	public GdDiscountData (string _id ,int  v ,long t)
	{
		id = _id;
		value = v;
		endTime = Utils.UnixTimeToDateTime(t);
	}
	

}
