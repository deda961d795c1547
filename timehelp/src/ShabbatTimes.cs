/*
 * Computes candle-lighting and Havdalah clock times from a location's sunset and the offsets in
 * ShabbatTimesAlgorithm, unless a stored custom time exists for that location and date. Custom
 * times are loaded once per ShabbatTimes instance.
 */
using System;
using System.Collections;
using System.Globalization;

public class ShabbatTimesAlgorithm {
	public int MinutesBeforeSunset;
	
	public HavdalahTypeEnum HavdalahType;
	public int MinutesAfterSunset;
	public double DegreesBelowHorizonAfterSunset;
}

public class ShabbatTimes {
	private ArrayList customTimes;
	private ShabbatTimesAlgorithm algorithm;

	public ShabbatTimes(ShabbatTimesAlgorithm algorithm) : this(algorithm, false) {
	}

	/// <summary>
	/// withoutCustom empties the loaded list, so only calculated times are returned.
	/// </summary>
	public ShabbatTimes(ShabbatTimesAlgorithm algorithm, bool withoutCustom) {
		this.algorithm = algorithm;
		customTimes = JewishShabbatTimesCustomTimes.Load();
		if (withoutCustom) customTimes.Clear();
	}

	public AstronomicalTime GetCandleLighting(DateTime currentDate, Location loc, DaylightSavingsTime dst) {
		int customOut, customIn;
		// A custom entry for this location name and date takes precedence; its two values become
		// the hour and the minute.
		if (JewishShabbatTimesCustomTimes.GetCustomShabbatTime(loc.Name, customTimes, currentDate, out customOut, out customIn)) return new AstronomicalTime(customOut, customIn);

		TimesCalculation calc = new TimesCalculation(currentDate, loc, dst);
		AstronomicalTime sunset = calc.GetSunset();
		// For example, sunset 19:40 with MinutesBeforeSunset 18 gives 19:22.
		if (sunset != null) return (sunset - algorithm.MinutesBeforeSunset); else return null;
	}

	public AstronomicalTime GetHavdalah(DateTime currentDate, Location loc, DaylightSavingsTime dst) {
		int customOut, customIn;
		if (JewishShabbatTimesCustomTimes.GetCustomShabbatTime(loc.Name, customTimes, currentDate, out customOut, out customIn)) return new AstronomicalTime(customOut, customIn);

		TimesCalculation calc = new TimesCalculation(currentDate, loc, dst);
		AstronomicalTime sunset = calc.GetSunset();
		if (sunset != null) {
			switch (algorithm.HavdalahType) {
				case HavdalahTypeEnum.Minutes:
					return sunset + algorithm.MinutesAfterSunset;
				case HavdalahTypeEnum.DegreesBelowHorizon:
					// Degrees mode adds the degree-based time and then MinutesAfterSunset to
					// sunset, and folds hours past 24 back. It returns null when either part
					// cannot be computed.
					AstronomicalTime timeBelowHorizon = calc.GetDegreesBelowHorizon(algorithm.DegreesBelowHorizonAfterSunset);
					if (timeBelowHorizon != null) {
						AstronomicalTime time = sunset + timeBelowHorizon + algorithm.MinutesAfterSunset;
						while (time.Hour >= 24) time.Hour -= 24;
						return time;
					}
					break;
			}
		}

		return null;
	}

	/// <summary>
	/// Parses with '.' as decimal separator whatever the system culture, so "8.5" gives 8.5.
	/// </summary>
	public static double StringToDouble(string value) {
		NumberFormatInfo numFormat = new NumberFormatInfo(); 
		numFormat.NumberDecimalSeparator = "."; 
		numFormat.NumberGroupSeparator = ""; 
		return Convert.ToDouble(value, numFormat);
	}
}
