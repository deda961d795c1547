using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class HolidayTests : IDisposable
{
	private TestFolder folder = new TestFolder();
	public void Dispose() { folder.Dispose(); }

	// A digital holiday template: a holiday field with its announcement, an omer field and a
	// rosh hodesh field.
	private const string FONT = "&Font=FONT:NAME#Arial|SIZE#16|BOLD#0|ITALIC#0|UNDERLINE#0|STRIKEOUT#0&Color=COLOR:0/0/0";
	private const string TEMPLATE =
		"X=INT:10&Y=INT:10&Text=STR:Today%003A %0025H%007C%0025H in %0025N days" + FONT + "&Type=STR:&ObjType=STR:Text" +
		"^X=INT:10&Y=INT:60&Text=STR:Omer %0025O" + FONT + "&Type=STR:&ObjType=STR:Text" +
		"^X=INT:10&Y=INT:110&Text=STR:RH%007CRH first%007CRH second" + FONT + "&Type=STR:roshhodesh&ObjType=STR:Text";

	/// <summary>
	/// Generates into a new TimeHelp and returns the rows of the schedule file: date, name and
	/// digital layout.
	/// </summary>
	private static Dictionary<string, string[]> Generate(string israelOrDiaspora, DateTime first, DateTime last, int daysBefore)
	{
		TimeHelp timeHelp = new TimeHelp();
		JewishHolidayGenerator.Generate(timeHelp, null, "english", israelOrDiaspora, first, last, new DateTime(2000, 1, 1, 8, 0, 0), daysBefore, "", TEMPLATE);
		Dictionary<string, string[]> rows = new Dictionary<string, string[]>();
		foreach (string line in File.ReadAllLines("timehelp-schedule"))
		{
			string[] values = line.Split('\t');
			Assert.Equal("08:00", values[2]);
			Assert.Equal(JewishHolidayGenerator.GENERATED_ID, values[8]);
			rows[values[1]] = new string[] { values[3], values[7] };
		}
		return rows;
	}

	[Fact]
	public void ChanukkaWithAnnouncementsAndRoshHodesh()
	{
		Dictionary<string, string[]> rows = Generate("diaspora", new DateTime(2026, 12, 1), new DateTime(2026, 12, 13), 3);

		Assert.Equal("Chanukka I in 3 days", rows["2.12.2026"][0]);
		Assert.Contains("Text=STR:Chanukka I in 3 days&", rows["2.12.2026"][1]);
		Assert.Equal("Chanukka I in 2 days", rows["3.12.2026"][0]);
		Assert.Equal("Chanukka I", rows["5.12.2026"][0]);
		Assert.Contains("Text=STR:Today%003A Chanukka I&", rows["5.12.2026"][1]);
		// Kislev 5787 has 30 days: two days of Rosh Hodesh Tevet.
		Assert.Equal("Chanukka VI / Rosh Hodesh (first day)", rows["10.12.2026"][0]);
		Assert.Contains("Text=STR:RH first&", rows["10.12.2026"][1]);
		Assert.Equal("Chanukka VII / Rosh Hodesh (second day)", rows["11.12.2026"][0]);
		Assert.Equal("Chanukka VIII", rows["12.12.2026"][0]);
		// A plain day with nothing to announce gets no row.
		Assert.False(rows.ContainsKey("1.12.2026") || rows.ContainsKey("13.12.2026"));
		Assert.Equal("Chanukka I in 1 days", rows["4.12.2026"][0]);
		Assert.Equal(11, rows.Count);
	}

	[Fact]
	public void DiasporaAgainstIsraelAndTheOmer()
	{
		// Pesach 5786: 15 Nisan is 2 April 2026.
		Dictionary<string, string[]> diaspora = Generate("diaspora", new DateTime(2026, 4, 2), new DateTime(2026, 4, 9), 0);
		Assert.Equal("Pesach I", diaspora["2.4.2026"][0]);
		Assert.Equal("Pesach II", diaspora["3.4.2026"][0]);
		Assert.Equal("Pesach VIII", diaspora["9.4.2026"][0]);
		// 16 Nisan is the first day of the Omer; before it the omer field is cleared.
		Assert.Contains("Text=STR:Omer 1&", diaspora["3.4.2026"][1]);
		Assert.Contains("Text=STR:&Font", diaspora["2.4.2026"][1]);
		Assert.DoesNotContain("Omer", diaspora["2.4.2026"][1]);

		File.Delete("timehelp-schedule");
		Dictionary<string, string[]> israel = Generate("israel", new DateTime(2026, 4, 2), new DateTime(2026, 4, 9), 0);
		Assert.Equal("Chol HaMoed", israel["3.4.2026"][0]);
		Assert.Equal("Pesach VII", israel["8.4.2026"][0]);
		Assert.False(israel.ContainsKey("9.4.2026"));
	}

	[Fact]
	public void LeapYearAndHolidaysMovedOffTheSabbath()
	{
		// 5784 is a leap year: Purim Katan in Adar I, Purim in Adar II.
		Dictionary<string, string[]> leap = Generate("diaspora", new DateTime(2024, 2, 22), new DateTime(2024, 3, 25), 0);
		Assert.Equal("Purim Katan", leap["23.2.2024"][0]);
		Assert.Equal("Shushan Purim Katan", leap["24.2.2024"][0]);
		Assert.Equal("Fast of Esther", leap["21.3.2024"][0]);
		Assert.Equal("Purim", leap["24.3.2024"][0]);

		// 3 Tishrei 5785 was a Saturday, 5 October 2024: the fast is on Sunday.
		File.Delete("timehelp-schedule");
		Dictionary<string, string[]> moved = Generate("diaspora", new DateTime(2024, 10, 5), new DateTime(2024, 10, 6), 0);
		Assert.False(moved.ContainsKey("5.10.2024"));
		Assert.Equal("Tzom Gedaliah", moved["6.10.2024"][0]);
	}
}
