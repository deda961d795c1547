/*
 * Fills the schedule grid with a row for each holiday day in a date range and, optionally, a row
 * announcing the next holiday on ordinary days. Generate walks the range one day at a time and
 * asks JewishHolidays for that date's holidays. It fills a preview from the caller's templates
 * with the names and the Omer count, then adds the row through TimeHelp with the GENERATED_ID tag.
 * GetHolidayAnnounce looks ahead from a day for the nearest entry in the static holidaysAnnounce
 * list. The grid is sorted once, after all rows are added.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class JewishHolidayGenerator {
	/// <summary>
	/// The holiday-name and day-count placeholders are replaced in the text from GetString(106);
	/// the Omer placeholder names a preview field.
	/// </summary>
	public const string PLACEHOLDER_HOLIDAY = "%H";
	public const string PLACEHOLDER_OMER = "%O";
	public const string PLACEHOLDER_NUMBER = "%N";
	/// <summary>
	/// Tag passed with every row this class adds to the grid.
	/// </summary>
	public const string GENERATED_ID = "generated";

	/// <summary>
	/// Holidays that may be announced ahead of time; GetHolidayAnnounce ignores any holiday missing
	/// from this list, such as the Rosh Hodesh entries.
	/// </summary>
	private static List<JewishHolidayEnum> holidaysAnnounce;
	
	static JewishHolidayGenerator() {
		holidaysAnnounce = new List<JewishHolidayEnum>();
		holidaysAnnounce.Add(JewishHolidayEnum.RoshHaShanaI);
		holidaysAnnounce.Add(JewishHolidayEnum.TzomGedaliah);
		holidaysAnnounce.Add(JewishHolidayEnum.YomKippur);
		holidaysAnnounce.Add(JewishHolidayEnum.Succoth);
		holidaysAnnounce.Add(JewishHolidayEnum.SuccothI);
		holidaysAnnounce.Add(JewishHolidayEnum.HoschanaRaba);
		holidaysAnnounce.Add(JewishHolidayEnum.SheminiAtzeret);
		holidaysAnnounce.Add(JewishHolidayEnum.SimhathTorah);
		holidaysAnnounce.Add(JewishHolidayEnum.FastofTebeth);
		holidaysAnnounce.Add(JewishHolidayEnum.TuBiShevat);
		holidaysAnnounce.Add(JewishHolidayEnum.ShabbatHagadol);
		holidaysAnnounce.Add(JewishHolidayEnum.PessachI);
		holidaysAnnounce.Add(JewishHolidayEnum.PessachVII);
		holidaysAnnounce.Add(JewishHolidayEnum.PessachVIII);
		holidaysAnnounce.Add(JewishHolidayEnum.YomYerushalayim);
		holidaysAnnounce.Add(JewishHolidayEnum.YomHashoah);
		holidaysAnnounce.Add(JewishHolidayEnum.YomHazicaron);
		holidaysAnnounce.Add(JewishHolidayEnum.YomHaatzmaut);
		holidaysAnnounce.Add(JewishHolidayEnum.LagBaomer);
		holidaysAnnounce.Add(JewishHolidayEnum.Shavuoth);
		holidaysAnnounce.Add(JewishHolidayEnum.ShavuothI);
		holidaysAnnounce.Add(JewishHolidayEnum.TzomTammuz);
		holidaysAnnounce.Add(JewishHolidayEnum.FastofAv);
		holidaysAnnounce.Add(JewishHolidayEnum.ChanukkaI);
		holidaysAnnounce.Add(JewishHolidayEnum.FastenEsther);
		holidaysAnnounce.Add(JewishHolidayEnum.Purim);
		holidaysAnnounce.Add(JewishHolidayEnum.ShushanPurim);
		holidaysAnnounce.Add(JewishHolidayEnum.PurimKatan);
		holidaysAnnounce.Add(JewishHolidayEnum.ShushanPurimKatan);
		holidaysAnnounce.Add(JewishHolidayEnum.PessachSheni);
		holidaysAnnounce.Add(JewishHolidayEnum.TuBeav);
	}
	
	/// <summary>
	/// dgv is not read here, because rows go through timeHelp.AddToDGV. A countDaysBefore of zero
	/// or less turns announcements off.
	/// </summary>
	public static void Generate(
			TimeHelp timeHelp,
			DataGridView dgv,
			string language,
			string israelOrDiaspora,
			DateTime dtStart,
			DateTime dtEnd,
			DateTime dtTime,
			int countDaysBefore,
			string jewishAnalogPreviewData,
			string jewishDigitalPreviewData) {
		if (dtStart > dtEnd) return;

		JewishHolidayNames jewishHolidayNames = new JewishHolidayNames(language);
		// Every row gets this same clock time, formatted as 24-hour HH:mm.
		string timeStr = string.Format("{0:HH:mm}", dtTime);

		// Any value other than "israel" falls back to the diaspora calendar.
		JewishDiasporaOrIsrael diasporaOrIsrael = JewishDiasporaOrIsrael.Diaspora;
		if (israelOrDiaspora == "diaspora") diasporaOrIsrael = JewishDiasporaOrIsrael.Diaspora;
		if (israelOrDiaspora == "israel") diasporaOrIsrael = JewishDiasporaOrIsrael.Israel;

		HebrewCalendar hebrewCalendar = new HebrewCalendar();
		// Steps one whole day at a time and keeps dtStart's time of day; the end date is included.
		for (DateTime dtCurrent = dtStart; dtCurrent <= dtEnd; dtCurrent += new TimeSpan(1, 0, 0, 0)) {
			ArrayList holidayList = JewishHolidays.GetHolidaysForDate(dtCurrent, hebrewCalendar, diasporaOrIsrael);
			
			StringBuilder sbHoliday = new StringBuilder();
			bool bAddRoshHodesh = false, bAddRoshHodesh1 = false, bAddRoshHodesh2 = false;
			// The three Rosh Hodesh variants only set flags and stay out of the joined name; every
			// other holiday is appended, separated by " / ".
			foreach (JewishHolidayEnum holiday in holidayList) {
				if (holiday == JewishHolidayEnum.RoshHodesh) {
					bAddRoshHodesh = true;
				}
				else if (holiday == JewishHolidayEnum.RoshHodesh1) {
					bAddRoshHodesh1 = true;
				}
				else if (holiday == JewishHolidayEnum.RoshHodesh2) {
					bAddRoshHodesh2 = true;
				}
				else {
					if (sbHoliday.Length > 0) sbHoliday.Append(" / ");
					sbHoliday.Append(jewishHolidayNames.GetJewishHolidayName(holiday));
				}
			}
			string strHoliday = sbHoliday.ToString();

			// A row is written when the day has any named holiday or any Rosh Hodesh variant.
			if (strHoliday != "" || bAddRoshHodesh || bAddRoshHodesh1 || bAddRoshHodesh2) {
				string strAnalog = jewishAnalogPreviewData;
				string strDigit = jewishDigitalPreviewData;

				Preview preview = timeHelp.GetPreviewObject(jewishAnalogPreviewData, jewishDigitalPreviewData, true, PreviewType.Standard);
				if (strHoliday == "") preview.ClearTextFieldHoliday(); else preview.ReplaceTextField(0, strHoliday);
				// GetOmerCount returns -1 outside the Omer period; in that case the Omer field is
				// cleared instead of filled.
				int intOmer = JewishHolidays.GetOmerCount(dtCurrent, new HebrewCalendar());
				if (intOmer != -1) preview.ReplaceTextField(PLACEHOLDER_OMER, Convert.ToString(intOmer)); else preview.ClearTextField(PLACEHOLDER_OMER);

				if (bAddRoshHodesh) {
					preview.ReplaceTextFieldByTypeAndNo("roshhodesh", 0);
				}

				if (bAddRoshHodesh1) {
					preview.ReplaceTextFieldByTypeAndNo("roshhodesh", 1);
				}

				// The else belongs only to the RoshHodesh2 test, but a field that variant 0 or 1
				// filled has lost its roshhodesh type, so only an unfilled field is cleared.
				if (bAddRoshHodesh2) {
					preview.ReplaceTextFieldByTypeAndNo("roshhodesh", 2);
				}
				else {
					preview.ClearTextFieldByType("roshhodesh");
				}

				preview.FetchReturnData();
				// Only the template for the current display mode is replaced by the filled
				// preview; the other column keeps the unfilled template that was passed in.
				if (timeHelp.IsCurrentAnalog())
					strAnalog = preview.GetReturnData();
				else
					strDigit = preview.GetReturnData();

				StringBuilder sb = new StringBuilder();
				if (strHoliday != "") sb.Append(strHoliday);
				// The else-if chain adds at most one Rosh Hodesh label, for the first flag set in
				// the order RoshHodesh, RoshHodesh1, RoshHodesh2. For example, a day with holiday
				// X and RoshHodesh1 gets X, then " / ", then GetString(108).
				if (bAddRoshHodesh) {
					if (sb.Length > 0) sb.Append(" / ");
					sb.Append(timeHelp.GetString(107));
				}
				else if (bAddRoshHodesh1) {
					if (sb.Length > 0) sb.Append(" / ");
					sb.Append(timeHelp.GetString(108));
				}
				else if (bAddRoshHodesh2) {
					if (sb.Length > 0) sb.Append(" / ");
					sb.Append(timeHelp.GetString(109));
				}
				string strName = sb.ToString();

				timeHelp.AddToDGV(timeHelp.GetString(24), GetDateStr(dtCurrent), timeStr, strName, "", "", strAnalog, strDigit, GENERATED_ID);
			}
			
			// Announce an upcoming holiday on ordinary days
			// Only if: option is active, current day is not holiday
			if (IsHolidayListEmpty(holidayList) && countDaysBefore > 0) {
				HolidayAnnounceResult holidayAnnounce = GetHolidayAnnounce(dtCurrent, countDaysBefore, jewishHolidayNames, diasporaOrIsrael);
				if (holidayAnnounce != null) {
					string strAnalog = jewishAnalogPreviewData;
					string strDigit = jewishDigitalPreviewData;

					Preview preview = timeHelp.GetPreviewObject(jewishAnalogPreviewData, jewishDigitalPreviewData, true, PreviewType.Standard);
					// Field 1 receives the announced holiday name together with the number of days
					// remaining.
					preview.ReplaceTextField(1, holidayAnnounce.holiday, holidayAnnounce.days);
					// With days 2 and holiday name X, every %N in the template becomes 2 and every
					// %H becomes X.
					string strName = timeHelp.GetString(106).Replace(PLACEHOLDER_NUMBER, Convert.ToString(holidayAnnounce.days)).Replace(PLACEHOLDER_HOLIDAY, holidayAnnounce.holiday);
					int intOmer = JewishHolidays.GetOmerCount(dtCurrent, new HebrewCalendar());
					if (intOmer != -1) preview.ReplaceTextField(PLACEHOLDER_OMER, Convert.ToString(intOmer)); else preview.ClearTextField(PLACEHOLDER_OMER);
					// Announcement rows never show a Rosh Hodesh field.
					preview.ClearTextFieldByType("roshhodesh");

					preview.FetchReturnData();
					if (timeHelp.IsCurrentAnalog())
						strAnalog = preview.GetReturnData();
					else
						strDigit = preview.GetReturnData();
					
					timeHelp.AddToDGV(timeHelp.GetString(24), GetDateStr(dtCurrent), timeStr, strName, "", "", strAnalog, strDigit, GENERATED_ID);
				}
			}
		}

		timeHelp.SortDGV();
	}
	
	/// <summary>
	/// An empty list, or a list holding only plain RoshHodesh, means an ordinary day. RoshHodesh1
	/// or RoshHodesh2 alone, or any two entries, count as a holiday.
	/// </summary>
	private static bool IsHolidayListEmpty(ArrayList holidayList) {
		if (holidayList.Count == 0) {
			return true;
		} else if (holidayList.Count == 1) {
			if ((JewishHolidayEnum)holidayList[0] == JewishHolidayEnum.RoshHodesh) return true; else return false;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Day.Month.Year without zero padding, so day 5 of month 3 starts "5.3.".
	/// </summary>
	private static string GetDateStr(DateTime dtCurrent) {
		return dtCurrent.Day + "." + dtCurrent.Month + "." + dtCurrent.Year;
	}

	/// <summary>
	/// Checks days 1 to maxDays after dtCurrent in order and returns the first day with an
	/// announceable holiday, with days set to its distance. For example, maxDays 3 and a listed
	/// holiday two days ahead gives days 2. Returns null if no such day is found.
	/// </summary>
	private static HolidayAnnounceResult GetHolidayAnnounce(DateTime dtCurrent, int maxDays, JewishHolidayNames jewishHolidayNames, JewishDiasporaOrIsrael diasporaOrIsrael) {
		HebrewCalendar hebrewCalendar = new HebrewCalendar();
		DateTime tmpTime = dtCurrent + new TimeSpan(1, 0, 0, 0);
		for (int tmpCount = 1; tmpCount <= maxDays; tmpCount++) {
			ArrayList holidayList = JewishHolidays.GetHolidaysForDate(tmpTime, hebrewCalendar, diasporaOrIsrael);
			
			StringBuilder sb = new StringBuilder();
			// Plain RoshHodesh is skipped explicitly; the break keeps only the first listed
			// holiday of a day.
			foreach (JewishHolidayEnum holiday in holidayList) {
				if (holiday == JewishHolidayEnum.RoshHodesh) {
				}
				else if (holidaysAnnounce.Contains(holiday)) {
					if (sb.Length > 0) sb.Append(" / ");
					sb.Append(jewishHolidayNames.GetJewishHolidayName(holiday));
					break;
				}
			}
			string strHoliday = sb.ToString();

			if (strHoliday != "") {
				HolidayAnnounceResult result = new HolidayAnnounceResult();
				result.holiday = strHoliday;
				result.days = tmpCount;
				return result;
			}

			tmpTime += new TimeSpan(1, 0, 0, 0);
		}

		return null;
	}

	/// <summary>
	/// Result of GetHolidayAnnounce: the localized holiday name and how many days ahead it falls.
	/// </summary>
	public class HolidayAnnounceResult {
		public string holiday;
		public int days;
	}
}
