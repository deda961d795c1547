using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// The full-screen clock ("Personal"): the date and the time, digital or analog, or the screen of
/// the schedule row whose time has come. S opens the settings window with the schedule.
/// </summary>
public class TimeHelp : Form
{
	/// <summary>
	/// The analog clock's side is the screen height divided by this.
	/// </summary>
	private const float PROP = 1.6f;

	// Columns of the schedule: type, date (d.M.yyyy), time (HH:mm), name, two values, the analog
	// layout, the digital layout, the id.
	public const int COL_DATE = 1;
	public const int COL_TIME = 2;
	public const int COL_NAME = 3;
	public const int COL_ANALOG = 6;
	public const int COL_DIGITAL = 7;
	private const int COLUMN_COUNT = 9;

	private Label labelDate;
	private Label labelClock;
	private DataGridView dgv;
	private TimeHelpSettings settings;
	private Timer timer;
	private string shown;

	[STAThread]
	public static void Main(string[] args)
	{
		string loading = "";

		foreach (string s in args)
		{
			if (s == "timehelp")
				loading = "timehelp";

			if (s.IndexOf("datetime=") == 0)
			{
				bool ok;
				try
				{
					ok = MyDateTime.Init(s.Substring("datetime=".Length));
				}
				catch
				{
					ok = false;
				}
				if (!ok)
				{
					MessageBox.Show("Format: datetime=DD.MM.YYYY,hh:mm:ss");
					return;
				}
			}
		}

		if (loading == "timehelp")
			Application.Run(new TimeHelp());
	}

	public TimeHelp()
	{
		settings = new TimeHelpSettings();

		FormBorderStyle = FormBorderStyle.None;
		Location = new Point(0, 0);
		Size = Screen.PrimaryScreen.Bounds.Size;
		// Text fields of the layout editor start black.
		BackColor = Color.White;
		DoubleBuffered = true;
		KeyPreview = true;

		labelDate = new Label();
		labelDate.AutoSize = true;
		labelDate.Font = new Font("Arial", 48);
		labelDate.ForeColor = Color.Black;
		Controls.Add(labelDate);

		labelClock = new Label();
		labelClock.AutoSize = true;
		labelClock.Font = new Font("Arial", 160, FontStyle.Bold);
		labelClock.ForeColor = Color.Black;
		Controls.Add(labelClock);

		dgv = new DataGridView();
		dgv.AllowUserToAddRows = false;
		dgv.ReadOnly = true;
		dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		dgv.RowHeadersVisible = false;
		int[] header = { 301, 302, 303, 304, 305, 306, 307, 308, 309 };
		for (int i = 0; i < COLUMN_COUNT; i++)
		{
			dgv.Columns.Add("c" + i, GetString(header[i]));
			// Only type, date, time and name are for the eye.
			dgv.Columns[i].Visible = i <= COL_NAME;
		}
		LoadSchedule();

		UpdateScreen();

		timer = new Timer();
		timer.Interval = 500;
		timer.Tick += new EventHandler(TimerHandler);
		timer.Start();
	}

	#region Clock screen

	private void TimerHandler(object sender, EventArgs e)
	{
		UpdateScreen();
	}

	/// <summary>
	/// Sets the labels and repaints when the minute, the clock kind or the row shown has changed.
	/// </summary>
	public void UpdateScreen()
	{
		DateTime now = MyDateTime.Now;
		DataGridViewRow row = GetCurrentRow(now);
		string key = now.ToString("yyyyMMddHHmm") + "/" + IsCurrentAnalog() + "/" + GetTimeFormat() + "/" + (row == null ? "" : GetCell(row, COL_ANALOG) + GetCell(row, COL_DIGITAL));
		if (key == shown)
			return;
		shown = key;

		labelDate.Text = now.ToString("dddd, d MMMM yyyy", CultureInfo.InvariantCulture);
		labelDate.Location = new Point(ClientSize.Width / 2 - labelDate.Width / 2, 20);
		labelClock.Text = IsCurrentAnalog() ? "" : GetTime(now.Hour, now.Minute);
		labelClock.Location = new Point(ClientSize.Width / 2 - labelClock.Width / 2, ClientSize.Height / 2 - labelClock.Height / 2);

		// A row's screen holds its own copies of the date and the clock.
		labelDate.Visible = row == null;
		labelClock.Visible = row == null;
		Invalidate();
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);

