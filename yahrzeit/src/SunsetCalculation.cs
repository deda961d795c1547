/*
 * Computes sunrise, sunset and derived times for one date and place through
 * TimesCalculationInternal. Sunrise and sunset are cached after the first request, so later calls,
 * including proportional hours, reuse them.
 */
using System;

public class SunsetCalculation {
	private DateTime currentDate;
	private Location loc;
	private DaylightSavingsTime dst;
	private TimesCalculationInternal calcInternal;
	private AstronomicalTime sunrise, sunset;

	public SunsetCalculation(DateTime currentDate, Location loc, DaylightSavingsTime dst) {
		this.currentDate = currentDate;
		this.loc = loc;
		this.dst = dst;
		calcInternal = new TimesCalculationInternal();
		sunrise = sunset = null;
	}

	public AstronomicalTime GetSunrise() {
		if (sunrise != null)
			return sunrise;
		sunrise = calcInternal.GetSunsetOrSunrise(currentDate, Occurrence.Sunrise, loc, dst);
		return sunrise;
	}

	public AstronomicalTime GetSunset() {
		if (sunset != null)
			return sunset;
		sunset = calcInternal.GetSunsetOrSunrise(currentDate, Occurrence.Sunset, loc, dst);
		return sunset;
	}

	/// <summary>
	/// Not cached, and it passes no daylight-saving setting to the calculation.
	/// </summary>
	public AstronomicalTime GetDegreesBelowHorizon(double DegreesBelowHorizon) {
		return calcInternal.GetDegreesBelowHorizon(currentDate, DegreesBelowHorizon, loc);
	}

	public AstronomicalTime GetProportionalHours(double ProportionalHours) {
		if (sunrise == null)
			sunrise = calcInternal.GetSunsetOrSunrise(currentDate, Occurrence.Sunrise, loc, dst);
		if (sunset == null)
			sunset = calcInternal.GetSunsetOrSunrise(currentDate, Occurrence.Sunset, loc, dst);
		int sunriseMinutes = sunrise.Hour * 60 + sunrise.Minute;
		int sunsetMinutes = sunset.Hour * 60 + sunset.Minute;
		// Proportional hours are twelfths of daylight: with sunrise 06:00 and sunset 18:30 (750
		// minutes), 3 proportional hours give 187 minutes, returned as 3:07.
		int result = (int)((sunsetMinutes - sunriseMinutes) * ProportionalHours / 12.0);
		return new AstronomicalTime(result / 60, result % 60);
	}
}
