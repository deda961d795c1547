/*
 * Holds AstronomicalTime, an hour-and-minute pair with minute arithmetic and HH:mm text. Also
 * holds SunsetTimes, which gets a date's sunset by building a fresh SunsetCalculation and parses
 * decimal text with a dot separator whatever the system culture.
 */
using System;
using System.Globalization;

public class AstronomicalTime {
	public int Hour;
	public int Minute;

	public AstronomicalTime(int Hour, int Minute) {
		this.Hour = Hour;
		this.Minute = Minute;
	}

	public AstronomicalTime Copy() {
		return new AstronomicalTime(Hour, Minute);
	}

	public static AstronomicalTime operator +(AstronomicalTime t1, AstronomicalTime t2) {
		int minutes1 = t1.Hour * 60 + t1.Minute;
		int minutes2 = t2.Hour * 60 + t2.Minute;
		int result = minutes1 + minutes2;
		// Hours are not wrapped at 24: 20:30 plus 05:00 gives Hour 25, Minute 30.
		return new AstronomicalTime(result / 60, result % 60);
	}

	public static AstronomicalTime operator +(AstronomicalTime t, int minutes) {
		int total = t.Hour * 60 + t.Minute;
		int next = total + minutes;
		return new AstronomicalTime(next / 60, next % 60);
	}

	public static AstronomicalTime operator -(AstronomicalTime t1, AstronomicalTime t2) {
		int minutes1 = t1.Hour * 60 + t1.Minute;
		int minutes2 = t2.Hour * 60 + t2.Minute;
		// Division truncates toward zero, so a negative difference makes the fields negative:
		// 05:10 minus 05:50 is -40 minutes, giving Hour 0, Minute -40.
		int result = minutes1 - minutes2;
		return new AstronomicalTime(result / 60, result % 60);
	}

	public static AstronomicalTime operator -(AstronomicalTime t, int minutes) {
		int total = t.Hour * 60 + t.Minute;
		int next = total - minutes;
		return new AstronomicalTime(next / 60, next % 60);
	}

	public override string ToString() {
		string hourStr = Convert.ToString(Hour);
		if (hourStr.Length == 1) hourStr = "0" + hourStr;
		string minuteStr = Convert.ToString(Minute);
		if (minuteStr.Length == 1) minuteStr = "0" + minuteStr;
		return hourStr + ":" + minuteStr;
	}
}

public class SunsetTimes {
	public AstronomicalTime GetSunset(DateTime currentDate, Location loc, DaylightSavingsTime dst) {
		SunsetCalculation sunsetCalc = new SunsetCalculation(currentDate, loc, dst);
		AstronomicalTime t = sunsetCalc.GetSunset();
		if (t != null)
			return t;
		else
			return null;
	}
	public static double StringToDouble(string value) {
		NumberFormatInfo numberFormat = new NumberFormatInfo();
		// A fixed dot separator makes text such as 31.78 parse the same under any system culture.
		numberFormat.NumberDecimalSeparator = ".";
		numberFormat.NumberGroupSeparator = "";
		return Convert.ToDouble(value, numberFormat);
	}
}
