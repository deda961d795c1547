/*
 * Builds a dialog that lays out labelled boxes from top to bottom, then a rich text box for the
 * cell text, then a preview control. The Drawer repaints the preview with the current RTF each
 * time the text changes. When editing, the controls are filled from the given record. On OK the
 * inputs are checked and a new YahrzeitData is built only then, and GetYahrzeitData hands it out
 * afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Yahrzeit;

/// <summary>
/// Dialog for one yahrzeit record: name, date of death, after sunset, the text of the cell and the
/// html files. The cell is shown as the board will draw it.
/// </summary>
public class EventForm : Form
{
	/// <summary>
	/// Set only by ButtonOKHandler once the name and date pass. It stays null after Cancel, on
	/// closing the window, or when OK was refused.
	/// </summary>
	private YahrzeitData yahrzeitData;
	private Drawer drawer;
	private Color bkColor;

	private TextBox textboxName;
	private TextBox textboxDay;
	private TextBox textboxMonth;
	private TextBox textboxYear;
	private CheckBox checkboxAfterSunset;
	private YahrzeitTextBox yahrzeitTextboxText;
	private TextBox textboxHtmlPerson;
	private TextBox textboxHtmlRelatives;
	private Control cellPreview;

	/// <summary>
	/// Constructor for a new record.
	/// </summary>
	public EventForm(Size cellSize, Drawer drawer, Settings settings, Color bkColor)
		: this(null, cellSize, drawer, settings, bkColor)
	{
	}

	/// <summary>
	/// Constructor to edit a record; the record itself stays unchanged, GetYahrzeitData returns a
	/// new one.
	/// </summary>
	public EventForm(YahrzeitData y, Size cellSize, Drawer drawer, Settings settings, Color bkColor)
	{
		this.drawer = drawer;
		this.bkColor = bkColor;

		Text = "Yahrzeit data";
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MinimizeBox = false;
		MaximizeBox = false;
		StartPosition = FormStartPosition.CenterScreen;

		int y0 = 10;

		textboxName = new TextBox();
		AddRow("Name:", textboxName, 300, ref y0);

		textboxDay = new TextBox();
		AddRow("Day of death:", textboxDay, 50, ref y0);
		textboxMonth = new TextBox();
		AddRow("Month (1-12):", textboxMonth, 50, ref y0);
		textboxYear = new TextBox();
		AddRow("Year:", textboxYear, 80, ref y0);

		checkboxAfterSunset = new CheckBox();
		checkboxAfterSunset.Text = "Died after sunset";
		checkboxAfterSunset.AutoSize = true;
		checkboxAfterSunset.Location = new Point(10, y0);
		Controls.Add(checkboxAfterSunset);
		y0 += 30;

		textboxHtmlPerson = new TextBox();
		AddRow("HTML file (person):", textboxHtmlPerson, 300, ref y0);
		textboxHtmlRelatives = new TextBox();
		AddRow("HTML file (relatives):", textboxHtmlRelatives, 300, ref y0);

		AddLabel("Text:", y0);
		y0 += 20;

		// The text box and the buttons are at least 460 pixels wide, and a wider cell widens the
		// whole form.
		int width = Math.Max(cellSize.Width, 460);

		yahrzeitTextboxText = new YahrzeitTextBox(settings, true, bkColor);
		yahrzeitTextboxText.Location = new Point(10, y0);
		yahrzeitTextboxText.Size = new Size(width, 180);
		yahrzeitTextboxText.TextChanged += new EventHandler(TextChangedHandler);
		Controls.Add(yahrzeitTextboxText);
		y0 += yahrzeitTextboxText.Height + 10;

		AddLabel("Cell on the board:", y0);
		y0 += 20;

		cellPreview = new Control();
		cellPreview.Location = new Point(10, y0);
		// One pixel larger than the cell, so the rectangle built in CellPreviewPaintHandler from
		// Width-1 and Height-1 has exactly the cell size.
		cellPreview.Size = new Size(cellSize.Width + 1, cellSize.Height + 1);
		cellPreview.Paint += new PaintEventHandler(CellPreviewPaintHandler);
		Controls.Add(cellPreview);
		y0 += cellPreview.Height + 10;

		Button buttonCancel = new Button();
		buttonCancel.Text = "Cancel";
		buttonCancel.Size = new Size(70, 30);
		buttonCancel.Location = new Point(10 + width - 70, y0);
		buttonCancel.Click += new EventHandler(ButtonCancelHandler);
		Controls.Add(buttonCancel);

		Button buttonOK = new Button();
		buttonOK.Text = "OK";
		buttonOK.Size = new Size(70, 30);
		buttonOK.Location = new Point(buttonCancel.Location.X - 70 - 20, y0);
		buttonOK.Click += new EventHandler(ButtonOKHandler);
		Controls.Add(buttonOK);

		AcceptButton = buttonOK;
		CancelButton = buttonCancel;

		// Leaves room below y0 for the 30-pixel buttons and a 10-pixel margin.
		ClientSize = new Size(width + 20, y0 + 40);

		// y here is the record to edit, not a coordinate; y0 is the running top of the layout.
		if (y != null)
		{
			textboxName.Text = y.name;
			textboxDay.Text = Convert.ToString(y.gday);
			textboxMonth.Text = Convert.ToString(y.gmonth);
			textboxYear.Text = Convert.ToString(y.gyear);
			checkboxAfterSunset.Checked = y.afterSunset;
			textboxHtmlPerson.Text = y.htmlPerson;
			textboxHtmlRelatives.Text = y.htmlRelatives;

			// As for the caption: text starting with "{" is RTF, anything else plain text.
			if (y.text != null && y.text.StartsWith("{"))
				yahrzeitTextboxText.Rtf = y.text;
			else
				yahrzeitTextboxText.Text = y.text;
		}
	}

	private void AddLabel(string text, int y0)
	{
		Label label = new Label();
		label.Text = text;
		label.AutoSize = true;
		label.Location = new Point(10, y0);
		Controls.Add(label);
	}

	private void AddRow(string text, TextBox textbox, int width, ref int y0)
	{
		// The label sits 3 pixels lower than its box.
		AddLabel(text, y0 + 3);

		// Boxes start at x 160, beside labels at x 10. Each row moves y0 down 30, so name, day,
		// month and year start at 10, 40, 70 and 100.
		textbox.Location = new Point(160, y0);
		textbox.Width = width;
		Controls.Add(textbox);

		y0 += 30;
	}

	private void TextChangedHandler(object sender, EventArgs e)
	{
		cellPreview.Invalidate();
	}

	private void CellPreviewPaintHandler(object sender, PaintEventArgs e)
	{
		// A throwaway record carrying only the text, so the preview shows the cell text without
		// name or date.
		YahrzeitData y = new YahrzeitData();
		// Read as RTF even when the record was loaded as plain text, because the box converts it.
		y.text = yahrzeitTextboxText.Rtf;

		Rectangle rect = new Rectangle(0, 0, cellPreview.Width - 1, cellPreview.Height - 1);
		// Filled first, since DrawRecord draws on top of what is already there.
		e.Graphics.FillRectangle(new SolidBrush(bkColor), rect);
		drawer.DrawRecord(e.Graphics, rect, y, false, true, true, true, true, bkColor);
	}

	/// <summary>
	/// Refuses an empty name and a date that does not exist, and keeps the dialog open then.
	/// </summary>
	private void ButtonOKHandler(object sender, EventArgs e)
	{
		// Only an exactly empty name is refused; a name of spaces passes.
		if (textboxName.Text == "")
		{
			MessageBox.Show("Name must not be empty", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return;
		}

		DateTime date;
		try
		{
			// Convert.ToInt32 throws on empty text, non-numbers and overflow. The DateTime
			// constructor throws on impossible dates such as 31 in month 4 or 29 February 2023.
			// The catch below handles all of these alike.
			date = new DateTime(Convert.ToInt32(textboxYear.Text), Convert.ToInt32(textboxMonth.Text), Convert.ToInt32(textboxDay.Text));
		}
		catch
		{
			MessageBox.Show("The date of death does not exist", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return;
		}

		// A new object each time, so a record handed to the constructor is never changed.
		yahrzeitData = new YahrzeitData();
		yahrzeitData.name = textboxName.Text;
		yahrzeitData.text = yahrzeitTextboxText.Rtf;
		yahrzeitData.gday = date.Day;
		yahrzeitData.gmonth = date.Month;
		yahrzeitData.gyear = date.Year;
		yahrzeitData.afterSunset = checkboxAfterSunset.Checked;
		yahrzeitData.htmlPerson = GetHtmlFileName(textboxHtmlPerson.Text);
		yahrzeitData.htmlRelatives = GetHtmlFileName(textboxHtmlRelatives.Text);

		DialogResult = DialogResult.OK;
	}

	/// <summary>
	/// HTMLViewer needs a full path: a name without a folder is a file beside the program. A full
	/// path and an empty name stay as they are.
	/// </summary>
	private static string GetHtmlFileName(string name)
	{
		// A relative name with a folder also goes through FullFileName.Get, and GetFullPath then
		// resolves any ".." parts.
		if (name == "" || Path.IsPathRooted(name))
			return name;
		return Path.GetFullPath(FullFileName.Get(name));
	}

	private void ButtonCancelHandler(object sender, EventArgs e)
	{
		DialogResult = DialogResult.Cancel;
	}

	/// <summary>
	/// Null unless OK succeeded, so callers must check before use.
	/// </summary>
	public YahrzeitData GetYahrzeitData()
	{
		return yahrzeitData;
	}
}
