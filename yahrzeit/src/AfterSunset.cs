/*
 * Turns a civil date into a Hebrew day, month and year, moving one day forward when the moment
 * falls after sunset. ConvertYahrzeitData takes that choice from the record's stored flag.
 * GetToday decides it by comparing the time against GetSunset, which asks SunsetTimes for that
 * day's sunset at the location and daylight-saving setting read from SunsetSettings.
 */
using System;
using System.Globalization;
using Yahrzeit;

public class AfterSunset {
	public static void ConvertYahrzeitData(YahrzeitData yahrzeitData, out int hday, out int hmonth, out int hyear) {
		DateTime dt = new DateTime(yahrzeitData.gyear, yahrzeitData.gmonth, yahrzeitData.gday);
		if (yahrzeitData.afterSunset)
			dt += new TimeSpan(24, 0, 0); // Add a day.
		HebrewCalendar hcal = new HebrewCalendar();
		hday = hcal.GetDayOfMonth(dt);
		hmonth = hcal.GetMonth(dt);
		hyear = hcal.GetYear(dt);
	}

	public static PersonalEventDate GetToday() {
		return GetToday(MyDateTime.Now);
	}

	public static PersonalEventDate GetToday(DateTime dtParam) {
		DateTime dt = dtParam;
		if (IsAfterSunset(dt))
			dt += new TimeSpan(24, 0, 0); // Add a day.
		PersonalEventDate ped;
		ped = new PersonalEventDate();
		HebrewCalendar hcal = new HebrewCalendar();
		ped.day = hcal.GetDayOfMonth(dt);
		ped.month = hcal.GetMonth(dt);
		ped.year = hcal.GetYear(dt);
		return ped;
	}

	private static bool IsAfterSunset(DateTime dt) {
		DateTime sunsetDT = GetSunset(dt);
		// A time exactly equal to sunset already counts as after it, so the next Hebrew day begins
		// at that minute.
		return dt.CompareTo(sunsetDT) >= 0;
	}

	public static DateTime GetSunset(DateTime dt) {
		SunsetSettings settings = new SunsetSettings();
		Location location = settings.GetLocation();
		DaylightSavingsTime dst = settings.GetDaylightSavingsTime();
		SunsetTimes sunsetTimes = new SunsetTimes();
		AstronomicalTime sunsetTime = sunsetTimes.GetSunset(dt, location, dst);
		DateTime sunsetDT = new DateTime(dt.Year, dt.Month, dt.Day, sunsetTime.Hour, sunsetTime.Minute, 0);
		return sunsetDT;
	}

}
