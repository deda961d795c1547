/*
 * Adds a row for each Friday candle-lighting time and each Saturday Havdalah time in a date range.
 * The settings supply the location, the daylight-saving rule and the offsets. These are copied
 * into a ShabbatTimesAlgorithm that drives a single ShabbatTimes calculator for the whole loop.
 * Each time found fills the matching preview template, and the grid is sorted once at the end.
 */
using System;
using System.Windows.Forms;
using System.Text;

public class JewishShabbatTimesGenerate {
	public const string GENERATED_ID = "generatedShabbatTimes";
	
	public static void Generate(
			TimeHelp timeHelp,
			DataGridView dgv,
			DateTime dtStart,
			DateTime dtEnd,
			string jewishCandleLightingAnalogPreviewData,
			string jewishCandleLightingDigitalPreviewData,
			string jewishHavdalahAnalogPreviewData,
			string jewishHavdalahDigitalPreviewData) {
		// When start is after end nothing is added and the grid is not sorted.
		if (dtStart > dtEnd) return;

		JewishShabbatTimesSettings settings = new JewishShabbatTimesSettings();
		Location loc = settings.GetLocation();
		DaylightSavingsTime dst = settings.GetDaylightSavingsTime();

		ShabbatTimesAlgorithm algo = new ShabbatTimesAlgorithm();
		algo.MinutesBeforeSunset = settings.GetCandleLightingMin();
		// Havdalah by degrees parses the degree setting with a dot as decimal separator. For a
		// type matched by neither case, the algorithm keeps its field defaults.
		switch (settings.GetHavdalahType()) {
			case JewishShabbatTimesSettings.HavdalahType.Minutes:
				algo.HavdalahType      = HavdalahTypeEnum.Minutes;
				algo.MinutesAfterSunset  = settings.GetHavdalahMin();
				break;
			case JewishShabbatTimesSettings.HavdalahType.DegreesAndMinutes:
				algo.HavdalahType      = HavdalahTypeEnum.DegreesBelowHorizon;
				algo.MinutesAfterSunset  = settings.GetHavdalahMin();
				algo.DegreesBelowHorizonAfterSunset = ShabbatTimes.StringToDouble(settings.GetHavdalahDeg());
				break;
		}
		ShabbatTimes shabbatTimes = new ShabbatTimes(algo);

		// Steps one day at a time with dtEnd included; only Fridays and Saturdays produce rows.
		for (DateTime dtCurrent = dtStart; dtCurrent <= dtEnd; dtCurrent += new TimeSpan(1, 0, 0, 0)) {
			if (dtCurrent.DayOfWeek == DayOfWeek.Friday || dtCurrent.DayOfWeek == DayOfWeek.Saturday) {
				string strName; AstronomicalTime time;
				if (dtCurrent.DayOfWeek == DayOfWeek.Friday) {
					strName = timeHelp.GetString(114);
					time = shabbatTimes.GetCandleLighting(dtCurrent, loc, dst);
				} else {
					strName = timeHelp.GetString(115);
					time = shabbatTimes.GetHavdalah(dtCurrent, loc, dst);
				}
				// A null time, for example when no sunset could be computed, skips that day
				// without a row.
				if (time != null) {
					// The fixed date only carries the hour and minute for HH:mm formatting; its
					// date part is not used.
					DateTime dtCandleHavdalah = new DateTime(2000, 1, 1, time.Hour, time.Minute, 0);
					string strTime = string.Format("{0:HH:mm}", dtCandleHavdalah);

					// The preview field receives the time as formatted by TimeHelp.GetTime, while
					// the grid's time column uses strTime.
					string strTimeAnalog = timeHelp.GetTime(time.Hour, time.Minute);
					string strAnalog;
					string strDigit;
					Preview preview;
					if (dtCurrent.DayOfWeek == DayOfWeek.Friday) {
						strAnalog = jewishCandleLightingAnalogPreviewData;
						strDigit = jewishCandleLightingDigitalPreviewData;

						preview = timeHelp.GetPreviewObject(jewishCandleLightingAnalogPreviewData, jewishCandleLightingDigitalPreviewData, true, PreviewType.Standard);
						preview.ReplaceTextFieldByType("candlelighting", strTimeAnalog);
					}
					else {
						strAnalog = jewishHavdalahAnalogPreviewData;
						strDigit = jewishHavdalahDigitalPreviewData;

						preview = timeHelp.GetPreviewObject(jewishHavdalahAnalogPreviewData, jewishHavdalahDigitalPreviewData, true, PreviewType.Standard);
						preview.ReplaceTextFieldByType("havdalah", strTimeAnalog);
					}

					preview.FetchReturnData();
					if (timeHelp.IsCurrentAnalog())
						strAnalog = preview.GetReturnData();
					else
						strDigit = preview.GetReturnData();

					// Rows carry this class's own GENERATED_ID, which differs from the holiday
					// generator's tag.
					timeHelp.AddToDGV(timeHelp.GetString(24), GetDateStr(dtCurrent), strTime, strName, "", "", strAnalog, strDigit, GENERATED_ID);
				}
			}
		}

		timeHelp.SortDGV();
	}

	private static string GetDateStr(DateTime dtCurrent) {
		return dtCurrent.Day + "." + dtCurrent.Month + "." + dtCurrent.Year;
	}
}
