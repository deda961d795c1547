/*
 * Decides whether a date falls inside a daylight-saving period described by a DaylightSavingsRule
 * and, if so, moves an AstronomicalTime forward one hour. A DaylightSavingsTime built without a
 * rule never adjusts. With a rule, each Adjust call recomputes the start and end dates for the
 * date's own year and compares the date against them.
 */
using System;
using System.Globalization;

public class DaylightSavingsRule
{
	/// <summary>
	/// Sentinel for StartWeekno or EndWeekno meaning the last matching weekday of the month rather
	/// than the n-th one.
	/// </summary>
	public const int Last=-1;
	public DaylightSavingsMethod beginMethod;
	public int StartWeekno;
	public DayOfWeek StartWeekday;
	public int StartMonth;
	public int StartDay;
	public DaylightSavingsMethod endMethod;
	public int EndWeekno;
	public DayOfWeek EndWeekday;
	public int EndMonth;
}

public class DaylightSavingsTime
{
	private bool ruleAvail;
	private DaylightSavingsRule rule;

	// constructor (no Daylight Savings Time)
	public DaylightSavingsTime()
	{
		ruleAvail=false;
	}

	// constructor (Daylight Savings Time)
	public DaylightSavingsTime(DaylightSavingsRule rule)
	{
		ruleAvail=true;
		this.rule=rule;
	}

	// if the specified time has DaylightSavingsTime,
	// add 1 hour
	public AstronomicalTime Adjust(DateTime currentDate, AstronomicalTime TimeToAdjust)
	{
		// Works on a copy so the caller's time is unchanged; hour 23 wraps to 0 and the day is not
		// changed.
		AstronomicalTime AdjustedTime=TimeToAdjust.Copy();

		if (IsSummerTime(currentDate))
		{
			AdjustedTime.Hour++;
			if (AdjustedTime.Hour==24)
				AdjustedTime.Hour=0;
		}

		return AdjustedTime;
	}

	private bool IsSummerTime(DateTime currentDate)
	{
		// is there a Daylight Savings Time Rule?
		if (ruleAvail)
		{
			// compute calendar
			GregorianCalendar calendarG=new GregorianCalendar();

			// compute begin DST
			DateTime startDate=new DateTime(2000,1,1);
			// Common start is the StartWeekno-th StartWeekday of StartMonth. For example, with
			// week 2, Sunday, in a year whose month begins on a Wednesday, the loop steps to the
			// 5th and one added week gives the 12th.
			switch (rule.beginMethod)
			{
				case DaylightSavingsMethod.Common :
				if (rule.StartWeekno!=DaylightSavingsRule.Last)
				{
					startDate=new DateTime(currentDate.Year,rule.StartMonth,1);
					while (startDate.DayOfWeek!=rule.StartWeekday)
						startDate+=new TimeSpan(1,0,0,0);
					for (int n=1;n<rule.StartWeekno;n++)
						startDate+=new TimeSpan(7,0,0,0);
				}
				else
				{
					startDate=new DateTime(currentDate.Year,rule.StartMonth,calendarG.GetDaysInMonth(currentDate.Year,rule.StartMonth));
					while (startDate.DayOfWeek!=rule.StartWeekday)
						startDate-=new TimeSpan(1,0,0,0);
				}
				break;

				case DaylightSavingsMethod.Israel :
				// Israel start is the StartWeekday strictly after StartDay when StartWeekno is 1,
				// otherwise strictly before it; StartDay itself is skipped even when it matches.
				DateTime tempDate=new DateTime(currentDate.Year,rule.StartMonth,rule.StartDay);
				if (rule.StartWeekno==1)
				{
					tempDate+=new TimeSpan(1,0,0,0);
					while (tempDate.DayOfWeek!=rule.StartWeekday)
						tempDate+=new TimeSpan(1,0,0,0);
				}
				else
				{
					tempDate-=new TimeSpan(1,0,0,0);
					while (tempDate.DayOfWeek!=rule.StartWeekday)
						tempDate-=new TimeSpan(1,0,0,0);
				}
				startDate=tempDate;
				break;
			}

			// compute end DST
			DateTime endDate=new DateTime(2000,1,1);
			switch (rule.endMethod)
			{
				case DaylightSavingsMethod.Common :
				if (rule.EndWeekno!=DaylightSavingsRule.Last)
				{
					endDate=new DateTime(currentDate.Year,rule.EndMonth,1);
					while (endDate.DayOfWeek!=rule.EndWeekday)
						endDate+=new TimeSpan(1,0,0,0);
					for (int n=1;n<rule.EndWeekno;n++)
						endDate+=new TimeSpan(7,0,0,0);
				}
				else
				{
					endDate=new DateTime(currentDate.Year,rule.EndMonth,calendarG.GetDaysInMonth(currentDate.Year,rule.EndMonth));
					while (endDate.DayOfWeek!=rule.EndWeekday)
						endDate-=new TimeSpan(1,0,0,0);
				}
				break;

				case DaylightSavingsMethod.Israel :
				// The Israel end uses the Hebrew year that contains 31 December of the current
				// year and takes the EndWeekday strictly before day 10 of that year's month 1.
				DateTime tempDate=new DateTime(currentDate.Year,12,31);
				HebrewCalendar calendarH=new HebrewCalendar();
				int year=calendarH.GetYear(tempDate);
				DateTime HebrewDate=new DateTime(year,1,10,calendarH);
				HebrewDate-=new TimeSpan(1,0,0,0);
				while (HebrewDate.DayOfWeek!=rule.EndWeekday)
					HebrewDate-=new TimeSpan(1,0,0,0);
				endDate=HebrewDate;
				break;
			}

			// compare dates
			if (endDate>startDate)
			{
				if (currentDate>=startDate && currentDate<endDate)
					return true;
				else
					return false;
			}
			else
			{
				if (currentDate>=endDate && currentDate<startDate)
					return false;
				else
					return true;
			}
		}
		else
			return false;
	}

}
