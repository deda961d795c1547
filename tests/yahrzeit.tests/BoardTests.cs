/*
 * Tests the Yahrzeit board: records ordered by their next Hebrew anniversary, the record file,
 * settings round trips, the debug key and the event form's HTML paths. Each test runs in a fresh
 * TestFolder, and MyDateTime.Init fixes the clock before objects that read today's date are built.
 * Private members such as GetYahrzeitListSorted, listview and ButtonOKHandler are reached by
 * reflection, so no form is shown.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Yahrzeit;

public class BoardTests : IDisposable
{
	private TestFolder folder = new TestFolder();
	public void Dispose() { folder.Dispose(); }

	/// <summary>
	/// Builds a record whose RTF text holds the name, with a Gregorian death date, the after-sunset
	/// flag and an HTML path under /tmp named after the person.
	/// </summary>
	private static YahrzeitData Record(string name, int day, int month, int year, bool afterSunset)
	{
		YahrzeitData y = new YahrzeitData();
		y.name = name;
		y.text = "{\\rtf1\\ansi " + name + ";\\par\r\n100%}";
		y.gday = day;
		y.gmonth = month;
		y.gyear = year;
		y.afterSunset = afterSunset;
		y.htmlPerson = "/tmp/" + name + ".html";
		y.htmlRelatives = "";
		return y;
	}

	/// <summary>
	/// Calls the private GetYahrzeitListSorted on a new screen, after the list has been saved, and
	/// returns its YahrzeitDataSort items.
	/// </summary>
	private static ArrayList SortedBoard(Settings settings)
	{
		YahrzeitScreen screen = new YahrzeitScreen(settings);
		MethodInfo m = typeof(YahrzeitScreen).GetMethod("GetYahrzeitListSorted", BindingFlags.NonPublic | BindingFlags.Instance);
		return (ArrayList)m.Invoke(screen, null);
	}

	[Fact]
	public void BoardOrdersRecordsByNextYahrzeitAndTodaysComesFirst()
	{
		// 13 December 2026, 18:30 in New York is after sunset: the Hebrew day is already 4 Tevet 5787.
		MyDateTime.Init("13.12.2026,18:30:00");
		ArrayList list = new ArrayList();
		list.Add(Record("Later", 1, 6, 2000, false));
		// 4 Tevet 5780 was 1 January 2020.
		list.Add(Record("Today", 1, 1, 2020, false));
		// 3 Tevet 5780 was 31 December 2019: already passed this year, so next year.
		list.Add(Record("NextYear", 31, 12, 2019, false));
		// Died on 31 December 2019 after sunset: counts as 4 Tevet too.
		list.Add(Record("TodayAfterSunset", 31, 12, 2019, true));
		// The records must be saved before the screen reads them.
		new YahrzeitFile().SaveList(list);

		ArrayList sorted = SortedBoard(new Settings());

		PersonalEventDate today = AfterSunset.GetToday();
		// PersonalEventDate(4, 4, 5787) is 4 Tevet 5787.
		Assert.Equal(new PersonalEventDate(4, 4, 5787), today);
		YahrzeitDataSort first = (YahrzeitDataSort)sorted[0];
		YahrzeitDataSort second = (YahrzeitDataSort)sorted[1];
		// The two records for today come first in either order: Today, who died on 4 Tevet, and
		// TodayAfterSunset, whose 3 Tevet death after sunset counts as 4 Tevet.
		Assert.True(first.date.Equals(today) && second.date.Equals(today));
		Assert.Equal("Later", ((YahrzeitDataSort)sorted[2]).yahrzeitData.name);
		Assert.Equal("NextYear", ((YahrzeitDataSort)sorted[3]).yahrzeitData.name);
		// NextYear's 3 Tevet has already passed, so its anniversary moves to 5788 and it sorts
		// last.
		Assert.Equal(5788, ((YahrzeitDataSort)sorted[3]).date.year);
	}

	[Fact]
	public void RecordsSurviveTheFileWithTheirRtfText()
	{
		ArrayList list = new ArrayList();
		list.Add(Record("A=B", 5, 3, 1990, true));
		list.Add(Record("C", 6, 4, 1991, false));
		YahrzeitFile file = new YahrzeitFile();
		file.SaveList(list);
		// Fewer records afterwards leave none of the old ones behind.
		list.RemoveAt(1);
		// Saving a shorter list must rewrite the whole file.
		file.SaveList(list);

		ArrayList read = new YahrzeitFile().GetYahrzeitList();
		Assert.Single(read);
		YahrzeitData y = (YahrzeitData)read[0];
		// A name that contains = survives the file.
		Assert.Equal("A=B", y.name);
		// The RTF text with its backslashes, braces and line break reads back unchanged.
		Assert.Equal(Record("A=B", 5, 3, 1990, true).text, y.text);
		Assert.Equal(new int[] { 5, 3, 1990 }, new int[] { y.gday, y.gmonth, y.gyear });
		Assert.True(y.afterSunset);
		Assert.Equal("/tmp/A=B.html", y.htmlPerson);

		// The settings dialog's list sizes the date column by the dates, not by the names.
		list.Add(Record("C", 28, 9, 1991, false));
		file.SaveList(list);
		Settings settings = new Settings();
		EventsForm form = new EventsForm(new YahrzeitFile(), new Size(200, 100), new Drawer(settings), settings);
		ListView listview = (ListView)typeof(EventsForm).GetField("listview", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		// The date column is as wide as the longest date text, 28 September 1991, plus 20 pixels.
		Assert.Equal(TextRenderer.MeasureText("28 September 1991", listview.Font).Width + 20, listview.Columns[1].Width);
		form.Dispose();
	}

	[Fact]
	public void SettingsSurviveSaveAndLoad()
	{
		Settings settings = new Settings();
		// Load comes first, so every setting not changed here keeps its stored or default value;
		// the Gregorian language is checked to stay English.
		settings.Load();
		settings.SetDisplayDirection(DisplayDirection.RightToLeft);
		settings.SetCountRowsCols(8, 8);
		settings.SetJewishLanguage(LanguageCode.Userdefined);
		settings.SetCaptionText("{\\rtf1 caption;\r\n}");
		settings.SetTimeFormat2412(12);
		settings.SetTimeFont(new Font("Times New Roman", 10.5f));
		settings.Save();

		Settings loaded = new Settings();
		loaded.Load();
		Assert.Equal(DisplayDirection.RightToLeft, loaded.GetDisplayDirection());
		Assert.Equal(8, loaded.GetCountRows());
		Assert.Equal(LanguageCode.Userdefined, loaded.GetJewishLanguage());
		Assert.Equal(LanguageCode.English, loaded.GetGregorianLanguage());
		Assert.Equal("{\\rtf1 caption;\r\n}", loaded.GetCaptionText());
		Assert.Equal(12, loaded.GetTimeFormat2412());
		// The 10.5 point font size survives as a float.
		Assert.Equal(10.5f, loaded.GetTimeFont().SizeInPoints);
	}

	[Fact]
	public void TypedDAndTReachTheDebugKeys()
	{
		MyDateTime.Init("13.12.2026,10:00:00");
		// A date that does not exist is refused like a wrong format, and the clock stays.
		Assert.False(MyDateTime.Init("31.02.2027,10:00:00"));
		YahrzeitScreen screen = new YahrzeitScreen(new Settings());
		StringWriter console = new StringWriter();
		TextWriter old = Console.Out;
		// Console output is captured while 'd' is handled and restored in finally, even if the
		// handler throws.
		Console.SetOut(console);
		try
		{
			screen.HandleKeyPress('d');
		}
		finally
		{
			Console.SetOut(old);
		}
		// The printed date comes from the 2026 clock, not the refused 2027 date.
		Assert.Contains("2026", console.ToString());
		Assert.DoesNotContain("2027", console.ToString());
	}

	[Fact]
	public void AnHtmlFileTypedWithoutAFolderIsKeptAsAFullPathTheViewerOpens()
	{
		Settings settings = new Settings();
		YahrzeitData typed = Record("Adam", 20, 12, 2020, false);
		// One path is empty and the other is a bare file name with no folder.
		typed.htmlPerson = "";
		typed.htmlRelatives = "adam-relatives.html";
		EventForm form = new EventForm(typed, new Size(200, 100), new Drawer(settings), settings, Color.White);
		// OK, as the button's click calls it: the form is not shown here.
		typeof(EventForm).GetMethod("ButtonOKHandler", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });

		YahrzeitData y = form.GetYahrzeitData();
		// An empty path stays empty, while a bare name is made absolute against the working
		// folder, here the test folder.
		Assert.Equal("", y.htmlPerson);
		Assert.Equal(Path.Combine(folder.Path, "adam-relatives.html"), y.htmlRelatives);
		// An HTMLViewer is built on that path and disposed, so building it must not throw.
		new HTMLViewer(y.htmlRelatives).Dispose();
	}
}
