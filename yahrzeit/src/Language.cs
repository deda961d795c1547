using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using Yahrzeit;

/// <summary>
/// Month names for the caption and the settings list. With the user-defined language, the names
/// come from a plain text file beside the program, one name a line in month order:
/// "monthnames-gregorian" (January to December) and "monthnames-jewish" (Tishrei, Cheshvan,
/// Kislev, Tevet, Shevat, Adar, Adar I, Adar II, Nisan, Iyar, Sivan, Tammuz, Av, Elul). A missing
/// file or line falls back to English.
/// </summary>
public class LanguageEnglish
{
   private static readonly string[] gregorianNames = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
   private static readonly string[] jewishNames = { "Tishrei", "Cheshvan", "Kislev", "Tevet", "Shevat", "Adar", "Adar I", "Adar II", "Nisan", "Iyar", "Sivan", "Tammuz", "Av", "Elul" };

   private Settings settings;

   public LanguageEnglish(Settings settings)
   {
      this.settings = settings;
   }

   //////////////////////////////////////////////////////////////////////////

   public string GetGregorianMonthName(int month)
   {
      return GetName(settings.GetGregorianLanguage(), "monthnames-gregorian", gregorianNames, month-1);
   }

   //////////////////////////////////////////////////////////////////////////

   /// <summary>
   /// month is the month number of HebrewCalendar; in a leap year 6 is Adar I and 7 Adar II.
   /// </summary>
   public string GetJewishMonthName(int month, int year, HebrewCalendar hcal)
   {
      return GetName(settings.GetJewishLanguage(), "monthnames-jewish", jewishNames, GetJewishMonthIndex(month, year, hcal));
   }

   //////////////////////////////////////////////////////////////////////////

   /// <summary>
   /// Index into the list of 14 Jewish month names above.
   /// </summary>
   public static int GetJewishMonthIndex(int month, int year, HebrewCalendar hcal)
   {
      if(month <= 5)
         return month-1;

      if(hcal.IsLeapYear(year))
         return month;

      // A common year's month 6 is the single Adar, and Nisan follows as month 7.
      return month == 6 ? 5 : month+1;
   }

   //////////////////////////////////////////////////////////////////////////

   private string GetName(LanguageCode language, string filename, string[] englishNames, int index)
   {
      if(language == LanguageCode.Userdefined)
      {
         try
         {
            string[] lines = File.ReadAllLines(FullFileName.Get(filename), Encoding.UTF8);

            if(index < lines.Length && lines[index].Trim() != "")
               return lines[index].Trim();
         }
         catch
         {
         }
      }

      return englishNames[index];
   }
}

//////////////////////////////////////////////////////////////////////////

/// <summary>
/// The Jewish date in Hebrew letters for the caption.
/// </summary>
public class LanguageHebrew
{
   private static readonly string[] jewishNames = { "תשרי", "חשון", "כסלו", "טבת", "שבט", "אדר", "אדר א׳", "אדר ב׳", "ניסן", "אייר", "סיון", "תמוז", "אב", "אלול" };

   private const string ONES     = "אבגדהוזחט";
   private const string TENS     = "יכלמנסעפצ";
   private const string HUNDREDS = "קרשת";
   private const char   GERESH     = '\u05F3';
   private const char   GERSHAYIM  = '\u05F4';

   public string GetJewishMonthName(int month, int year, HebrewCalendar hcal)
   {
      return jewishNames[LanguageEnglish.GetJewishMonthIndex(month, year, hcal)];
   }

   //////////////////////////////////////////////////////////////////////////

   /// <summary>
   /// Day and year in Hebrew numerals, the year without its thousands: 15, Kislev, 5787 gives
   /// "ט״ו כסלו תשפ״ז".
   /// </summary>
   public string FormatiereDatum(int day, string monthName, int year)
   {
      return GetHebrewNumber(day) + " " + monthName + " " + GetHebrewNumber(year % 1000);
   }

   //////////////////////////////////////////////////////////////////////////

   public static string GetHebrewNumber(int number)
   {
      StringBuilder sb = new StringBuilder();

      while(number >= 400)
      {
         sb.Append(HUNDREDS[3]);
         number -= 400;
      }

      if(number >= 100)
      {
         sb.Append(HUNDREDS[number/100-1]);
         number %= 100;
      }

      // 15 and 16 are written 9+6 and 9+7, so they do not spell a name of God.
      if(number == 15 || number == 16)
      {
         sb.Append(ONES[8]);
         number -= 9;
      }
      else if(number >= 10)
      {
         sb.Append(TENS[number/10-1]);
         number %= 10;
      }

      if(number > 0)
         sb.Append(ONES[number-1]);

      // One letter takes a geresh after it; more letters take gershayim before the last one.
      if(sb.Length == 1)
         sb.Append(GERESH);
      else if(sb.Length > 1)
         sb.Insert(sb.Length-1, GERSHAYIM);

      return sb.ToString();
   }
}
