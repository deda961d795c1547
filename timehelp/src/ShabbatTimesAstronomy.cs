/*
 * Provides the time types used by the Shabbat calculation: a daylight-saving rule and its
 * evaluator, an hour-and-minute value with minute arithmetic, a location record, and a per-date
 * wrapper that computes and caches sunrise and sunset. DaylightSavingsTime.Adjust moves a time
 * forward one hour when the date falls inside the rule's window for that year. TimesCalculation
 * passes its date, location and rule to TimesCalculationInternal for each astronomical value.
 */
using System;
using System.Globalization;

/// <summary>
/// Describes when summer time starts and ends. StartWeekno and EndWeekno count occurrences of a
/// weekday in the month, with Last meaning the last one. StartDay is read only by the Israel begin
/// method, and the Israel end method reads only EndWeekday.
/// </summary>
public class DaylightSavingsRule {
	public const int Last = -1;

	public DaylightSavingsMethod beginMethod;
	public int StartWeekno;                    // use -1 for last
	public DayOfWeek StartWeekday;
	public int StartMonth;
	public int StartDay;
	public DaylightSavingsMethod endMethod;
	public int EndWeekno;                      // use -1 for last
	public DayOfWeek EndWeekday;
	public int EndMonth;
}

public class DaylightSavingsTime {
	private bool ruleAvail;
	private DaylightSavingsRule rule;

	/// <summary>
	/// Without a rule, no date counts as summer time, so Adjust returns an unchanged copy.
	/// </summary>
	public DaylightSavingsTime() {
		this.ruleAvail = false;
	}

	public DaylightSavingsTime(DaylightSavingsRule rule) {
		this.ruleAvail = true;
		this.rule = rule;
	}

	/// <summary>
	/// Works on a copy, so the caller's time is left as it is; 23:30 in summer becomes 0:30.
	/// </summary>
	public AstronomicalTime Adjust(DateTime currentDate, AstronomicalTime TimeToAdjust) {
		AstronomicalTime retTime = TimeToAdjust.Copy();
		if (IsSummerTime(currentDate)) {
			retTime.Hour = retTime.Hour + 1;
			if (retTime.Hour == 24) retTime.Hour = 0;
		}
		return retTime;
	}

