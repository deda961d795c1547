/*
 * Works out which Jewish holidays fall on a given civil date, using the .NET HebrewCalendar to get
 * the Hebrew day, month and year. It also counts the days of the Omer. GetHolidaysForDate tests a
 * long series of independent day-and-month rules, appending enum values to a list in the order the
 * rules are checked, so one date can yield several entries or none. Several rules move a holiday
 * off a weekday by asking GetWeekdayOfHebrewDate for the weekday of the usual date in the same
 * Hebrew year. Some rules differ between the diaspora and Israel.
 */
using System;
using System.Collections;
using System.Globalization;

public class JewishHolidays
{
	/// <summary>
	/// Returns an ArrayList of boxed JewishHolidayEnum values, and an empty list means no holiday.
	/// </summary>
	public static ArrayList GetHolidaysForDate(DateTime dt, HebrewCalendar hcal, JewishDiasporaOrIsrael diasporaOrIsrael)
	{
		int day = hcal.GetDayOfMonth(dt);
		int month = hcal.GetMonth(dt);
		int year = hcal.GetYear(dt);
	
		// HebrewCalendar counts months from Tishri as 1. A leap year has 13 months, so every month
		// from Nisan on is one number higher: Nisan is 7 in a common year and 8 in a leap year.
		int iProbablyNisan = 7;
		if (hcal.IsLeapYear(year))
			iProbablyNisan = 8;
	
		int iProbablyIyar = 8;
		if (hcal.IsLeapYear(year))
			iProbablyIyar = 9;
	
		int iProbablySivan = 9;
		if (hcal.IsLeapYear(year))
			iProbablySivan = 10;
	
		int iProbablyTammuz = 10;
		if (hcal.IsLeapYear(year))
			iProbablyTammuz = 11;
	
		int iProbablyAv = 11;
		if (hcal.IsLeapYear(year))
			iProbablyAv = 12;
	
		int iProbablyElul = 12;
		if (hcal.IsLeapYear(year))
			iProbablyElul = 13;
	
		ArrayList list = new ArrayList();

		// Day 30 is the first day of a two-day new moon. Day 1 then gets RoshHodesh2 when the
		// previous month had 30 days, and the single RoshHodesh otherwise. Month 1 is left out
		// because its day 1 is Rosh HaShana, and month-1 would be 0 there.
		if (day == 30)
		{
			list.Add(JewishHolidayEnum.RoshHodesh1);
		}
		if (day == 1 && month != 1)
		{
			if (hcal.GetDaysInMonth(year,month-1) == 30)
			{
				list.Add(JewishHolidayEnum.RoshHodesh2);
			}
			else
			{
				list.Add(JewishHolidayEnum.RoshHodesh);
			}
		}
	
		if (day == 29 && month == iProbablyElul)
		{
			list.Add(JewishHolidayEnum.ErevRoshHaShana);
		}
	
		if (day == 1 && month == 1)
		{
			list.Add(JewishHolidayEnum.RoshHaShanaI);
		}
		if (day == 2 && month == 1)
		{
			list.Add(JewishHolidayEnum.RoshHaShanaII);
		}
	
	
		// When 3 Tishri falls on a Saturday, the fast moves to 4 Tishri.
		if (GetWeekdayOfHebrewDate(hcal, 3, 1, year) == DayOfWeek.Saturday)
		{
			if (day == 4 && month == 1)
			{
				list.Add(JewishHolidayEnum.TzomGedaliah);
			}
		}
		else
		{
			if (day == 3 && month == 1)
			{
				list.Add(JewishHolidayEnum.TzomGedaliah);
			}
		}
	
		if (day == 9 && month == 1)
		{
			list.Add(JewishHolidayEnum.ErevYomKippur);
		}
		if (day == 10 && month == 1)
		{
			list.Add(JewishHolidayEnum.YomKippur);
		}
	
		if (day == 14 && month == 1)
		{
			list.Add(JewishHolidayEnum.ErevSuccoth);
		}
		// The diaspora keeps the 15th and 16th as two festival days. In Israel only the 15th is
		// one, and the 16th counts as Hol Hamoed.
		if (day == 15 && month == 1)
		{
			if (diasporaOrIsrael == JewishDiasporaOrIsrael.Diaspora)
			{
				list.Add(JewishHolidayEnum.SuccothI);
			}
			else
			{
				list.Add(JewishHolidayEnum.Succoth);
			}
		}
		if (day == 16 && month == 1)
		{
			if (diasporaOrIsrael == JewishDiasporaOrIsrael.Diaspora)
			{
				list.Add(JewishHolidayEnum.SuccothII);
			}
			else
			{
				list.Add(JewishHolidayEnum.HolHamoed);
			}
		}
		if (day == 17 && month == 1)
		{
			list.Add(JewishHolidayEnum.HolHamoed);
		}
		if (day == 18 && month == 1)
		{
			list.Add(JewishHolidayEnum.HolHamoed);
		}
		if (day == 19 && month == 1)
		{
			list.Add(JewishHolidayEnum.HolHamoed);
		}
		if (day == 20 && month == 1)
		{
			list.Add(JewishHolidayEnum.HolHamoed);
		}
		if (day == 21 && month == 1)
		{
			list.Add(JewishHolidayEnum.HoschanaRaba);
		}
		if (day == 22 && month == 1 && diasporaOrIsrael == JewishDiasporaOrIsrael.Diaspora)
		{
			list.Add(JewishHolidayEnum.SheminiAtzeret);
		}
		if (day == 23 && month == 1 && diasporaOrIsrael == JewishDiasporaOrIsrael.Diaspora)
		{
			list.Add(JewishHolidayEnum.SimhathTorah);
		}
		// In Israel Shemini Atzeret and Simhath Torah share the 22nd, so this date gets two
		// entries.
		if (day == 22 && month == 1 && diasporaOrIsrael == JewishDiasporaOrIsrael.Israel)
		{
			list.Add(JewishHolidayEnum.SheminiAtzeret);
			list.Add(JewishHolidayEnum.SimhathTorah);
		}
	
	
		if (day == 25 && month == 3)
		{
			list.Add(JewishHolidayEnum.ChanukkaI);
		}
		if (day == 26 && month == 3)
		{
			list.Add(JewishHolidayEnum.ChanukkaII);
		}
		if (day == 27 && month == 3)
		{
			list.Add(JewishHolidayEnum.ChanukkaIII);
		}
		if (day == 28 && month == 3)
		{
			list.Add(JewishHolidayEnum.ChanukkaIV);
		}
		if (day == 29 && month == 3)
		{
			list.Add(JewishHolidayEnum.ChanukkaV);
		}
		// Chanukka days 6 to 8 depend on the length of month 3. With 29 days, day 6 falls on day 1
		// of month 4. With 30 days, day 6 is the 30th and day 8 is day 2 of month 4.
		int iPossibleDaysInMonth = hcal.GetDaysInMonth(year, 3);
		if (iPossibleDaysInMonth == 29)
		{
			if (day == 1 && month == 4)
			{
				list.Add(JewishHolidayEnum.ChanukkaVI);
			}
			if (day == 2 && month == 4)
			{
				list.Add(JewishHolidayEnum.ChanukkaVII);
			}
			if (day == 3 && month == 4)
			{
				list.Add(JewishHolidayEnum.ChanukkaVIII);
			}
		}
		else // = 30
		{
			if (day == 30 && month == 3)
			{
				list.Add(JewishHolidayEnum.ChanukkaVI);
			}
			if (day == 1 && month == 4)
			{
				list.Add(JewishHolidayEnum.ChanukkaVII);
			}
			if (day == 2 && month == 4)
			{
				list.Add(JewishHolidayEnum.ChanukkaVIII);
			}
	
		}
	
		if (day == 10 && month == 4)
		{
			list.Add(JewishHolidayEnum.FastofTebeth);
		}

		if (day == 15 && month == 5)
		{
			list.Add(JewishHolidayEnum.TuBiShevat);
		}
	
		// In a leap year Purim is in month 7 and month 6 gets Purim Katan, while in a common year
		// Purim is in month 6. A fast whose 13th would be a Saturday moves back two days to the
		// 11th.
		if (hcal.IsLeapYear(year))
		{
			if (GetWeekdayOfHebrewDate(hcal, 13, 7, year) == DayOfWeek.Saturday)
			{
				if (day == 11 && month == 7)
				{
					list.Add(JewishHolidayEnum.FastenEsther);
				}
			}
			else
			{
				if (day == 13 && month == 7)
				{
					list.Add(JewishHolidayEnum.FastenEsther);
				}
			}
			if (day == 14 && month == 7)
			{
				list.Add(JewishHolidayEnum.Purim);
			}
			if (day == 15 && month == 7)
			{
				list.Add(JewishHolidayEnum.ShushanPurim);
			}
			if (day == 14 && month == 6)
			{
				list.Add(JewishHolidayEnum.PurimKatan);
			}
			if (day == 15 && month == 6)
			{
				list.Add(JewishHolidayEnum.ShushanPurimKatan);
			}
		}
		else // = 6
		{
			if (GetWeekdayOfHebrewDate(hcal, 13, 6, year) == DayOfWeek.Saturday)
			{
				if (day == 11 && month == 6)
				{
					list.Add(JewishHolidayEnum.FastenEsther);
				}
			}
			else
			{
				if (day == 13 && month == 6)
				{
					list.Add(JewishHolidayEnum.FastenEsther);
				}
			}
			if (day == 14 && month == 6)
			{
				list.Add(JewishHolidayEnum.Purim);
			}
			if (day == 15 && month == 6)
			{
				list.Add(JewishHolidayEnum.ShushanPurim);
			}
	
		}
	
		// Counts down from 14 Nisan to the nearest Saturday on or before it, taking at most six
		// steps. For example, if 14 Nisan is a Wednesday, the result is 10.
		int sat = 14;
		while (!(GetWeekdayOfHebrewDate(hcal, sat, iProbablyNisan, year) == DayOfWeek.Saturday)) sat--;
		if (day == sat && month == iProbablyNisan)
		{
			list.Add(JewishHolidayEnum.ShabbatHagadol);
		}
		if (day == 14 && month == iProbablyNisan)
		{
			list.Add(JewishHolidayEnum.ErevPessach);
		}
		if (day == 15 && month == iProbablyNisan)
		{
			list.Add(JewishHolidayEnum.PessachI);
		}
		if (day == 16 && month == iProbablyNisan)
		{
			if (diasporaOrIsrael == JewishDiasporaOrIsrael.Diaspora)
			{
				list.Add(JewishHolidayEnum.PessachII);
			}
			else
			{
				list.Add(JewishHolidayEnum.HolHamoed);
			}
		}
		if (day == 17 && month == iProbablyNisan)
		{
			list.Add(JewishHolidayEnum.HolHamoed);
		}
		if (day == 18 && month == iProbablyNisan)
		{
			list.Add(JewishHolidayEnum.HolHamoed);
		}
		if (day == 19 && month == iProbablyNisan)
		{
			list.Add(JewishHolidayEnum.HolHamoed);
		}
		if (day == 20 && month == iProbablyNisan)
		{
			list.Add(JewishHolidayEnum.HolHamoed);
		}
		if (day == 21 && month == iProbablyNisan)
		{
			list.Add(JewishHolidayEnum.PessachVII);
		}
		if (diasporaOrIsrael == JewishDiasporaOrIsrael.Diaspora)
		{
			if (day == 22 && month == iProbablyNisan)
			{
				list.Add(JewishHolidayEnum.PessachVIII);
			}
		}
	
		// The base date is 27 Nisan. If it is a Friday the day becomes 26, if a Saturday 25, and
		// from year 5757 on a Sunday moves it to 28. Every test looks at the weekday of 27 Nisan,
		// so at most one adjustment applies.
		int montagCorrector = 27;
		if (year >= 5757)
		{
			if (GetWeekdayOfHebrewDate(hcal, 27, iProbablyNisan, year) == DayOfWeek.Sunday)
				montagCorrector+=1;
		}
		if (GetWeekdayOfHebrewDate(hcal, 27, iProbablyNisan, year) == DayOfWeek.Saturday)
			montagCorrector-=2;
		if (GetWeekdayOfHebrewDate(hcal, 27, iProbablyNisan, year) == DayOfWeek.Friday)
			montagCorrector-=1;
	
		if (day == montagCorrector && month == iProbablyNisan)
		{
			list.Add(JewishHolidayEnum.YomHashoah);
		}
	
		// 4 - 1 donnerstag
		// 4 - 2 freitag
		// 5 - 1 freitag
		// 5 - 2 samstag

		int montagCorrector1 = 4;
		// The two days start at 4 and 5 Iyar and move earlier to avoid Friday and Saturday. If 4
		// Iyar is a Thursday they become 3 and 4; if it is a Friday they become 2 and 3. From 5764
		// on, 4 Iyar on a Sunday moves both one day later, to 5 and 6.
		int montagCorrector2 = 5;
		if (GetWeekdayOfHebrewDate(hcal, 4, iProbablyIyar, year) == DayOfWeek.Thursday)
			montagCorrector1-=1;
		if (GetWeekdayOfHebrewDate(hcal, 4, iProbablyIyar, year) == DayOfWeek.Friday)
			montagCorrector1-=2;

		if (GetWeekdayOfHebrewDate(hcal, 5, iProbablyIyar, year) == DayOfWeek.Friday)
			montagCorrector2-=1;
		if (GetWeekdayOfHebrewDate(hcal, 5, iProbablyIyar, year) == DayOfWeek.Saturday)
			montagCorrector2-=2;
		
		if (year >= 5764)
		{
			if (GetWeekdayOfHebrewDate(hcal, 4, iProbablyIyar, year) == DayOfWeek.Sunday)
			{
				montagCorrector1+=1;
				montagCorrector2+=1;
			}
		}
	
		if (day == montagCorrector1 && month == iProbablyIyar)
		{
			list.Add(JewishHolidayEnum.YomHazicaron);
		}
		if (day == montagCorrector2 && month == iProbablyIyar)
		{
			list.Add(JewishHolidayEnum.YomHaatzmaut);
		}
	
		if (day == 18 && month == iProbablyIyar)
		{
			list.Add(JewishHolidayEnum.LagBaomer);
		}
	
		if (day == 14 && month == iProbablyIyar)
		{
			list.Add(JewishHolidayEnum.PessachSheni);
		}
	
		if (day == 28 && month == iProbablyIyar)
		{
			list.Add(JewishHolidayEnum.YomYerushalayim);
		}
	
		if (day == 5 && month == iProbablySivan)
		{
			list.Add(JewishHolidayEnum.ErevShavuoth);
		}
		if (diasporaOrIsrael == JewishDiasporaOrIsrael.Diaspora)
		{
			if (day == 6 && month == iProbablySivan)
			{
				list.Add(JewishHolidayEnum.ShavuothI);
			}
			if (day == 7 && month == iProbablySivan)
			{
				list.Add(JewishHolidayEnum.ShavuothII);
			}
		}
		else
		{
			if (day == 6 && month == iProbablySivan)
			{
				list.Add(JewishHolidayEnum.Shavuoth);
			}
		}
	
		// A fast that falls on a Saturday moves to the following day: here 17 to 18 Tammuz, and
		// below 9 to 10 Av.
		if (GetWeekdayOfHebrewDate(hcal, 17, iProbablyTammuz, year) == DayOfWeek.Saturday)
		{
			if (day == 18 && month == iProbablyTammuz)
			{
				list.Add(JewishHolidayEnum.TzomTammuz);
			}
		}
		else
		{
			if (day == 17 && month == iProbablyTammuz)
			{
				list.Add(JewishHolidayEnum.TzomTammuz);
			}
		}
	
		if (day == 15 & month == iProbablyAv)
		{
			list.Add(JewishHolidayEnum.TuBeav);
		}
	
		if (GetWeekdayOfHebrewDate(hcal, 9, iProbablyAv, year) == DayOfWeek.Saturday)
		{
			if (day == 10 && month == iProbablyAv)
			{
				list.Add(JewishHolidayEnum.FastofAv);
			}
		}
		else
		{
			if (day == 9 && month == iProbablyAv)
			{
				list.Add(JewishHolidayEnum.FastofAv);
			}
		}
	
		return list;
	
	}
	
	
	/// <summary>
	/// Builds a DateTime from Hebrew date parts through hcal. A day that does not exist in that
	/// month makes the DateTime constructor throw ArgumentOutOfRangeException.
	/// </summary>
	private static DayOfWeek GetWeekdayOfHebrewDate(HebrewCalendar hcal, int day, int month, int year)
	{
		return hcal.GetDayOfWeek(new DateTime(year, month, day, hcal));
	}
	
	/// <summary>
	/// Returns the Omer day, 1 to 49, counted from 16 Nisan of the Hebrew year of dtCurrent, or -1
	/// outside that span.
	/// </summary>
	public static int GetOmerCount(DateTime dtCurrent, HebrewCalendar hcal)
	{
		int year = hcal.GetYear(dtCurrent);
		int iProbablyNisan = 7;
		if (hcal.IsLeapYear(year))
			iProbablyNisan = 8;
		DateTime dt15thNisan = new DateTime(year,iProbablyNisan,16,hcal);
	
		TimeSpan diff = dtCurrent - dt15thNisan;
		// TimeSpan.Days truncates, so any time during 16 Nisan gives 1, and the date 48 days later
		// gives 49.
		int dayCount = diff.Days + 1;
		
		if (dayCount >= 1 && dayCount <= 49)
		{
			return dayCount;
		}
		else
		{
			return -1;
		}
		
	
	}
}
