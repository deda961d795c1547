/*
 * Supplies the current time, or a fixed time once Init has accepted a "dd.MM.yyyy,HH:mm:ss"
 * string. After that, Now keeps returning that fixed value.
 */
using System;
using System.Text.RegularExpressions;

public class MyDateTime
{
	private static bool constantDateTimeSet = false;
	private static DateTime constantDateTime;
	
	public static bool Init(string dateTimeStr)
	{
		// The pattern checks only the digit layout. Out-of-range values such as month 13 pass it,
		// and the DateTime constructor then throws instead of Init returning false.
		Regex rx = new Regex("^\\d{2}\\.\\d{2}\\.\\d{4},\\d{2}:\\d{2}:\\d{2}$");
		if (!rx.IsMatch(dateTimeStr))
			return false;
			
		int d,m,y,H,M,S;
		d = Convert.ToInt32(dateTimeStr.Substring(0,2));
		m = Convert.ToInt32(dateTimeStr.Substring(3,2));
		y = Convert.ToInt32(dateTimeStr.Substring(6,4));
		H = Convert.ToInt32(dateTimeStr.Substring(11,2));
		M = Convert.ToInt32(dateTimeStr.Substring(14,2));
		S = Convert.ToInt32(dateTimeStr.Substring(17,2));
		
		constantDateTime = new System.DateTime(y,m,d,H,M,S);
		constantDateTimeSet = true;
		return true;
		
		
	}
	public static DateTime Now
	{
		get
		{
			if (constantDateTimeSet)
				return constantDateTime;
			else
				return System.DateTime.Now;
		}
		
		
	}
}