	private bool IsSummerTime(DateTime currentDate) {
		if (ruleAvail) {
			// Sommerzeit bekommen
			GregorianCalendar gc = new GregorianCalendar();
			DateTime start = new DateTime(2000, 1, 1);
			if (rule.beginMethod == DaylightSavingsMethod.Common) {
				// Common method
				if (rule.StartWeekno != DaylightSavingsRule.Last) {
					// 1st, 2nd..
					start = new DateTime(currentDate.Year, rule.StartMonth, 1);
					while (start.DayOfWeek != rule.StartWeekday) start = start + new TimeSpan(1, 0, 0, 0);
					// For the nth weekday, the code finds the first matching weekday of the month
					// and then adds a week for each further count. For example, StartWeekno 2 and
					// Sunday gives the first Sunday plus 7 days.
					for (int tmpc = 1; tmpc < rule.StartWeekno; tmpc++) start = start + new TimeSpan(7, 0, 0, 0);
				}
				else {
					// Last
					start = new DateTime(currentDate.Year, rule.StartMonth, gc.GetDaysInMonth(currentDate.Year, rule.StartMonth));
					while (start.DayOfWeek != rule.StartWeekday) start = start - new TimeSpan(1, 0, 0, 0);
				}
			} else if (rule.beginMethod == DaylightSavingsMethod.Israel) {
				// http://en.wikipedia.org/wiki/Israel_Daylight_Time
				DateTime israelBeginHebrew = new DateTime(currentDate.Year,
				                                         rule.StartMonth,
				                                         rule.StartDay);
				// Starting from the fixed StartMonth/StartDay date, StartWeekno 1 moves forward to
				// the next matching weekday, strictly after that day. Any other value moves back
				// to the previous matching weekday, strictly before it.
				if (rule.StartWeekno == 1) {
					// add day
					israelBeginHebrew = israelBeginHebrew + new TimeSpan(1, 0, 0, 0);
					while (israelBeginHebrew.DayOfWeek != rule.StartWeekday)
						israelBeginHebrew = israelBeginHebrew + new TimeSpan(1, 0, 0, 0);
				} else {
					// subtract day
					israelBeginHebrew = israelBeginHebrew - new TimeSpan(1, 0, 0, 0);
					while (israelBeginHebrew.DayOfWeek != rule.StartWeekday)
						israelBeginHebrew = israelBeginHebrew - new TimeSpan(1, 0, 0, 0);
				}
				start = israelBeginHebrew;
			}
			
			DateTime end = new DateTime(2000, 1, 1);
			if (rule.endMethod == DaylightSavingsMethod.Common) {
				// Common method
				if (rule.EndWeekno != DaylightSavingsRule.Last) {
					// 1st, 2nd..
					end = new DateTime(currentDate.Year, rule.EndMonth, 1);
					while (end.DayOfWeek != rule.EndWeekday) end = end + new TimeSpan(1, 0, 0, 0);
					for (int tmpc = 1; tmpc < rule.EndWeekno; tmpc++) end = end + new TimeSpan(7, 0, 0, 0);
				}
				else {
					// Last
					end = new DateTime(currentDate.Year, rule.EndMonth, gc.GetDaysInMonth(currentDate.Year, rule.EndMonth));
					while (end.DayOfWeek != rule.EndWeekday) end = end - new TimeSpan(1, 0, 0, 0);
				}
			} else if (rule.endMethod == DaylightSavingsMethod.Israel) {
				// Israel Method
				DateTime baseDate = new DateTime(currentDate.Year, 12, 31);
				HebrewCalendar h = new HebrewCalendar();
				// Takes the Hebrew year that is current on the last day of the Gregorian year.
				int yearH = h.GetYear(baseDate);

				// Israeli H-Time: the 10th day of the year in Hebrew calendar
				DateTime israelHebrew = new DateTime(yearH, 1, 10, h);

				// Last matching weekday before it
				israelHebrew = israelHebrew - new TimeSpan(1, 0, 0, 0);
				while (israelHebrew.DayOfWeek != rule.EndWeekday) israelHebrew = israelHebrew - new TimeSpan(1, 0, 0, 0);

				// convert Israeli H-Time to secular calendar
				end = israelHebrew;
			}

			// Dates compare including time of day, and the window includes its start but not its
			// end. When end is not after start, the window wraps over the year end: every date is
			// summer time except those from end up to, but not including, start.
			if (end > start) {
				if (currentDate >= start && currentDate < end) return true;
				return false;
			} else {
				if (currentDate >= end && currentDate < start) return false;
				return true;
			}
		} else return false;
	}
}

public class AstronomicalTime {
	public int Hour;
	public int Minute;

	public AstronomicalTime(int Hour, int Minute) {
		this.Hour = Hour;
		this.Minute = Minute;
	}

	public AstronomicalTime Copy() {
		return new AstronomicalTime(this.Hour, this.Minute);
	}

	public static AstronomicalTime operator +(AstronomicalTime t1, AstronomicalTime t2) {
		// Arithmetic goes through total minutes, and results are not wrapped at 24 hours. For
		// example, 20:10 plus 0:35 is 1245 minutes, which is 20:45, and 23:50 plus 20 minutes
		// gives hour 24.
		int min1 = t1.Hour*60 + t1.Minute;
		int min2 = t2.Hour*60 + t2.Minute;
		int min = min1 + min2;
		return new AstronomicalTime(min/60, min%60);
	}

	public static AstronomicalTime operator +(AstronomicalTime t, int minutes) {
		int min1 = t.Hour*60 + t.Minute;
		int min = min1 + minutes;
		return new AstronomicalTime(min/60, min%60);
	}