		DataGridViewRow row = GetCurrentRow(MyDateTime.Now);
		if (row != null)
		{
			Preview preview = GetPreviewObject(GetCell(row, COL_ANALOG), GetCell(row, COL_DIGITAL), false, PreviewType.Standard);
			preview.PaintIt(e.Graphics, new Dictionary<string, string>());
			preview.DisposeData();
			preview.Dispose();
		}
		else if (IsCurrentAnalog())
		{
			DateTime now = MyDateTime.Now;
			int x1, y1, x2, y2;
			AnalogClock.GetStandardValues(e.Graphics, labelDate, ClientSize, PROP, out x1, out y1, out x2, out y2);
			AnalogClock.Draw(e.Graphics, now.Hour, now.Minute, x1, y1, x2, y2, labelClock.ForeColor, (int)labelClock.Font.Size, PROP);
		}
	}

	protected override void OnKeyUp(KeyEventArgs e)
	{
		base.OnKeyUp(e);

		if (e.KeyCode == Keys.F1)
		{
			string filename = FullFileName.Get("help.html");
			if (File.Exists(filename))
			{
				// Mono 6.8 finds xdg-open but never runs it, and throws.
				try
				{
					Process.Start(filename);
				}
				catch (Exception ex)
				{
					MessageBox.Show(filename + ": " + ex.Message, GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			else
				MessageBox.Show(filename + " " + GetString(310), GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		else if (e.KeyCode == Keys.S)
		{
			TimeHelpSettingsDialog dlg = new TimeHelpSettingsDialog(this, dgv, settings);
			dlg.ShowDialog();
			dlg.Dispose();
			// The grid had the focus in the window; the keys come back to the clock.
			Focus();
			UpdateScreen();
		}
	}

	#endregion

	#region Schedule

	/// <summary>
	/// The row shown now: of the rows dated today whose time has come, the one with the latest
	/// time; null when there is none.
	/// </summary>
	public DataGridViewRow GetCurrentRow(DateTime now)
	{
		DataGridViewRow current = null;
		DateTime currentTime = DateTime.MinValue;
		foreach (DataGridViewRow row in dgv.Rows)
		{
			DateTime rowTime = GetRowTime(GetCell(row, COL_DATE), GetCell(row, COL_TIME));
			if (rowTime.Date == now.Date && rowTime <= now && rowTime >= currentTime)
			{
				current = row;
				currentTime = rowTime;
			}
		}
		return current;
	}

	public static string GetCell(DataGridViewRow row, int col)
	{
		object value = row.Cells[col].Value;
		return value == null ? "" : value.ToString();
	}

	public void AddToDGV(string type, string date, string time, string name, string value1, string value2, string analogData, string digitalData, string id)
	{
		dgv.Rows.Add(type, date, time, name, value1, value2, analogData, digitalData, id);
	}

	/// <summary>
	/// Orders the rows by date, then time, and keeps them in the schedule file.
	/// </summary>
	public void SortDGV()
	{
		List<object[]> rows = new List<object[]>();
		foreach (DataGridViewRow row in dgv.Rows)
		{
			object[] values = new object[COLUMN_COUNT];
			for (int i = 0; i < COLUMN_COUNT; i++)
				values[i] = GetCell(row, i);
			rows.Add(values);
		}
		// OrderBy is stable: rows of equal times keep their order.
		dgv.Rows.Clear();
		foreach (object[] values in rows.OrderBy(v => GetRowTime((string)v[COL_DATE], (string)v[COL_TIME])))
			dgv.Rows.Add(values);
		SaveSchedule();
	}

	/// <summary>
	/// The date and time of a row; DateTime.MaxValue when either can't be read.
	/// </summary>
	private static DateTime GetRowTime(string dateText, string timeText)
	{
		DateTime date, time;
		if (!ParseDate(dateText, out date) || !ParseTime(timeText, out time))
			return DateTime.MaxValue;
		return date + time.TimeOfDay;
	}

	/// <summary>
	/// The schedule file: one row a line, its fields separated by tabs.
	/// </summary>
	public void SaveSchedule()
	{
		StreamWriter sw = new StreamWriter(FullFileName.Get("timehelp-schedule"), false, Encoding.UTF8);
		foreach (DataGridViewRow row in dgv.Rows)
		{
			string[] values = new string[COLUMN_COUNT];
			for (int i = 0; i < COLUMN_COUNT; i++)
				values[i] = GetCell(row, i).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
			sw.WriteLine(string.Join("\t", values));
		}
		sw.Close();
	}

	private void LoadSchedule()
	{
		dgv.Rows.Clear();
		try
		{
			foreach (string line in File.ReadAllLines(FullFileName.Get("timehelp-schedule"), Encoding.UTF8))
			{
				string[] values = line.Split('\t');
				if (values.Length == COLUMN_COUNT)
					dgv.Rows.Add(values);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Reads a date written d.M.yyyy, as the schedule keeps it.
	/// </summary>
	public static bool ParseDate(string text, out DateTime date)
	{
		return DateTime.TryParseExact(text, "d.M.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
	}

	/// <summary>
	/// Reads a time written HH:mm; the date part of the result is today.
	/// </summary>
	public static bool ParseTime(string text, out DateTime time)
	{
		return DateTime.TryParseExact(text, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
	}

	#endregion

	#region Called by the layout editor and the generators

	public bool IsCurrentAnalog()
	{
		return settings.Get("Analog", "N") == "Y";
	}

	/// <summary>
	/// 0 for 24-hour time, 1 for 12-hour time.
	/// </summary>
	public int GetTimeFormat()
	{
		return settings.Get("TimeFormat", "0") == "1" ? 1 : 0;
	}

	/// <summary>
	/// 18 and 5 give "18:05", or "6:05 PM" in 12-hour time.
	/// </summary>
	public string GetTime(int hour, int minute)
	{
		if (GetTimeFormat() == 0)
			return hour.ToString("D2") + ":" + minute.ToString("D2");
		int hour12 = hour % 12 == 0 ? 12 : hour % 12;
		return hour12 + ":" + minute.ToString("D2") + (hour >= 12 ? " PM" : " AM");
	}

	/// <summary>
	/// The layout editor on this screen's date, clock and background, with the analog or the
	/// digital layout as the clock kind is now.
	/// </summary>
	public Preview GetPreviewObject(string analogData, string digitalData, bool headless, PreviewType previewType)
	{
		return GetPreviewObject(IsCurrentAnalog() ? analogData : digitalData, IsCurrentAnalog(), headless, previewType);
	}

	/// <summary>
	/// The layout editor for the given clock kind, whatever the clock kind is now.
	/// </summary>
	public Preview GetPreviewObject(string data, bool analog, bool headless, PreviewType previewType)
	{
		DateTime now = MyDateTime.Now;
		Label clock = new Label();
		clock.AutoSize = true;
		clock.Font = labelClock.Font;
		clock.ForeColor = labelClock.ForeColor;
		clock.Text = analog ? "" : GetTime(now.Hour, now.Minute);
		clock.Size = clock.PreferredSize;
		clock.Location = new Point(ClientSize.Width / 2 - clock.Width / 2, ClientSize.Height / 2 - clock.Height / 2);

		Preview preview = new Preview(this, labelDate, clock, BackgroundImage, BackColor, PROP, labelClock.ForeColor, (int)labelClock.Font.Size, data, headless, previewType);
		clock.Dispose();
		return preview;
	}

	#endregion

	#region Strings

	public string GetString(int id)
	{
		switch (id)
		{
			case 3: return "OK";
			case 4: return "Cancel";
			case 24: return "Generated";
			case 51: return "The image could not be loaded";
			case 60: return "Error";
			case 66: return "Text field";
			case 67: return "Text:";
			case 68: return "Font...";
			case 69: return "The text must not be empty";
			case 70: return "Layout";
			case 71: return "Holiday:";
			case 72: return "%H = holiday";
			case 73: return "Announcement of a holiday:";
			case 74: return "%N = days, %H = holiday";
			case 75: return "Omer:";
			case 76: return "%O = day of the Omer";
			case 77: return "Rosh Hodesh:";
			case 78: return "First of two days:";
			case 79: return "Second of two days:";
			case 80: return "The text must not contain '|'";
			case 81: return "The holiday text must contain %H";
			case 82: return "The announcement must contain %N and %H";
			case 83: return "The Omer text must contain %O";
			case 106: return "%H in %N days";
			case 107: return "Rosh Hodesh";
			case 108: return "Rosh Hodesh (first day)";
			case 109: return "Rosh Hodesh (second day)";
			case 114: return "Candle lighting";
			case 115: return "Havdalah";
			case 172: return "Location";
			case 173: return "Name:";
			case 174: return "Latitude:";
			case 175: return "Longitude:";
			case 176: return "Time zone:";
			case 177: return "Elevation:";
			case 178: return "degrees";
			case 179: return "minutes";
			case 180: return "N";
			case 181: return "S";
			case 182: return "E";
			case 183: return "W";
			case 184: return "hours";
			case 185: return "minutes";
			case 186: return "metres (0 if not known)";
			case 187: return "Name must not be empty";
			case 188: return "Location already exists";
			case 189: return "Latitude degrees must be a number and between 0 and 65";
			case 190: return "Latitude minutes must be a number and between 0 and 59";
			case 191: return "N or S must be selected";
			case 192: return "Longitude degrees must be a number and between 0 and 180";
			case 193: return "Longitude minutes must be a number and between 0 and 59";
			case 194: return "E or W must be selected";
			case 195: return "Time zone hour must be a number and between -12 and 12";
			case 196: return "Time zone minutes must be a number and between 0 and 59";
			case 197: return "Elevation must be a number and equal or greater than 0";
			case 208: return "Candle lighting time";
			case 209: return "Havdalah time";
			case 210: return "16:30";
			case 211: return "4:30 PM";
			case 212: return "17:45";
			case 213: return "5:45 PM";
			// The settings window and its dialogs
			case 300: return "Settings";
			case 301: return "Type";
			case 302: return "Date";
			case 303: return "Time";
			case 304: return "Name";
			case 305: return "Value 1";
			case 306: return "Value 2";
			case 307: return "Analog layout";
			case 308: return "Digital layout";
			case 309: return "Id";
			case 310: return "could not be found";
			case 311: return "New...";
			case 312: return "Edit...";
			case 313: return "Remove";
			case 314: return "Analog clock";
			case 315: return "Digital clock";
			case 316: return "24-hour time";
			case 317: return "12-hour time (AM/PM)";
			case 318: return "Screen";
			case 319: return "Date (d.M.yyyy):";
			case 320: return "Time (HH:mm):";
			case 321: return "The date does not exist";
			case 322: return "The time must be written HH:mm";
			case 323: return "Jewish holidays...";
			case 324: return "Shabbat times...";
			case 325: return "Language:";
			case 326: return "Diaspora";
			case 327: return "Israel";
			case 328: return "First date (d.M.yyyy):";
			case 329: return "Last date (d.M.yyyy):";
			case 330: return "Days before a holiday it is announced:";
			case 331: return "Analog template...";
			case 332: return "Digital template...";
			case 333: return "The template has nothing in it";
			case 334: return "The template announces holidays, but no days before are given";
			case 335: return "The number of days must be 0 or more";
			case 336: return "The last date is before the first date";
			case 337: return "Add...";
			case 338: return "Modify...";
			case 339: return "Remove...";
			case 340: return "Do you really want to remove the location?";
			case 341: return "Question";
			case 342: return "Candle lighting, minutes before sunset:";
			case 343: return "Havdalah, minutes after sunset";
			case 344: return "Havdalah, degrees below the horizon plus minutes";
			case 345: return "Candle lighting template, analog...";
			case 346: return "Candle lighting template, digital...";
			case 347: return "Havdalah template, analog...";
			case 348: return "Havdalah template, digital...";
			case 349: return "A location must be selected";
			case 350: return "The minutes must be a number, 0 or more";
			case 351: return "The degrees must be a number";
			default: return "";
		}
	}

	#endregion
}

/// <summary>
/// The settings of the clock in the file "timehelp-settings" beside the program, one key=value
/// line each; every Set writes the file.
/// </summary>
public class TimeHelpSettings
{
	private const string FILENAME = "timehelp-settings";
	private Dictionary<string, string> values = new Dictionary<string, string>();

	public TimeHelpSettings()
	{
		try
		{
			foreach (string line in File.ReadAllLines(FullFileName.Get(FILENAME), Encoding.UTF8))
			{
				int p = line.IndexOf('=');
				if (p > 0)
					values[line.Substring(0, p)] = line.Substring(p + 1);
			}
		}
		catch
		{
		}
	}

	public string Get(string key, string defaultValue)
	{
		string value;
		return values.TryGetValue(key, out value) ? value : defaultValue;
	}

	public void Set(string key, string value)
	{
		values[key] = value == null ? "" : value.Replace('\r', ' ').Replace('\n', ' ');
		StreamWriter sw = new StreamWriter(FullFileName.Get(FILENAME), false, Encoding.UTF8);
		foreach (KeyValuePair<string, string> kvp in values)
			sw.WriteLine(kvp.Key + "=" + kvp.Value);
		sw.Close();
	}
}
