using System;

/// <summary>
/// Sunrise and sunset by the sunrise equation of the almanac (the one NOAA and the US Naval
/// Observatory publish), with the zenith at 90 degrees 50 minutes. Both programs compile this
/// file: SunsetCalculation in yahrzeit.exe and TimesCalculation in timehelp.exe call it.
/// </summary>
class TimesCalculationInternal {
	private const double ZENITH_SUNRISE_SUNSET = 90.0 + 50.0 / 60.0;

	/// <summary>
	/// The local clock time of sunrise or sunset on date, in the time zone of loc and moved by
	/// dst; null where the sun does not rise or set that day.
	/// </summary>
	public AstronomicalTime GetSunsetOrSunrise(DateTime date, Occurrence occurrence, Location loc, DaylightSavingsTime dst) {
		double? ut = GetUniversalTime(date, occurrence == Occurrence.Sunrise, ZENITH_SUNRISE_SUNSET, loc);
		if (ut == null)
			return null;
		int minutes = (int)Math.Round((ut.Value + GetTimeZoneHours(loc)) * 60.0);
		// Brings the time back into the day: 25:10 becomes 1:10, -0:20 becomes 23:40.
		minutes = ((minutes % 1440) + 1440) % 1440;
		return dst.Adjust(date, new AstronomicalTime(minutes / 60, minutes % 60));
	}

	/// <summary>
	/// The span from sunset until the sun is degrees below the horizon; null where the sun does
	/// not set or never gets that low.
	/// </summary>
	public AstronomicalTime GetDegreesBelowHorizon(DateTime date, double degrees, Location loc) {
		double? sunset = GetUniversalTime(date, false, ZENITH_SUNRISE_SUNSET, loc);
		double? below = GetUniversalTime(date, false, 90.0 + degrees, loc);
		if (sunset == null || below == null)
			return null;
		double span = below.Value - sunset.Value;
		if (span < 0)
			span += 24.0;
		int minutes = (int)Math.Round(span * 60.0);
		return new AstronomicalTime(minutes / 60, minutes % 60);
	}

	/// <summary>
	/// Hours east of Greenwich; a negative hour takes its minutes negative too: -3 and 30 give
	/// -3.5.
	/// </summary>
	private static double GetTimeZoneHours(Location loc) {
		double minutes = loc.TimeZoneMin / 60.0;
		return loc.TimeZoneHour < 0 ? loc.TimeZoneHour - minutes : loc.TimeZoneHour + minutes;
	}

	/// <summary>
	/// Universal time in hours (0 to 24) when the sun reaches zenith degrees on date, rising or
	/// setting; null where it never does that day.
	/// </summary>
	private static double? GetUniversalTime(DateTime date, bool rising, double zenith, Location loc) {
		// West and South are negative.
		double latitude = (loc.LatitudeDegrees + loc.LatitudeMinutes / 60.0) * (loc.LatitudeType == LatitudeTypeEnum.South ? -1 : 1);
		double longitude = (loc.LongitudeDegrees + loc.LongitudeMinutes / 60.0) * (loc.LongitudeType == LongitudeTypeEnum.West ? -1 : 1);

		double lngHour = longitude / 15.0;
		double t = date.DayOfYear + ((rising ? 6.0 : 18.0) - lngHour) / 24.0;

		// The sun's mean anomaly and true longitude.
		double m = 0.9856 * t - 3.289;
		double l = Normalize(m + 1.916 * Sin(m) + 0.020 * Sin(2 * m) + 282.634, 360.0);

		// Right ascension, in the same quadrant as l, in hours.
		double ra = Normalize(Atan(0.91764 * Tan(l)), 360.0);
		ra += Math.Floor(l / 90.0) * 90.0 - Math.Floor(ra / 90.0) * 90.0;
		ra /= 15.0;

		double sinDec = 0.39782 * Sin(l);
		double cosDec = Math.Cos(Math.Asin(sinDec));

		double cosH = (Cos(zenith) - sinDec * Sin(latitude)) / (cosDec * Cos(latitude));
		if (cosH > 1.0 || cosH < -1.0)
			return null;

		double h = Acos(cosH);
		if (rising)
			h = 360.0 - h;
		h /= 15.0;

		double localMeanTime = h + ra - 0.06571 * t - 6.622;
		return Normalize(localMeanTime - lngHour, 24.0);
	}

	private static double Normalize(double value, double range) {
		return ((value % range) + range) % range;
	}

	private static double Sin(double deg) { return Math.Sin(deg * Math.PI / 180.0); }
	private static double Cos(double deg) { return Math.Cos(deg * Math.PI / 180.0); }
	private static double Tan(double deg) { return Math.Tan(deg * Math.PI / 180.0); }
	private static double Atan(double x) { return Math.Atan(x) * 180.0 / Math.PI; }
	private static double Acos(double x) { return Math.Acos(x) * 180.0 / Math.PI; }
}
