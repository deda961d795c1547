using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Represents the custom times added by the user and the functions that make
/// use of them.
/// </summary>
public class JewishShabbatTimesCustomTimes
{
	/// <summary>
	/// Loads the custom times from disk.
	/// </summary>
	/// <returns></returns>
	public static ArrayList Load()
	{
		ArrayList list = new ArrayList();

		// On a missing file or a bad line, the entries read before it are returned.
		StreamReader file = null;
		try
		{
			// Each line has the form name;dd.mm.yyyy;HH:mm;HH:mm, with candle lighting before
			// Havdalah. This must match the format Store writes.
			file = new StreamReader(FullFileName.Get("jewishshabbattimes-customtimes"), Encoding.UTF8);
			string strText;

			while ((strText = file.ReadLine()) != null)
			{
				string[] arrLine = strText.Split(';');

				string locName = arrLine[0];
				string[] arrTokensDate = arrLine[1].Split('.');
				string[] arrTokensCL = arrLine[2].Split(':');
				string[] arrTokensH = arrLine[3].Split(':');

				ShabbatTime time;

				time.locationName = locName;
				// The date is stored as day.month.year, but DateTime takes year, month, day, so
				// the tokens are used in reverse order.
				time.dtDate = new DateTime(Convert.ToInt32(arrTokensDate[2]), Convert.ToInt32(arrTokensDate[1]), Convert.ToInt32(arrTokensDate[0]));
				time.candleLightingHour = Convert.ToInt32(arrTokensCL[0]);
				time.candleLightingMin = Convert.ToInt32(arrTokensCL[1]);
				time.havdalahHour = Convert.ToInt32(arrTokensH[0]);
				time.havdalahMin = Convert.ToInt32(arrTokensH[1]);
				// Loaded entries are all custom. They have no computed times, so the old fields
				// are set to -1.
				time.isCustomTime = true;
				time.oldCandleLightingHour = -1;
				time.oldCandleLightingMin = -1;
				time.oldHavdalahHour = -1;
				time.oldHavdalahMin = -1;

				list.Add(time);
			}
		}
		catch
		{
		}
		finally
		{
			if (file != null)
				file.Close();
		}

		return list;
	}

	/// <summary>
	/// Stores the custom times to disk.
	/// </summary>
	/// <param name="list">a list of ShabbatTime objects</param>
	public static void Store(ArrayList list)
	{
		// Overwrites the whole file. Hours and minutes are zero-padded to two digits, so hour 7
		// and minute 5 are written as "07:05".
		StreamWriter file = new StreamWriter(FullFileName.Get("jewishshabbattimes-customtimes"), false, Encoding.UTF8);

		foreach (ShabbatTime time in list)
		{
			// A location name must not contain ';', since Load splits each line on it.
			file.WriteLine(time.locationName + ";" + time.dtDate.Day.ToString("D2") + "." + time.dtDate.Month.ToString("D2") + "." + time.dtDate.Year + ";" +
				time.candleLightingHour.ToString("D2") + ":" + time.candleLightingMin.ToString("D2") + ";" + time.havdalahHour.ToString("D2") + ":" + time.havdalahMin.ToString("D2"));
		}

		file.Close();
	}

	/// <summary>
	/// Calculates the live Shabbat times for a specified date range,
	/// inclusive.
	/// </summary>
	/// <param name="dtStart">beginning date of range (date only, not time)</param>
	/// <param name="dtEnd">ending date of range (date only, not time)</param>
	/// <returns>a list of ShabbatTime objects for each Friday</returns>
	public static ArrayList CalculateLiveShabbatTimes(DateTime dtStart, DateTime dtEnd)
	{
		JewishShabbatTimesSettings settings = new JewishShabbatTimesSettings();
		Location loc = settings.GetLocation();
		DaylightSavingsTime ds = settings.GetDaylightSavingsTime();

		ShabbatTimesAlgorithm algorithm = new ShabbatTimesAlgorithm();
		algorithm.MinutesBeforeSunset = settings.GetCandleLightingMin();
		// For any other Havdalah type, the algorithm keeps its own defaults.
		switch (settings.GetHavdalahType())
		{
			case JewishShabbatTimesSettings.HavdalahType.Minutes:
				algorithm.HavdalahType = HavdalahTypeEnum.Minutes;
				algorithm.MinutesAfterSunset = settings.GetHavdalahMin();
				break;
			case JewishShabbatTimesSettings.HavdalahType.DegreesAndMinutes:
				algorithm.HavdalahType = HavdalahTypeEnum.DegreesBelowHorizon;
				algorithm.MinutesAfterSunset = settings.GetHavdalahMin();
				algorithm.DegreesBelowHorizonAfterSunset = ShabbatTimes.StringToDouble(settings.GetHavdalahDeg());
				break;
		}

		ShabbatTimes times = new ShabbatTimes(algorithm, true);

		// -----------------

		ArrayList list = new ArrayList();

		// Steps one day at a time, and only Fridays inside the inclusive range produce entries. If
		// the end is before the start, the list is empty.
		for (DateTime date = dtStart; date <= dtEnd; date = date.Add(new TimeSpan(24, 0, 0)))
		{
			if (date.DayOfWeek == DayOfWeek.Friday)
			{
				AstronomicalTime candleLighting = times.GetCandleLighting(date, loc, ds);
				// Havdalah is computed for the day after the Friday.
				AstronomicalTime havdalah = times.GetHavdalah(date.Add(new TimeSpan(24, 0, 0)), loc, ds);

				ShabbatTime tm;

				tm.locationName = loc.Name;
				tm.dtDate = date;
				tm.candleLightingHour = candleLighting.Hour;
				tm.candleLightingMin = candleLighting.Minute;
				tm.havdalahHour = havdalah.Hour;
				tm.havdalahMin = havdalah.Minute;
				// Computed entries copy their times into the old fields as well, so those fields
				// start equal to the current ones.
				tm.isCustomTime = false;
				tm.oldCandleLightingHour = candleLighting.Hour;
				tm.oldCandleLightingMin = candleLighting.Minute;
				tm.oldHavdalahHour = havdalah.Hour;
				tm.oldHavdalahMin = havdalah.Minute;

				list.Add(tm);
			}
		}

		return list;
	}

