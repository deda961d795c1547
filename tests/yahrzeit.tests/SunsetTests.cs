/*
 * Tests sunrise and sunset calculations, summer time handling, places without a sunset and the
 * turn of the Hebrew day at sunset. SunsetSettings defaults to New York, NY, and each test runs in
 * a fresh TestFolder, so a location or summer time setting stored by one test cannot reach
 * another. A DaylightSavingsTime built without a rule adds no summer hour, and the results are
 * compared as HH:mm strings or by their hour.
 */
using System;
using System.Collections;
using Xunit;
using Yahrzeit;

public class SunsetTests : IDisposable
{
	private TestFolder folder = new TestFolder();
	public void Dispose() { folder.Dispose(); }

	/// <summary>
	/// Looks up a built-in location by name and returns null when none matches.
	/// </summary>
	private static Location Builtin(string name)
	{
		foreach (Location l in new SunsetSettings().ReadBuiltinLocations())
			if (l.Name == name)
				return l;
		return null;
	}

	[Fact]
	public void SunriseAndSunsetOfKnownPlaces()
	{
		Location ny = new SunsetSettings().GetLocation();
		Assert.Equal("New York, NY", ny.Name);
		// The empty DaylightSavingsTime adds no summer hour.
		SunsetCalculation winter = new SunsetCalculation(new DateTime(2026, 12, 13), ny, new DaylightSavingsTime());
		Assert.Equal("07:11", winter.GetSunrise().ToString());
		Assert.Equal("16:29", winter.GetSunset().ToString());

		// Jerusalem is north and east, Sydney south: 21 June without summer time.
		Assert.Equal("18:48", new SunsetTimes().GetSunset(new DateTime(2026, 6, 21), Builtin("Jerusalem"), new DaylightSavingsTime()).ToString());
		Assert.Equal("16:54", new SunsetTimes().GetSunset(new DateTime(2026, 6, 21), Builtin("Sydney"), new DaylightSavingsTime()).ToString());
	}

	[Fact]
	public void SummerTimeMovesTheSunsetByAnHour()
	{
		// The default rule: from the last Sunday of March to the last Sunday of October.
		SunsetSettings settings = new SunsetSettings();
		DaylightSavingsTime dst = settings.GetDaylightSavingsTime();
		Location ny = settings.GetLocation();
		// 21 June falls inside the default rule's summer period, so the summer hour is already in
		// 20:31.
		Assert.Equal("20:31", new SunsetTimes().GetSunset(new DateTime(2026, 6, 21), ny, dst).ToString());
		// 29 March 2026 is the last Sunday of March, 25 October 2026 that of October: the first
		// day is summer time, the last one is not.
		DaylightSavingsTime none = new DaylightSavingsTime();
		// Each triple gives the month, the day and the hours summer time adds on that date.
		foreach (int[] d in new int[][] { new int[] { 3, 28, 0 }, new int[] { 3, 29, 1 }, new int[] { 10, 24, 1 }, new int[] { 10, 25, 0 } })
		{
			DateTime date = new DateTime(2026, d[0], d[1]);
			Assert.Equal(new SunsetTimes().GetSunset(date, ny, none).Hour + d[2], new SunsetTimes().GetSunset(date, ny, dst).Hour);
		}
	}

	[Fact]
	public void NoSunsetAndDegreesBelowTheHorizon()
	{
		Location north = new Location();
		north.Name = "North";
		north.LatitudeDegrees = 80;
		north.LatitudeType = LatitudeTypeEnum.North;
		north.LongitudeType = LongitudeTypeEnum.East;
		// At 80°N the sun does not set on 13 December, and GetSunset returns null.
		Assert.Null(new SunsetTimes().GetSunset(new DateTime(2026, 12, 13), north, new DaylightSavingsTime()));
		// In June at 80°N the sun never goes 8.5 degrees below the horizon, so the result is null.
		Assert.Null(new SunsetCalculation(new DateTime(2026, 6, 21), north, new DaylightSavingsTime()).GetDegreesBelowHorizon(8.5));

		Location ny = new SunsetSettings().GetLocation();
		// GetDegreesBelowHorizon returns a span after sunset, not a clock time: 45 minutes in New
		// York.
		AstronomicalTime span = new SunsetCalculation(new DateTime(2026, 12, 13), ny, new DaylightSavingsTime()).GetDegreesBelowHorizon(8.5);
		Assert.Equal(0, span.Hour);
		Assert.Equal(45, span.Minute);
	}

	[Fact]
	public void TheHebrewDayTurnsAtSunset()
	{
		// Sunset in New York on 13 December 2026 is at 16:29.
		Assert.Equal(new PersonalEventDate(3, 4, 5787), AfterSunset.GetToday(new DateTime(2026, 12, 13, 16, 28, 59)));
		// From 16:29:00 the day is already 4 Tevet; one second earlier it is still 3 Tevet.
		Assert.Equal(new PersonalEventDate(4, 4, 5787), AfterSunset.GetToday(new DateTime(2026, 12, 13, 16, 29, 0)));
	}

	[Fact]
	public void ChosenLocationAndItsSummerTimeAreStored()
	{
		SunsetCustomLocations custom = new SunsetCustomLocations();
		Location home = new Location();
		home.Name = "Home";
		home.LatitudeDegrees = 31;
		home.LatitudeMinutes = 47;
		home.LatitudeType = LatitudeTypeEnum.North;
		home.LongitudeDegrees = 35;
		home.LongitudeMinutes = 13;
		home.LongitudeType = LongitudeTypeEnum.East;
		home.TimeZoneHour = 2;
		// Home at 31°47' N, 35°13' E and UTC+2 is stored with summer time switched off.
		custom.Add(home);
		custom.Write();
		SunsetSettings settings = new SunsetSettings();
		settings.SetLocationName("Home");
		settings.SetDSTConsidered(false);
		settings.Store();

		SunsetSettings loaded = new SunsetSettings();
		Assert.Equal("Home", loaded.GetLocation().Name);
		Assert.False(loaded.IsDSTConsidered());
		// The board's day now turns at the sunset of Home, 16:36 on 13 December 2026.
		Assert.Equal(new DateTime(2026, 12, 13, 16, 36, 0), AfterSunset.GetSunset(new DateTime(2026, 12, 13, 12, 0, 0)));
	}
}
