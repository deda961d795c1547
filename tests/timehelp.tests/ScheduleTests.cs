/*
 * Tests TimeHelp's schedule rows, its time format and its screen layout editor, each test inside a
 * fresh TestFolder, so the files timehelp-schedule and timehelp-settings are read and written in
 * an empty working directory. A settings file is written before a TimeHelp is constructed, because
 * only the instance built afterwards is expected to apply it. Rows are checked through the
 * tab-separated schedule file or through GetCurrentRow for a given moment. Layouts go through a
 * Preview, where FetchReturnData must run before GetReturnData yields the serialized objects.
 * Mouse drags are simulated by calling the protected handlers by reflection, so no window is
 * shown.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class ScheduleTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new class instance for each test and calls Dispose afterwards, so every test
	/// gets its own folder and the old working directory comes back.
	/// </summary>
	private TestFolder folder = new TestFolder();
	public void Dispose() { folder.Dispose(); }

	/// <summary>
	/// Returns the name cell of the row GetCurrentRow picks for the moment, or null when no row is
	/// current, so tests can assert that no row applies.
	/// </summary>
	private static string Name(TimeHelp timeHelp, DateTime now)
	{
		System.Windows.Forms.DataGridViewRow row = timeHelp.GetCurrentRow(now);
		return row == null ? null : TimeHelp.GetCell(row, TimeHelp.COL_NAME);
	}

	[Fact]
	public void RowsAreSortedKeptAndShownWhenTheirTimeHasCome()
	{
		TimeHelp timeHelp = new TimeHelp();
		// Rows are added out of order (2 Jan 09:00, 1 Jan 10:00, 1 Jan 08:30), and SortDGV must
		// order them by date and then time, giving c, a, b.
		timeHelp.AddToDGV("Screen", "2.1.2027", "09:00", "b", "", "", "", "layout b", "");
		timeHelp.AddToDGV("Screen", "1.1.2027", "10:00", "a", "", "", "", "layout a", "");
		timeHelp.AddToDGV("Screen", "1.1.2027", "08:30", "c", "", "", "", "layout c", "");
		timeHelp.SortDGV();

		string[] lines = File.ReadAllLines("timehelp-schedule");
		// Column 3 of each tab-separated line holds the name.
		Assert.Equal(new string[] { "c", "a", "b" }, Array.ConvertAll(lines, l => l.Split('\t')[3]));

		// A new start reads the rows again.
		TimeHelp restarted = new TimeHelp();
		// At 08:29 on 1 January nothing has started, because c begins at 08:30.
		Assert.Null(Name(restarted, new DateTime(2027, 1, 1, 8, 29, 0)));
		// Between 08:30 and 10:00 the latest row already started, c, is current.
		Assert.Equal("c", Name(restarted, new DateTime(2027, 1, 1, 9, 59, 0)));
		// Row a stays current until the end of its own day.
		Assert.Equal("a", Name(restarted, new DateTime(2027, 1, 1, 23, 59, 0)));
		// The end of the day ends a row.
		Assert.Null(Name(restarted, new DateTime(2027, 1, 2, 8, 0, 0)));
		// COL_DIGITAL holds the layout string passed as the eighth argument of AddToDGV.
		Assert.Equal("layout b", TimeHelp.GetCell(restarted.GetCurrentRow(new DateTime(2027, 1, 2, 9, 0, 0)), TimeHelp.COL_DIGITAL));
	}

	[Fact]
	public void TimeInBothFormats()
	{
		// This instance is built before the settings file is rewritten, so it formats 18:05 in
		// 24-hour form.
		Assert.Equal("18:05", new TimeHelp().GetTime(18, 5));
		// The next TimeHelp is the one that must read TimeFormat=1, so the file is written first.
		File.WriteAllText("timehelp-settings", "TimeFormat=1\n");
		TimeHelp twelve = new TimeHelp();
		Assert.Equal(1, twelve.GetTimeFormat());
		Assert.Equal("6:05 PM", twelve.GetTime(18, 5));
		// In 12-hour form hour 0 becomes 12 AM and hour 12 becomes 12 PM.
		Assert.Equal("12:07 AM", twelve.GetTime(0, 7));
		Assert.Equal("12:00 PM", twelve.GetTime(12, 0));
	}

	[Fact]
	public void LayoutStoredByTheEditorLoadsAgain()
	{
		TimeHelp timeHelp = new TimeHelp();
		// A new digital screen holds the date and the clock label.
		Preview empty = timeHelp.GetPreviewObject("", "", true, PreviewType.Standard);
		// FetchReturnData must come first; the returned layout joins objects with ^ and each
		// object's fields with &.
		empty.FetchReturnData();
		string data = empty.GetReturnData();
		Assert.Contains("ID=STR:DATE&ObjType=STR:Label", data);
		Assert.Contains("ID=STR:CLOCK&ObjType=STR:Label", data);

		string text = "X=INT:10&Y=INT:20&Text=STR:Hello%003A world&Font=FONT:NAME#Arial|SIZE#16|BOLD#1|ITALIC#0|UNDERLINE#0|STRIKEOUT#0&Color=COLOR:255/0/0&Type=STR:&ObjType=STR:Text";
		string image = "X=INT:5&Y=INT:6&FileName=STR:none%002Epng&Width=INT:70&Height=INT:80&ObjType=STR:Image";
		// The default screen is fed back with a text object and an image object appended after ^
		// separators.
		Preview loaded = timeHelp.GetPreviewObject("", data + "^" + text + "^" + image, true, PreviewType.Standard);
		loaded.FetchReturnData();
		string again = loaded.GetReturnData();
		// The font name between NAME# and |SIZE is left unchecked; every other field of the text
		// object and the whole image object must come back unchanged.
		Assert.StartsWith(data + "^X=INT:10&Y=INT:20&Text=STR:Hello%003A world&Font=FONT:NAME#", again);
		Assert.Contains("|SIZE#16|BOLD#1|ITALIC#0|UNDERLINE#0|STRIKEOUT#0&Color=COLOR:255/0/0&Type=STR:&ObjType=STR:Text^" + image, again);
		// IsTemplateEmpty is false once objects are added, and true for the default screen that
		// holds only the date and clock labels.
		Assert.False(loaded.IsTemplateEmpty());
		Assert.True(empty.IsTemplateEmpty());
	}

	[Fact]
	public void AnAnalogScreenHoldsTheClock()
	{
		// Analog=Y must be in the settings file before the TimeHelp is built for IsCurrentAnalog
		// to be true.
		File.WriteAllText("timehelp-settings", "Analog=Y\n");
		TimeHelp timeHelp = new TimeHelp();
		Assert.True(timeHelp.IsCurrentAnalog());
		// Given a label with ID DIGITAL, the returned layout holds a Clock object and neither a
		// CLOCK nor a DIGITAL label.
		string digital = "X=INT:1&Y=INT:2&ID=STR:DIGITAL&ObjType=STR:Label";
		Preview preview = timeHelp.GetPreviewObject("", digital, true, PreviewType.Standard);
		preview.FetchReturnData();
		Assert.Contains("ObjType=STR:Clock", preview.GetReturnData());
		Assert.DoesNotContain("CLOCK", preview.GetReturnData());
		Assert.DoesNotContain("DIGITAL", preview.GetReturnData());

		// A screen designed with the digital clock gets an analog clock in the clock label's place.
		Preview designed = timeHelp.GetPreviewObject("X=INT:1&Y=INT:2&ID=STR:CLOCK&ObjType=STR:Label", true, true, PreviewType.Standard);
		// This overload takes the layout as its first argument with two true flags; the CLOCK
		// label in it is still replaced by a Clock object.
		designed.FetchReturnData();
		Assert.Contains("ObjType=STR:Clock", designed.GetReturnData());
		Assert.DoesNotContain("CLOCK", designed.GetReturnData());
	}

	/// <summary>
	/// Invokes Control's protected OnMouseDown, OnMouseMove or OnMouseUp by reflection with a
	/// left-button event at x, y, so a drag runs without showing the editor.
	/// </summary>
	private static void Mouse(Preview editor, string handler, int x, int y)
	{
		typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
	}

	[Fact]
	public void TheEditorResizesPictures()
	{
		TimeHelp timeHelp = new TimeHelp();
		// A picture whose file is missing, at 50,60 and 30 by 20: its right edge dragged out.
		Preview editor = timeHelp.GetPreviewObject("X=INT:50&Y=INT:60&FileName=STR:none%002Epng&Width=INT:30&Height=INT:20&ObjType=STR:Image", false, false, PreviewType.Standard);
		// The press at 85,70 is just right of the right edge (50 + 30 = 80) and halfway down (60 +
		// 20 / 2 = 70).
		Mouse(editor, "OnMouseDown", 85, 70);
		Mouse(editor, "OnMouseMove", 125, 70);
		Mouse(editor, "OnMouseUp", 125, 70);
		editor.FetchReturnData();
		// After the 40-pixel drag from 85 to 125 the width must read 75 while X and Y stay 50 and
		// 60.
		Assert.StartsWith("X=INT:50&Y=INT:60&FileName=STR:none%002Epng&Width=INT:75&", editor.GetReturnData());
		editor.Dispose();

		// A picture whose right edge is dragged onto its left edge.
		Bitmap red = new Bitmap(4, 4);
		// This time the PNG exists in the working folder, so the editor loads a real picture.
		red.Save("red.png", ImageFormat.Png);
		red.Dispose();
		editor = timeHelp.GetPreviewObject("X=INT:50&Y=INT:60&FileName=STR:red%002Epng&Width=INT:30&Height=INT:20&ObjType=STR:Image", false, false, PreviewType.Standard);
		Mouse(editor, "OnMouseDown", 85, 70);
		// Dragging to 50, the picture's own X, must leave a width of 0.
		Mouse(editor, "OnMouseMove", 50, 70);
		Mouse(editor, "OnMouseUp", 50, 70);
		editor.FetchReturnData();
		Assert.Contains("&Width=INT:0&", editor.GetReturnData());
		editor.Dispose();
	}

	[Fact]
	public void TheClockScreenPaintsTheRowsPicture()
	{
		Bitmap red = new Bitmap(4, 4);
		// The bitmap is painted red before it is saved as the picture's file.
		Graphics.FromImage(red).Clear(Color.Red);
		red.Save("red.png", ImageFormat.Png);
		red.Dispose();
		string image = "X=INT:50&Y=INT:60&FileName=STR:red%002Epng&Width=INT:30&Height=INT:20&ObjType=STR:Image";
		// The clock is fixed at 18:30 on 13 December 2026, after the row's 18:00 start, so the row
		// is current when the screen paints.
		MyDateTime.Init("13.12.2026,18:30:00");
		TimeHelp timeHelp = new TimeHelp();
		timeHelp.AddToDGV("Screen", "13.12.2026", "18:00", "Evening", "", "", "", image, "");

		Bitmap screen = new Bitmap(timeHelp.Width, timeHelp.Height);
		timeHelp.DrawToBitmap(screen, new Rectangle(0, 0, screen.Width, screen.Height));
		// Point 65,70 lies inside the picture's rectangle (50 to 80 across, 60 to 80 down), so it
		// must be red.
		Assert.Equal(Color.Red.ToArgb(), screen.GetPixel(65, 70).ToArgb());

		// A picture whose file is gone keeps its name, for the "not found" box and the editor.
		File.Delete("red.png");
		// After the file is deleted, the editor must still return the full image object with its
		// file name.
		Preview missing = timeHelp.GetPreviewObject("", image, false, PreviewType.Standard);
		missing.FetchReturnData();
		Assert.Contains(image, missing.GetReturnData());
	}
}