	public static AstronomicalTime operator -(AstronomicalTime t1, AstronomicalTime t2) {
		int min1 = t1.Hour*60 + t1.Minute;
		int min2 = t2.Hour*60 + t2.Minute;
		int min = min1 - min2;
		return new AstronomicalTime(min/60, min%60);
	}

	public static AstronomicalTime operator -(AstronomicalTime t, int minutes) {
		int min1 = t.Hour*60 + t.Minute;
		int min = min1 - minutes;
		return new AstronomicalTime(min/60, min%60);
	}

	/// <summary>
	/// Pads hour and minute to two digits, so 7 and 5 give 07:05.
	/// </summary>
	public override string ToString() {
		string strHour = Convert.ToString(this.Hour);
		if (strHour.Length == 1) strHour = "0" + strHour;
		string strMin = Convert.ToString(this.Minute);
		if (strMin.Length == 1) strMin = "0" + strMin;
		return strHour + ":" + strMin;
	}
}

/// <summary>
/// Sorts by Name and prints as Name; CompareTo expects another Location.
/// </summary>
public class Location : IComparable {
	public string Name;

	// Latitude
	public int LatitudeDegrees;
	public int LatitudeMinutes;
	public LatitudeTypeEnum LatitudeType;

	// Longitude
	public int LongitudeDegrees;
	public int LongitudeMinutes;
	public LongitudeTypeEnum LongitudeType;

	// Time Zone
	public int TimeZoneHour;
	public int TimeZoneMin;

	// Elavation
	public int Elevation;

	public override string ToString() {
		return this.Name;
	}

	public int CompareTo(object o) {
		return this.Name.CompareTo(((Location)o).Name);
	}
}

public class TimesCalculation {
	private DateTime currentDate;
	private Location loc;
	private DaylightSavingsTime dst;
	private TimesCalculationInternal calcInternal;
	private AstronomicalTime sunrise, sunset;

	public TimesCalculation(DateTime currentDate, Location loc, DaylightSavingsTime dst) {
		this.currentDate = currentDate;
		this.loc = loc;
		this.dst = dst;
		this.calcInternal = new TimesCalculationInternal();
		this.sunrise = this.sunset = null;
	}

	/// <summary>
	/// Sunrise and sunset are computed on first request and kept for this instance. A null result
	/// is not kept, so it is requested again on the next call.
	/// </summary>
	public AstronomicalTime GetSunrise() {
		if (sunrise != null) return sunrise;
		sunrise = calcInternal.GetSunsetOrSunrise(currentDate, Occurrence.Sunrise, loc, dst);
		return sunrise;
	}

	public AstronomicalTime GetSunset() {
		if (sunset != null) return sunset;
		sunset = calcInternal.GetSunsetOrSunrise(currentDate, Occurrence.Sunset, loc, dst);
		return sunset;
	}

	/// <summary>
	/// This value is not cached; each call computes it anew.
	/// </summary>
	public AstronomicalTime GetDegreesBelowHorizon(double DegreesBelowHorizon) {
		return calcInternal.GetDegreesBelowHorizon(currentDate, DegreesBelowHorizon, loc);
	}

	/// <summary>
	/// Returns a duration, not a clock time: ProportionalHours twelfths of the span from sunrise to
	/// sunset. Sunrise 6:00 and sunset 18:00 are 720 minutes apart, so 3 gives 180 minutes, which
	/// is 3:00.
	/// </summary>
	public AstronomicalTime GetProportionalHours(double ProportionalHours) {
		if (this.sunrise == null) {
			this.sunrise = calcInternal.GetSunsetOrSunrise(currentDate, Occurrence.Sunrise, loc, dst);
		}
		if (this.sunset == null) {
			this.sunset = calcInternal.GetSunsetOrSunrise(currentDate, Occurrence.Sunset, loc, dst);
		}
		int sunrise = this.sunrise.Hour * 60 + this.sunrise.Minute;
		int sunset = this.sunset.Hour * 60 + this.sunset.Minute;
		int neu = (int)((sunset - sunrise) * ProportionalHours / 12.0);
		return new AstronomicalTime(neu/60, neu%60);
	}
}
