/*
 * Tests the Shabbat times generator together with its settings, custom locations, custom times and
 * summer time rules, each test in a fresh TestFolder. Settings, custom locations and custom times
 * are stored to files before Generate builds the TimeHelp that reads them. The rows are then read
 * back from the tab-separated schedule file and keyed by date. CANDLE and HAVDALAH are text
 * layouts with empty text whose Type names the time that fills them. TimesCalculation and
 * DaylightSavingsTime are also checked directly with known New York values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class ShabbatTests : IDisposable
{
	private TestFolder folder = new TestFolder();
	public void Dispose() { folder.Dispose(); }

	private const string FONT = "&Font=FONT:NAME#Arial|SIZE#16|BOLD#0|ITALIC#0|UNDERLINE#0|STRIKEOUT#0&Color=COLOR:0/0/0";
	private const string CANDLE = "X=INT:10&Y=INT:10&Text=STR:" + FONT + "&Type=STR:candlelighting&ObjType=STR:Text";
	private const string HAVDALAH = "X=INT:10&Y=INT:10&Text=STR:" + FONT + "&Type=STR:havdalah&ObjType=STR:Text";

	/// <summary>
	/// A custom location at 40°43' N, 74°0' W with a UTC offset of -5 hours.
	/// </summary>
	private static Location Home()
	{
		Location home = new Location();
		home.Name = "Home";
		home.LatitudeDegrees = 40;
		home.LatitudeMinutes = 43;
		home.LatitudeType = LatitudeTypeEnum.North;
		home.LongitudeDegrees = 74;
		home.LongitudeMinutes = 0;
		home.LongitudeType = LongitudeTypeEnum.West;
		home.TimeZoneHour = -5;
		return home;
	}

	/// <summary>
	/// Generates January 2027 and returns the rows of the schedule file: date, then time, name
	/// and digital layout.
	/// </summary>
	private static Dictionary<string, string[]> Generate()
	{
		TimeHelp timeHelp = new TimeHelp();
		// January 2027 is generated with CANDLE and HAVDALAH as the layouts of the candle lighting
		// and havdalah rows.
		JewishShabbatTimesGenerate.Generate(timeHelp, null, new DateTime(2027, 1, 1), new DateTime(2027, 1, 31), "", CANDLE, "", HAVDALAH);
		Dictionary<string, string[]> rows = new Dictionary<string, string[]>();
		foreach (string line in File.ReadAllLines("timehelp-schedule"))
		{
			string[] values = line.Split('\t');
			// Columns 2, 3 and 7 hold time, name and digital layout; the date in column 1 is the
			// key, so a later row for the same date would replace an earlier one.
			rows[values[1]] = new string[] { values[2], values[3], values[7] };
		}
		return rows;
	}

	[Fact]
	public void FridayAndSaturdayRowsForACustomLocation()
	{
		// The location must be written and the settings stored before Generate constructs the
		// TimeHelp that reads them.
		JewishCustomLocations custom = new JewishCustomLocations();
		custom.Add(Home());
		custom.Write();
		JewishShabbatTimesSettings settings = new JewishShabbatTimesSettings();
		settings.SetLocationName("Home");
		settings.Store();

		Dictionary<string, string[]> rows = Generate();

		// Fridays and Saturdays of January 2027: 1, 2, 8, 9, 15, 16, 22, 23, 29, 30.
		Assert.Equal(10, rows.Count);
		// Sunset in New York: 16:39 on 1 January, 16:40 on 2 January 2027.
		Assert.Equal(new string[] { "16:21", "Candle lighting" }, new string[] { rows["1.1.2027"][0], rows["1.1.2027"][1] });
		// 16:21 is 18 minutes before the 16:39 sunset, and the layout's empty Text is filled with
		// that time.
		Assert.Contains("Text=STR:16%003A21&", rows["1.1.2027"][2]);
		// Saturday's havdalah at 17:25 is 45 minutes after the 16:40 sunset.
		Assert.Equal(new string[] { "17:25", "Havdalah" }, new string[] { rows["2.1.2027"][0], rows["2.1.2027"][1] });
		Assert.Contains("Text=STR:17%003A25&", rows["2.1.2027"][2]);
	}

	[Fact]
	public void SunsetOfAKnownPlace()
	{
		// An empty DaylightSavingsTime adds no summer hour, so these are standard-time values.
		TimesCalculation calc = new TimesCalculation(new DateTime(2027, 1, 1), Home(), new DaylightSavingsTime());
		// ToString gives the time as HH:mm.
		Assert.Equal("16:39", calc.GetSunset().ToString());
		Assert.Equal("07:20", calc.GetSunrise().ToString());
	}

	[Fact]
	public void HavdalahByDegreesBelowTheHorizon()
	{
		JewishShabbatTimesSettings settings = new JewishShabbatTimesSettings();
		// The degrees mode times havdalah by the sun reaching 8.5 degrees below the horizon, plus
		// the stored minutes.
		settings.SetHavdalahType(JewishShabbatTimesSettings.HavdalahType.DegreesAndMinutes);
		settings.SetHavdalahDeg("8.5");
		settings.SetHavdalahMin(5);
		// Store writes the settings before Generate's TimeHelp reads them; with no custom location
		// chosen the default applies.
		settings.Store();

		// New York, NY, the default: sunset 16:40 plus 45 minutes to 8.5 degrees plus 5.
		Assert.Equal("17:30", Generate()["2.1.2027"][0]);
	}

	[Fact]
	public void ACustomTimeReplacesTheComputedOne()
	{
		// A custom entry for Friday 8 January 2027 at the default location sets both times; its
		// havdalah lands on the next day, 9 January.
		JewishShabbatTimesCustomTimes.ShabbatTime time = new JewishShabbatTimesCustomTimes.ShabbatTime();
		time.locationName = "New York, NY";
		time.dtDate = new DateTime(2027, 1, 8);
		time.candleLightingHour = 16;
		time.candleLightingMin = 5;
		time.havdalahHour = 17;
		time.havdalahMin = 50;
		// The list is stored before Generate, which reads it.
		JewishShabbatTimesCustomTimes.Store(new ArrayList(new object[] { time }));

		Dictionary<string, string[]> rows = Generate();
		Assert.Equal("16:05", rows["8.1.2027"][0]);
		Assert.Equal("17:50", rows["9.1.2027"][0]);
		// 1 January has no custom entry and keeps its computed 16:21.
		Assert.Equal("16:21", rows["1.1.2027"][0]);

		// The live times leave the custom ones out.
		ArrayList live = JewishShabbatTimesCustomTimes.CalculateLiveShabbatTimes(new DateTime(2027, 1, 1), new DateTime(2027, 1, 14));
		// Two Fridays fall between 1 and 14 January: the 1st and the 8th.
		Assert.Equal(2, live.Count);
		JewishShabbatTimesCustomTimes.ShabbatTime second = (JewishShabbatTimesCustomTimes.ShabbatTime)live[1];
		Assert.Equal(new DateTime(2027, 1, 8), second.dtDate);
		// The live value for 8 January is computed, not the stored minute 5.
		Assert.NotEqual(5, second.candleLightingMin);
	}

	[Fact]
	public void SummerTimeStartsAndEnds()
	{
		// The US rule starts on the second Sunday of March and ends on the first Sunday of
		// November; in 2026 those are 8 March and 1 November.
		DaylightSavingsRule us = new DaylightSavingsRule();
		us.beginMethod = DaylightSavingsMethod.Common;
		us.StartWeekno = 2;
		us.StartWeekday = DayOfWeek.Sunday;
		us.StartMonth = 3;
		us.endMethod = DaylightSavingsMethod.Common;
		us.EndWeekno = 1;
		us.EndWeekday = DayOfWeek.Sunday;
		us.EndMonth = 11;
		DaylightSavingsTime dst = new DaylightSavingsTime(us);
		AstronomicalTime noon = new AstronomicalTime(12, 0);
		// 2026: from Sunday 8 March to Sunday 1 November.
		Assert.Equal(12, dst.Adjust(new DateTime(2026, 3, 7), noon).Hour);
		Assert.Equal(13, dst.Adjust(new DateTime(2026, 3, 8), noon).Hour);
		Assert.Equal(13, dst.Adjust(new DateTime(2026, 10, 31), noon).Hour);
		// 1 November reads 12 again, so the end day itself is standard time.
		Assert.Equal(12, dst.Adjust(new DateTime(2026, 11, 1), noon).Hour);

		// Israel: the Friday before 2 April, to the Sunday before Yom Kippur (21 September 2026).
		DaylightSavingsRule israel = new DaylightSavingsRule();
		israel.beginMethod = DaylightSavingsMethod.Israel;
		// Last with Friday and StartDay 2 in April picks the last Friday before 2 April, 27 March
		// 2026; the end is given only as a weekday, Sunday.
		israel.StartWeekno = DaylightSavingsRule.Last;
		israel.StartWeekday = DayOfWeek.Friday;
		israel.StartDay = 2;
		israel.StartMonth = 4;
		israel.endMethod = DaylightSavingsMethod.Israel;
		israel.EndWeekday = DayOfWeek.Sunday;
		dst = new DaylightSavingsTime(israel);
		Assert.Equal(12, dst.Adjust(new DateTime(2026, 3, 26), noon).Hour);
		Assert.Equal(13, dst.Adjust(new DateTime(2026, 3, 27), noon).Hour);
		Assert.Equal(13, dst.Adjust(new DateTime(2026, 9, 19), noon).Hour);
		// 20 September, that Sunday itself, is already standard time.
		Assert.Equal(12, dst.Adjust(new DateTime(2026, 9, 20), noon).Hour);
	}

	[Fact]
	public void SettingsAndCustomLocationsSurviveARestart()
	{
		// Modify replaces Home with Office, half an hour further in time zone, so one custom
		// location remains.
		JewishCustomLocations custom = new JewishCustomLocations();
		custom.Add(Home());
		Location renamed = Home();
		renamed.Name = "Office";
		renamed.TimeZoneMin = 30;
		custom.Modify(Home(), renamed);
		custom.Write();
		JewishShabbatTimesSettings settings = new JewishShabbatTimesSettings();
		settings.SetLocationName("Office");
		settings.SetCandleLightingMin(40);
		settings.SetHavdalahType(JewishShabbatTimesSettings.HavdalahType.DegreesAndMinutes);
		// The degree value is stored and read back as the string 7.083.
		settings.SetHavdalahDeg("7.083");
		settings.SetHavdalahMin(3);
		settings.SetDSTStartType(JewishShabbatTimesSettings.DSTType.Israel);
		settings.SetDSTStartDay(2);
		settings.SetDSTStartMonth(4);
		settings.SetDSTEndType(JewishShabbatTimesSettings.DSTType.Israel);
		settings.Store();

		// A new settings object reads the stored file, and GetLocation resolves Office through the
		// custom locations.
		JewishShabbatTimesSettings loaded = new JewishShabbatTimesSettings();
		Assert.Equal(40, loaded.GetCandleLightingMin());
		Assert.Equal(JewishShabbatTimesSettings.HavdalahType.DegreesAndMinutes, loaded.GetHavdalahType());
		Assert.Equal("7.083", loaded.GetHavdalahDeg());
		Assert.Equal(3, loaded.GetHavdalahMin());
		Assert.Equal(JewishShabbatTimesSettings.DSTType.Israel, loaded.GetDSTEndType());
		Assert.Equal(2, loaded.GetDSTStartDay());
		Location location = loaded.GetLocation();
		Assert.Equal("Office", location.Name);
		Assert.Equal(30, location.TimeZoneMin);
		// Single proves that Modify replaced the entry rather than adding one.
		Assert.Single(new JewishCustomLocations().Read());
	}
}