	/// <summary>
	/// This function looks through the list (from the 'custom' array) for a Shabbat time of the
	/// given location that matches the current date: the Friday itself gives the candle lighting
	/// time, the day after it gives the Havdalah time.
	/// </summary>
	/// <param name="locationName">name of location</param>
	/// <param name="list">from the custom list</param>
	/// <param name="dtCurrent">current date + time</param>
	/// <param name="hour">the value of the candle lighting time or havdalah time, if there's a match</param>
	/// <param name="min">the value of the candle lighting time or havdalah time, if there's a match</param>
	/// <returns>true if there's a custom time that matches the specified date; false otherwise</returns>
	public static bool GetCustomShabbatTime(string locationName, ArrayList list, DateTime dtCurrent, out int hour, out int min)
	{
		// Both outputs stay -1 when nothing matches.
		hour = -1;
		min = -1;

		// A Havdalah entry is stored under its Friday, so Havdalah matches the date one day before
		// dtCurrent.
		DateTime dayBefore = dtCurrent.Subtract(new TimeSpan(24, 0, 0));

		foreach (ShabbatTime time in list)
		{
			// Only day, month and year are compared, so the time of day is ignored. The first
			// entry in list order that matches either way wins.
			if (locationName == time.locationName && dtCurrent.Day == time.dtDate.Day && dtCurrent.Month == time.dtDate.Month && dtCurrent.Year == time.dtDate.Year)
			{
				// current Friday: candle lighting
				hour = time.candleLightingHour;
				min = time.candleLightingMin;
				return true;
			}

			if (locationName == time.locationName && dayBefore.Day == time.dtDate.Day && dayBefore.Month == time.dtDate.Month && dayBefore.Year == time.dtDate.Year)
			{
				// day after Friday: Havdalah
				hour = time.havdalahHour;
				min = time.havdalahMin;
				return true;
			}
		}

		return false;
	}

	// --------------------

	public struct ShabbatTime
	{
		/// <summary>
		/// ShabbatTime is a struct, so entries taken from a list are copies. Changing a copy does
		/// not change the list until it is stored back.
		/// </summary>
		public string locationName;
		public DateTime dtDate;
		public int candleLightingHour;
		public int candleLightingMin;
		public int havdalahHour;
		public int havdalahMin;
		public bool isCustomTime;
		public int oldCandleLightingHour;
		public int oldCandleLightingMin;
		public int oldHavdalahHour;
		public int oldHavdalahMin;

		public string ToStringDebug()
		{
			StringBuilder buffer = new StringBuilder();

			buffer.Append("Location=" + locationName);
			buffer.Append(", Date=" + dtDate.ToString("d"));
			buffer.Append(", CandleLighting=" + String.Format("{0:HH:mm}", new DateTime(2000, 1, 1, candleLightingHour, candleLightingMin, 0)));
			buffer.Append(", Havdalah=" + String.Format("{0:HH:mm}", new DateTime(2000, 1, 1, havdalahHour, havdalahMin, 0)));
			buffer.Append(", CustomTime=" + isCustomTime);

			// Entries read by Load have no computed times, and their old fields are -1.
			if (isCustomTime && oldCandleLightingHour != -1)
			{
				buffer.Append(", OldCandleLighting=" + String.Format("{0:HH:mm}", new DateTime(2000, 1, 1, oldCandleLightingHour, oldCandleLightingMin, 0)));
				buffer.Append(", OldHavdalah=" + String.Format("{0:HH:mm}", new DateTime(2000, 1, 1, oldHavdalahHour, oldHavdalahMin, 0)));
			}

			return buffer.ToString();
		}
	}
}
