/*
 * Tests the month names and the Hebrew date formatting of the language classes, each test in a
 * fresh TestFolder, so a month name file written by one test cannot reach another. The checks
 * follow the Hebrew calendar's numbering, where month 3 of 5787 is Kislev and a leap year has two
 * Adars.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;
using Yahrzeit;

public class LanguageTests : IDisposable
{
	private TestFolder folder = new TestFolder();
	public void Dispose() { folder.Dispose(); }

	[Fact]
	public void CaptionDateInHebrew()
	{
		LanguageHebrew hebrew = new LanguageHebrew();
		HebrewCalendar hcal = new HebrewCalendar();
		// Month 3 of 5787 is Kislev; the day and the year are written as Hebrew numerals with
		// geresh or gershayim.
		Assert.Equal("ט״ו כסלו תשפ״ז", hebrew.FormatiereDatum(15, hebrew.GetJewishMonthName(3, 5787, hcal), 5787));
		Assert.Equal("ט״ז", LanguageHebrew.GetHebrewNumber(16));
		Assert.Equal("ה׳", LanguageHebrew.GetHebrewNumber(5));
		Assert.Equal("ל׳", LanguageHebrew.GetHebrewNumber(30));
		Assert.Equal("כ״ד", LanguageHebrew.GetHebrewNumber(24));
		// 800 is written as two letters tav, 400 + 400.
		Assert.Equal("ת״ת", LanguageHebrew.GetHebrewNumber(800));
	}

	[Fact]
	public void JewishMonthNamesFollowTheLeapYear()
	{
		LanguageEnglish english = new LanguageEnglish(new Settings());
		HebrewCalendar hcal = new HebrewCalendar();
		// 5784 is a leap year, 5785 is not.
		Assert.Equal("Adar I", english.GetJewishMonthName(6, 5784, hcal));
		Assert.Equal("Adar II", english.GetJewishMonthName(7, 5784, hcal));
		Assert.Equal("Nisan", english.GetJewishMonthName(8, 5784, hcal));
		Assert.Equal("Adar", english.GetJewishMonthName(6, 5785, hcal));
		Assert.Equal("Nisan", english.GetJewishMonthName(7, 5785, hcal));
		Assert.Equal("Elul", english.GetJewishMonthName(12, 5785, hcal));
		Assert.Equal("אדר ב׳", new LanguageHebrew().GetJewishMonthName(7, 5784, hcal));
	}

	[Fact]
	public void UserDefinedNamesComeFromTheFileAndFallBackToEnglish()
	{
		Settings settings = new Settings();
		settings.SetGregorianLanguage(LanguageCode.Userdefined);
		LanguageEnglish language = new LanguageEnglish(settings);
		// Before the file is written, the user-defined language falls back to English.
		Assert.Equal("March", language.GetGregorianMonthName(3));

		File.WriteAllLines("monthnames-gregorian", new string[] { "Januar", "Februar", "März" });
		// The file, written after the language was built, is still used, so it is read again when
		// a name is looked up.
		Assert.Equal("März", language.GetGregorianMonthName(3));
		// With only three names in the file, month 4 falls back to English.
		Assert.Equal("April", language.GetGregorianMonthName(4));
		// The Jewish names stay English.
		Assert.Equal("Kislev", language.GetJewishMonthName(3, 5787, new HebrewCalendar()));
	}
}
