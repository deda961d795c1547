/*
 * Shows a modal dialog with two tabs. The first tab lists yahrzeit events, and the second edits
 * how the calendar looks. The constructor copies the current values from Settings and YahrzeitFile
 * into fields and controls, and the Choose, Add, Modify and Remove handlers change only those
 * copies. DoSave, called from the OK button, writes the event list to yahrzeitFile and every
 * setting to settings. Cancel only sets DialogResult. Each list row keeps its YahrzeitData in Tag,
 * and sorting, modifying and saving all read it from there. The settings tab is laid out in two
 * steps: the constructor fixes vertical positions in the y* fields, then ResizeControls places
 * controls horizontally from label widths.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Yahrzeit;

/// <summary>
/// Displays a dialog for defining the events that are written
/// daily in the yahrzeit calendar.
/// </summary>
public class EventsForm : Form
{
	/// <summary>
	/// Read once by FillList in the constructor and written only by SaveList, when OK is pressed.
	/// </summary>
	private YahrzeitFile yahrzeitFile;
	private ListView listview;
	private Button buttonModify;
	private Button buttonRemove;
	/// <summary>
	/// Built from settings and used only to turn gmonth into a month name for the "Date of death"
	/// column.
	/// </summary>
	private LanguageEnglish languageEnglish;

	/// <summary>
	/// cellSize, drawer and settings are passed through to every EventForm that Add and Modify
	/// open.
	/// </summary>
	private Size cellSize;
	private Drawer drawer;
	private Settings settings;

	private TabControl tabControl;
	private TabPage tabPageSettings;
	private Button buttonMoreSettings;

	/// <summary>
	/// Vertical position of the caption-color row. The constructor sets it and ResizeControls reads
	/// it, as with the other y* fields.
	/// </summary>
	private int yBkColorCaption;
	/// <summary>
	/// Working copy shown in the swatch and the caption box background. It reaches settings only in
	/// DoSave.
	/// </summary>
	private Color bkColorCaption;
	private Label labelBackgroundColorCaption;
	private ColorControl colorBackgroundColorCaption;
	private Button buttonBackgroundColorCaption;

	private int yBkColorCells;
	/// <summary>
	/// Also passed to each EventForm as the cell background, so a newly chosen color is used before
	/// OK is pressed.
	/// </summary>
	private Color bkColorCells;
	private Label labelBackgroundColorCells;
	private ColorControl colorBackgroundColorCells;
	private Button buttonBackgroundColorCells;

	private GroupBox gbxCells;
	private RadioButton radioCells6x6;
	private RadioButton radioCells7x7;
	private RadioButton radioCells8x8;
	private RadioButton radioCells9x9;

	private int yFonts;
	private GroupBox gbxFonts;
	private Label  labelFontNote;

	private int yGregorian;
	private Label  labelGregorianNames;
	private ComboBox comboLanguageGregorianNames;

	private int yJewish;
	private Label  labelJewishNames;
	private ComboBox comboLanguageJewishNames;

	private int yTimeFormat;
	private GroupBox gbxTimeFormat;
	private CheckBox checkboxTimeFormatDisplayLeadingZeroes;
	private TextBox textboxTimeFormatSeparator;
	/// <summary>
	/// Only the 24-hour radio is kept as a field. DoSave stores 12 whenever it is unchecked,
	/// including when neither radio was checked.
	/// </summary>
	private RadioButton radio24;

	private int yCaption;
	private Label   labelCaption;
	private YahrzeitTextBox yahrzeitTextboxCaption;

	/// <summary>
	/// Working copy of the cell border color, saved in DoSave.
	/// </summary>
	private Color boxBorderColor;
	private Label labelBoxBorderColor;
	private ColorControl colorBoxBorderColor;
	private Button buttonBoxBorderColor;

	/// <summary>
	/// Working copies of the four fonts and colors, edited by the font dialogs and written back in
	/// DoSave.
	/// </summary>
	private Font dlgGregorianDateFont;
	private Color dlgGregorianDateColor;
	private Font dlgTimeFont;
	private Color dlgTimeColor;
	private Font dlgJewishDateEnglishFont;
	private Color dlgJewishDateEnglishColor;
	private Font dlgJewishDateHebrewFont;
	private Color dlgJewishDateHebrewColor;

	/// <summary>
	/// Orders list rows by the YahrzeitData in each Tag. The column and direction persist between
	/// header clicks.
	/// </summary>
	private class ListViewItemComparer : IComparer
	{
		private	int		col;
		private	bool	ascending;

		public ListViewItemComparer()
		{
			col = 0;
			ascending = true;
		}
	    
		/// <summary>
		/// Clicking the current column again reverses the order, and clicking another column
		/// restarts ascending. For example, from the start state (column 0, ascending), clicking
		/// column 1 sorts by date ascending, and clicking it again sorts descending.
		/// </summary>
		public void Toggle(int newCol)
		{
			if (col == newCol)
			{
				if (ascending) ascending = false;
				else ascending = true;
			}
			else
			{
				col = newCol;
				ascending = true;
			}

		}

		/// <summary>
		/// Column 0 compares names with String.Compare. Column 1 compares DateTime values built
		/// from gyear, gmonth and gday, so an invalid stored date makes the DateTime constructor
		/// throw. Any other column throws ArgumentException, but the list has only columns 0 and 1.
		/// </summary>
		public int Compare( object o1 , object o2 )
		{
			YahrzeitData y1 = (YahrzeitData)((ListViewItem)o1).Tag;
			YahrzeitData y2 = (YahrzeitData)((ListViewItem)o2).Tag;

			if (col == 0)					// Name
			{
				// Descending order swaps the arguments instead of negating the result.
				if (ascending) return String.Compare(y1.name, y2.name);
				else return String.Compare(y2.name, y1.name);
			}

			if (col == 1)					// Gregorian date
			{
				DateTime g1 = new DateTime(y1.gyear, y1.gmonth, y1.gday);
				DateTime g2 = new DateTime(y2.gyear, y2.gmonth, y2.gday);

				if (ascending) return DateTime.Compare(g1,g2);
				else return DateTime.Compare(g2,g1);
			}

			// Reached only for a column index other than 0 or 1.
			throw new ArgumentException();
		}												
	}

	/// <summary>
	/// Fill the list view with the events that are stored in the yahrzeitFile object.
	/// Resizes the columns after filling the list.
	/// </summary>
	private void FillList()
	{
		// Clears the list first so that the items mirror the file's list exactly, in the file's
		// order.
		ArrayList al = yahrzeitFile.GetYahrzeitList();

		listview.Items.Clear();
		foreach (YahrzeitData y in al)
		{
			ListViewItem lvi = new ListViewItem(y.name);
			lvi.Tag = y;
			// The date text is day, month name, year. For example, gday 5, gmonth 3 and gyear 1990
			// give "5 " plus the name of month 3 plus " 1990".
			lvi.SubItems.Add(  y.gday + " " 
							 + languageEnglish.GetGregorianMonthName(y.gmonth) + " "
							 + y.gyear);

			listview.Items.Add(lvi);
		}

		// Columns are widened after all rows exist, because the width depends on the widest text.
		AdjustListviewColumns();
	}

	private void AdjustListviewColumns()
	{
		AdjustListviewColumn(0);
		AdjustListviewColumn(1);
	}

	private void AdjustListviewColumn(int columnNo)
	{
		// The header width is the starting minimum, so a column is never narrower than its
		// caption.
		int columnSize = TextRenderer.MeasureText(listview.Columns[columnNo].Text, listview.Font).Width; 

		for (int i = 0; i < listview.Items.Count; i++)
		{
			ListViewItem lvi = listview.Items[i];

			int textSize;
			// Column 0 text is the item's own Text. Column 1 is read from SubItems.
			if (columnNo == 0)
				textSize = TextRenderer.MeasureText(lvi.Text, listview.Font).Width; 
			else
				textSize = TextRenderer.MeasureText(lvi.SubItems[columnNo].Text, listview.Font).Width; 

			if (textSize > columnSize) columnSize = textSize;
		}

		// Adds 20 px of padding. For example, if the widest text measures 140, the column becomes
		// 160 wide.
		listview.Columns[columnNo].Width = columnSize + 20;
	}

	/// <summary>
	/// Write the events from the list into the yahrzeitFile object.
	/// </summary>
	private void SaveList()
	{
		// Collects the Tag objects in the current display order, which may be a user-chosen sort,
		// and hands them to yahrzeitFile in one call.
		ArrayList yahrzeitDataList = new ArrayList();

		foreach (ListViewItem lvi in listview.Items)
		{
			yahrzeitDataList.Add((YahrzeitData)lvi.Tag);
		}	

		yahrzeitFile.SaveList(yahrzeitDataList);
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="yahrzeitFile">All events defined in this object are written into the dialog.</param>
	/// <param name="cellSize">Size of a cell in the calendar.</param>
	public EventsForm(YahrzeitFile yahrzeitFile, Size cellSize, Drawer drawer, Settings settings)
	{
		this.settings = settings;
		this.drawer = drawer;

		Text = "Settings";

		this.yahrzeitFile = yahrzeitFile;
		this.cellSize = cellSize;

		// Fonts and colors are copied into fields so that the font dialogs can change them without
		// touching settings before OK.
		dlgGregorianDateFont       = settings.GetGregorianDateFont();
		dlgGregorianDateColor      = settings.GetGregorianDateColor();
		dlgTimeFont                = settings.GetTimeFont();
		dlgTimeColor               = settings.GetTimeColor();
		dlgJewishDateEnglishFont   = settings.GetJewishDateEnglishFont();
		dlgJewishDateEnglishColor  = settings.GetJewishDateEnglishColor();
		dlgJewishDateHebrewFont    = settings.GetJewishDateHebrewFont();
		dlgJewishDateHebrewColor   = settings.GetJewishDateHebrewColor();

		languageEnglish = new LanguageEnglish(settings);

		// All later positions are derived from this fixed 620 x 890 size.
		Width = 620;
		Height = 890;

		//
		//	Create tab control etc, finally establish sizes
		//

		tabControl = new TabControl();
		// Leaves 85 px below the tabs for the OK/Cancel/Help row, which is placed at Height - 70.
		tabControl.Width = Width - 10;
		tabControl.Height = Height - 85;
		// Lets TabControlSelected show the More settings button only while the settings tab is
		// active.
		tabControl.Selected += new TabControlEventHandler(TabControlSelected);
		Controls.Add(tabControl);

		TabPage tabPageYahrzeitData = new TabPage();
		tabPageYahrzeitData.Text = "Yahrzeit data";
		tabPageYahrzeitData.Width = Width - 20;
		tabPageYahrzeitData.Height = tabControl.Height - 30;
		tabControl.TabPages.Add(tabPageYahrzeitData);

		tabPageSettings = new TabPage();
		tabPageSettings.Text = "Settings";
		tabPageSettings.Width = Width - 20;
		tabPageSettings.Height = tabControl.Height - 30;
		tabControl.TabPages.Add(tabPageSettings);

		FormBorderStyle = FormBorderStyle.FixedDialog;
		MinimizeBox = false;
		MaximizeBox = false;
		StartPosition = FormStartPosition.CenterScreen;
		
		//
		//	List view with the yahrzeit data
		//

		int y = 5;

		listview = new ListView();
		listview.Location = new Point(5,y);
		// The height leaves room below the list for the button row. With Height 890,
		// tabControl.Height is 805 and the list height is 805-30-40-10-5 = 720. The list therefore
		// ends at y 725, 10 px above the buttons at y 735.
		listview.Size = new Size(Width - 40, tabControl.Height - 30 - 40 - 10 - y);
		listview.LabelEdit = false;
		listview.AllowColumnReorder = false;
		listview.View = View.Details;
		listview.FullRowSelect = true;
		listview.MultiSelect = true;
		listview.GridLines = true;

		ColumnHeader columnHeaderName = new ColumnHeader();
		columnHeaderName.Text = "Name";
		columnHeaderName.TextAlign = HorizontalAlignment.Left;
		// -2 sizes the column to its header text. AdjustListviewColumns later replaces this width.
		columnHeaderName.Width = -2;

		ColumnHeader columnHeaderDeath = new ColumnHeader();
		columnHeaderDeath.Text = "Date of death";
		columnHeaderDeath.TextAlign = HorizontalAlignment.Left;
		columnHeaderDeath.Width = -2;

		listview.Columns.Add(columnHeaderName);
		listview.Columns.Add(columnHeaderDeath);
		listview.DoubleClick			   += new EventHandler(DoubleClickHandler);
		listview.SelectedIndexChanged	   += new EventHandler(SelectedIndexChangedHandler);
		listview.ColumnClick			   += new ColumnClickEventHandler(ColumnClickHandler);
		tabPageYahrzeitData.Controls.Add(listview);

		// FillList runs before the sorter is assigned. ColumnClickHandler casts ListViewItemSorter
		// to ListViewItemComparer, so the sorter must be set before any header click.
		FillList();
		listview.ListViewItemSorter = new ListViewItemComparer();

		//
		//	Buttons to add, modify and remove lines of data
		//

		y = tabControl.Height - 30 - 40;

		Button buttonAdd = new Button();
		buttonAdd.Location = new Point(5, y);
		buttonAdd.Size = new Size(70, 30);
		buttonAdd.Text = "Add";
		buttonAdd.Click += new EventHandler(ButtonAddHandler);
		tabPageYahrzeitData.Controls.Add(buttonAdd);

		buttonModify = new Button();
		// Modify and Remove follow Add from left to right with 5 px gaps.
		buttonModify.Location = new Point(buttonAdd.Location.X + buttonAdd.Width + 5, y);
		buttonModify.Size = new Size(70, 30);
		buttonModify.Text = "Modify";
		buttonModify.Click += new EventHandler(ButtonModifyHandler);
		tabPageYahrzeitData.Controls.Add(buttonModify);

		buttonRemove = new Button();
		buttonRemove.Location = new Point(buttonModify.Location.X + buttonModify.Width + 5, y);
		buttonRemove.Size = new Size(70, 30);
		buttonRemove.Text = "Remove";
		buttonRemove.Click += new EventHandler(ButtonRemoveHandler);
		tabPageYahrzeitData.Controls.Add(buttonRemove);

		//
		//	Controls for selecting background color and cell count
		//

		yBkColorCaption = 5;

		labelBackgroundColorCaption = new Label();
		labelBackgroundColorCaption.Text = "Background color for caption:";
		labelBackgroundColorCaption.AutoSize = true;
		tabPageSettings.Controls.Add(labelBackgroundColorCaption);

		colorBackgroundColorCaption = new ColorControl();
		tabPageSettings.Controls.Add(colorBackgroundColorCaption);
		bkColorCaption = settings.GetBackgroundColorCaption();
		colorBackgroundColorCaption.Color = bkColorCaption;

		buttonBackgroundColorCaption = new Button();
		buttonBackgroundColorCaption.Text = "Choose...";
		buttonBackgroundColorCaption.Click += new EventHandler(ButtonBackgroundColorCaptionHandler);
		tabPageSettings.Controls.Add(buttonBackgroundColorCaption);

		// Each color row sits 40 px below the previous one.
		yBkColorCells = yBkColorCaption + 40;

		labelBackgroundColorCells = new Label();
		labelBackgroundColorCells.Text = "Background color for cells:";
		labelBackgroundColorCells.AutoSize = true;
		tabPageSettings.Controls.Add(labelBackgroundColorCells);

		colorBackgroundColorCells = new ColorControl();
		tabPageSettings.Controls.Add(colorBackgroundColorCells);
		bkColorCells = settings.GetBackgroundColorCells();
		colorBackgroundColorCells.Color = bkColorCells;

		buttonBackgroundColorCells = new Button();
		buttonBackgroundColorCells.Text = "Choose...";
		buttonBackgroundColorCells.Click += new EventHandler(ButtonBackgroundColorCellsHandler);
		tabPageSettings.Controls.Add(buttonBackgroundColorCells);

		gbxCells = new GroupBox();
		gbxCells.Text = "Cells";
		tabPageSettings.Controls.Add(gbxCells);

		// The cell-count radios are stacked 25 px apart inside gbxCells. A radio is checked only
		// when rows and columns both equal its number. For other counts none is checked, and
		// DoSave then leaves the count unchanged.
		int x = 15;

		y = 15;
		int delta_y = 25;

		radioCells6x6 = new RadioButton();
		radioCells6x6.Location = new Point(x, y);
		radioCells6x6.AutoSize = true;
		radioCells6x6.Text = "6x6";
		if ((settings.GetCountRows() == 6) && (settings.GetCountCols() == 6))
			radioCells6x6.Checked = true;
		gbxCells.Controls.Add(radioCells6x6);

		y += delta_y;

		radioCells7x7 = new RadioButton();
		radioCells7x7.Location = new Point(x, y);
		radioCells7x7.AutoSize = true;
		radioCells7x7.Text = "7x7";
		if ((settings.GetCountRows() == 7) && (settings.GetCountCols() == 7))
			radioCells7x7.Checked = true;
		gbxCells.Controls.Add(radioCells7x7);

		y += delta_y;

		radioCells8x8 = new RadioButton();
		radioCells8x8.Location = new Point(x, y);
		radioCells8x8.AutoSize = true;
		radioCells8x8.Text = "8x8";
		if ((settings.GetCountRows() == 8) && (settings.GetCountCols() == 8))
			radioCells8x8.Checked = true;
		gbxCells.Controls.Add(radioCells8x8);

		y += delta_y;

		radioCells9x9 = new RadioButton();
		radioCells9x9.Location = new Point(x, y);
		radioCells9x9.AutoSize = true;
		radioCells9x9.Text = "9x9";
		if ((settings.GetCountRows() == 9) && (settings.GetCountCols() == 9))
			radioCells9x9.Checked = true;
		gbxCells.Controls.Add(radioCells9x9);

		// The group box is sized from the 6x6 radio's width and the bottom of the 9x9 radio, plus
		// 5 px.
		gbxCells.Size = new Size(radioCells6x6.Location.X + radioCells6x6.Width + 5,
			                     radioCells9x9.Location.Y + radioCells9x9.Height + 5);

		//
		//	Controls for selecting fonts.
		//

		yFonts = yBkColorCells + 40;

		gbxFonts = new GroupBox();
		gbxFonts.Text = "Fonts";
		tabPageSettings.Controls.Add(gbxFonts);

		Label labelFontGregorianDate = new Label();
		labelFontGregorianDate.Text = "Gregorian date:";
		labelFontGregorianDate.AutoSize = true;
		gbxFonts.Controls.Add(labelFontGregorianDate);

		Button buttonFontGregorianDate = new Button();
		buttonFontGregorianDate.Text = "Choose...";
		buttonFontGregorianDate.Size = new Size(70, 30);
		buttonFontGregorianDate.Click += new EventHandler(ButtonGregorianDateFontHandler);
		gbxFonts.Controls.Add(buttonFontGregorianDate);

		Label labelFontTime = new Label();
		labelFontTime.Text = "Time:";
		labelFontTime.AutoSize = true;
		gbxFonts.Controls.Add(labelFontTime);

		Button buttonFontTime = new Button();
		buttonFontTime.Text = "Choose...";
		buttonFontTime.Size = new Size(70, 30);
		buttonFontTime.Click += new EventHandler(ButtonTimeFontHandler);
		gbxFonts.Controls.Add(buttonFontTime);

		Label labelFontJewishDateEnglish = new Label();
		labelFontJewishDateEnglish.Text = "Jewish date in English:";
		labelFontJewishDateEnglish.AutoSize = true;
		gbxFonts.Controls.Add(labelFontJewishDateEnglish);

		Button buttonFontJewishDateEnglish = new Button();
		buttonFontJewishDateEnglish.Text = "Choose...";
		buttonFontJewishDateEnglish.Size = new Size(70, 30);
		buttonFontJewishDateEnglish.Click += new EventHandler(ButtonJewishDateEnglishFontHandler);
		gbxFonts.Controls.Add(buttonFontJewishDateEnglish);

		Label labelFontJewishDateHebrew = new Label();
		labelFontJewishDateHebrew.Text = "Jewish date in Hebrew:";
		labelFontJewishDateHebrew.AutoSize = true;
		gbxFonts.Controls.Add(labelFontJewishDateHebrew);

		Button buttonFontJewishDateHebrew = new Button();
		buttonFontJewishDateHebrew.Text = "Choose...";
		buttonFontJewishDateHebrew.Size = new Size(70, 30);
		buttonFontJewishDateHebrew.Click += new EventHandler(ButtonJewishDateHebrewFontHandler);
		gbxFonts.Controls.Add(buttonFontJewishDateHebrew);

		labelFontNote = new Label();
		labelFontNote.Text = "Before entering Yahrzeit data, please design the head and select the count of cells.";
		labelFontNote.Font = new Font("Arial", 8, FontStyle.Bold);
		labelFontNote.TextAlign = ContentAlignment.TopCenter;
		tabPageSettings.Controls.Add(labelFontNote);

		// The widest of the four labels fixes one column for all the Choose buttons, at x = 15 +
		// labelWidth + 10.
		int labelWidth = System.Math.Max(labelFontGregorianDate.Width,
										 System.Math.Max(labelFontTime.Width,
															System.Math.Max(labelFontJewishDateEnglish.Width,
																 		 	labelFontJewishDateHebrew.Width)));

		y = 20;
		labelFontGregorianDate.Location = new Point(15, y);
		// Each button sits 3 px above its label and rows are 35 px apart.
		buttonFontGregorianDate.Location = new Point(15 + labelWidth + 10, y - 3);

		y += 35;
		labelFontTime.Location = new Point(15, y);
		buttonFontTime.Location = new Point(15 + labelWidth + 10, y - 3);

		y += 35;
		labelFontJewishDateEnglish.Location = new Point(15, y);
		buttonFontJewishDateEnglish.Location = new Point(15 + labelWidth + 10, y - 3);

		y += 35;
		labelFontJewishDateHebrew.Location = new Point(15, y);
		buttonFontJewishDateHebrew.Location = new Point(15 + labelWidth + 10, y - 3);

		y+= 35;

		gbxFonts.Location = new Point(5, yFonts);
		// The width ends 10 px right of the buttons. The height is the y after the last 35 px step
		// plus 10.
		gbxFonts.Size = new Size(buttonFontGregorianDate.Location.X + buttonFontGregorianDate.Width + 10,
			                     y + 10);

		// The note occupies the space to the right of the fonts group, out to Width - 20, and is
		// centered on the group's vertical span.
		int x2 = gbxFonts.Location.X + gbxFonts.Width + 10;
		int y2 = gbxFonts.Location.Y;
		int x3 = Width - 20;
		int y3 = gbxFonts.Location.Y + gbxFonts.Height;


		// Measures the wrapped height of the note at the available width x3 - x2. The Graphics and
		// StringFormat are disposed right after measuring.
		Graphics gFontNote = labelFontNote.CreateGraphics();
		StringFormat sfFontNote = new StringFormat(0);
		SizeF  labelFontNoteSize = gFontNote
							 .MeasureString(labelFontNote.Text, labelFontNote.Font,
										    x3 - x2, 
											sfFontNote);
		gFontNote.Dispose();
		sfFontNote.Dispose();
		int h4 = (int)(labelFontNoteSize.Height);
		// Centers the note vertically. For example, a group from y 85 to 245 and a note 30 high
		// give a top of 85 + 80 - 15 = 150.
		labelFontNote.Location = new Point(x2, y2 + (y3 - y2)/2 - h4/2);
		labelFontNote.Size = new Size(x3 - x2, h4);

		//
		//	Controls for selecting language for month names.
		//

		yGregorian = yFonts + gbxFonts.Height + 20;

		labelGregorianNames = new Label();
		labelGregorianNames.Text = "Language for Gregorian month names:";
		labelGregorianNames.AutoSize = true;
		tabPageSettings.Controls.Add(labelGregorianNames);

		comboLanguageGregorianNames = new ComboBox();
		comboLanguageGregorianNames.DropDownStyle = ComboBoxStyle.DropDownList;
		comboLanguageGregorianNames.Items.Add("English");
		comboLanguageGregorianNames.Items.Add("User-defined");

		// For a language code other than these two, no item is selected (SelectedIndex stays -1),
		// and DoSave then leaves that language unchanged.
		switch (settings.GetGregorianLanguage())
		{
		case LanguageCode.English:
			comboLanguageGregorianNames.SelectedIndex = 0;
			break;
		case LanguageCode.Userdefined:
			comboLanguageGregorianNames.SelectedIndex = 1;
			break;
		}

		tabPageSettings.Controls.Add(comboLanguageGregorianNames);

		//
		//	Controls for selecting language for month names.
		//

		yJewish = yGregorian + 40;

		labelJewishNames = new Label();
		labelJewishNames.Text = "Language for Jewish month names:";
		labelJewishNames.AutoSize = true;
		tabPageSettings.Controls.Add(labelJewishNames);

		comboLanguageJewishNames = new ComboBox();
		comboLanguageJewishNames.DropDownStyle = ComboBoxStyle.DropDownList;
		comboLanguageJewishNames.Items.Add("English");
		comboLanguageJewishNames.Items.Add("User-defined");

		switch (settings.GetJewishLanguage())
		{
		case LanguageCode.English:
			comboLanguageJewishNames.SelectedIndex = 0;
			break;
		case LanguageCode.Userdefined:
			comboLanguageJewishNames.SelectedIndex = 1;
			break;
		}

		tabPageSettings.Controls.Add(comboLanguageJewishNames);

		//
		//	Controls for time format
		//

		yTimeFormat = yJewish + 40;

		gbxTimeFormat = new GroupBox();
		gbxTimeFormat.Text = "Time format";
		tabPageSettings.Controls.Add(gbxTimeFormat);

		y = 20;
		checkboxTimeFormatDisplayLeadingZeroes = new CheckBox();
		checkboxTimeFormatDisplayLeadingZeroes.Location = new Point(10, y);
		checkboxTimeFormatDisplayLeadingZeroes.AutoSize = true;
		checkboxTimeFormatDisplayLeadingZeroes.Text = "Display leading zero in hour";
		checkboxTimeFormatDisplayLeadingZeroes.Checked = settings.GetTimeFormatLeadingZeroesInHours();
		gbxTimeFormat.Controls.Add(checkboxTimeFormatDisplayLeadingZeroes);
	

		y += 30;

		Label labelTimeFormat = new Label();
		labelTimeFormat.Location = new Point(10, y);
		labelTimeFormat.AutoSize = true;
		labelTimeFormat.Text = "Separating character between hour and minute:";
		gbxTimeFormat.Controls.Add(labelTimeFormat);

		textboxTimeFormatSeparator = new TextBox();
		// The separator box is placed 10 px right of the auto-sized label, so it moves with the
		// label's text width.
		textboxTimeFormatSeparator.Location = new Point(labelTimeFormat.Location.X + labelTimeFormat.Width + 10, y - 2);
		textboxTimeFormatSeparator.Size = new Size(50, 30);
		textboxTimeFormatSeparator.Text = settings.GetTimeFormatHourMinuteSeparator();
		gbxTimeFormat.Controls.Add(textboxTimeFormatSeparator);

		y += 30;

		// Radio buttons are mutually exclusive within their container, so the panel makes 24 and
		// 12 hour a group of their own.
		Panel panelRadio = new Panel();
		panelRadio.Location = new Point(10, y);

		radio24 = new RadioButton();
		radio24.Location = new Point(5, 5);
		radio24.AutoSize = true;
		radio24.Text = "24 hour";

		// A radio is checked only for a stored value of 24 or 12.
		if (settings.GetTimeFormat2412() == 24)
			radio24.Checked = true;

		panelRadio.Controls.Add(radio24);

		RadioButton radio12 = new RadioButton();
		radio12.Location = new Point(radio24.Location.X + radio24.Width + 10, 5);
		radio12.AutoSize = true;
		radio12.Text = "12 hour (AM/PM)";

		if (settings.GetTimeFormat2412() == 12)
			radio12.Checked = true;

		panelRadio.Controls.Add(radio12);

		gbxTimeFormat.Controls.Add(panelRadio);

		// The panel is sized to enclose the 12-hour radio, which is the rightmost control.
		panelRadio.Size = new Size(radio12.Location.X + radio12.Width + 10,
			                       	   	  radio12.Location.Y + radio12.Height + 5);
		y += panelRadio.Height + 5;

		// The group's width follows the separator text box, which is assumed to be the widest row.
		gbxTimeFormat.Size = new Size(textboxTimeFormatSeparator.Location.X + textboxTimeFormatSeparator.Width + 20, y + 5);

		//
		//	Controls for caption
		//

		yCaption = yTimeFormat + gbxTimeFormat.Height + 20;

		labelCaption = new Label();
		labelCaption.Text = "Caption text:";
		labelCaption.AutoSize = true;
		tabPageSettings.Controls.Add(labelCaption);

		// The constructor gets the stored caption color, and the next line sets BackColor from
		// bkColorCaption. The two are equal at this point.
		yahrzeitTextboxCaption = new YahrzeitTextBox(settings, false, settings.GetBackgroundColorCaption());
		yahrzeitTextboxCaption.BackColor = bkColorCaption;

		if (settings.GetCaptionText() != null)
		{
			// Text starting with "{" is loaded as RTF and anything else as plain text. DoSave
			// always stores Rtf, so after one OK the stored caption is RTF.
			if (settings.GetCaptionText().StartsWith("{"))
				yahrzeitTextboxCaption.Rtf = settings.GetCaptionText();
			else
				yahrzeitTextboxCaption.Text = settings.GetCaptionText();
		}

		tabPageSettings.Controls.Add(yahrzeitTextboxCaption);

		//
		//	Controls for selecting box border color
		//

		labelBoxBorderColor = new Label();
		labelBoxBorderColor.Text = "Cell border color:";
		labelBoxBorderColor.AutoSize = true;
		tabPageSettings.Controls.Add(labelBoxBorderColor);

		colorBoxBorderColor = new ColorControl();
		tabPageSettings.Controls.Add(colorBoxBorderColor);
		boxBorderColor = settings.GetBoxBorderColor();
		colorBoxBorderColor.Color = boxBorderColor;

		buttonBoxBorderColor = new Button();
		buttonBoxBorderColor.Text = "Choose...";
		buttonBoxBorderColor.Click += new EventHandler(ButtonBoxBorderColorHandler);
		tabPageSettings.Controls.Add(buttonBoxBorderColor);

		////
		////	Resize controls
		////

		ResizeControls();

		////
		////	OK, cancel, help
		////

		y = Height - 70;

		buttonMoreSettings = new Button();
		// Hidden at start. TabControlSelected shows it only on the settings tab.
		buttonMoreSettings.Visible = false;
		buttonMoreSettings.Location = new Point(20, y);
		buttonMoreSettings.Size = new Size(150, 30);
		buttonMoreSettings.Text = "More settings...";
		buttonMoreSettings.Click += new EventHandler(ButtonMoreSettingsHandler);
		Controls.Add(buttonMoreSettings);

		Button buttonHelp = new Button();
		// Buttons are placed from right to left: Help at the right edge, then Cancel and OK, each
		// 90 px further left.
		buttonHelp.Location = new Point(Width - 20 - 70, y);
		buttonHelp.Size = new Size(70, 30);
		buttonHelp.Text = "Help...";
		buttonHelp.Click += new EventHandler(ButtonHelpHandler);
		Controls.Add(buttonHelp);

		Button buttonCancel = new Button();
		buttonCancel.Location = new Point(buttonHelp.Location.X - 70 - 20, y);
		buttonCancel.Size = new Size(70, 30);
		buttonCancel.Text = "Cancel";
		buttonCancel.Click += new EventHandler(ButtonCancelHandler);
		Controls.Add(buttonCancel);

		Button buttonOK = new Button();
		buttonOK.Location = new Point(buttonCancel.Location.X - 70 - 20, y);
		buttonOK.Size = new Size(70, 30);
		buttonOK.Text = "OK";
		buttonOK.Click += new EventHandler(ButtonOKHandler);
		Controls.Add(buttonOK);

		// Enter triggers OK and Esc triggers Cancel.
		AcceptButton = buttonOK;
		CancelButton = buttonCancel;

		// Update button state
		UpdateButtonVisibility();
	}

	/// <summary>
	/// Called from constructor, resizes all controls on the settings tab according current desired layout.
	/// </summary>
	private void ResizeControls()
	{
		//
		//	Controls for selecting background color and cell count
		//

		int x2 = System.Math.Max(labelBackgroundColorCaption.Location.X + labelBackgroundColorCaption.Width,
								 labelBackgroundColorCells.Location.X + labelBackgroundColorCells.Width);

		labelBackgroundColorCaption.Location = new Point(5,yBkColorCaption + 3);
		colorBackgroundColorCaption.Location = new Point(5 + x2 + 10, yBkColorCaption - 2);
		colorBackgroundColorCaption.Size = new Size(30, 30);
		buttonBackgroundColorCaption.Location = new Point(colorBackgroundColorCaption.Location.X + colorBackgroundColorCaption.Width + 10,
			yBkColorCaption);
		buttonBackgroundColorCaption.Size = new Size(70, 30);

		labelBackgroundColorCells.Location = new Point(5,yBkColorCells + 3);
		colorBackgroundColorCells.Location = new Point(5 + x2 + 10, yBkColorCells - 2);
		colorBackgroundColorCells.Size = new Size(30, 30);
		buttonBackgroundColorCells.Location = new Point(colorBackgroundColorCells.Location.X + colorBackgroundColorCells.Width + 10,
			yBkColorCells);
		buttonBackgroundColorCells.Size = new Size(70, 30);

		// The cells group is placed 20 px right of the cells' Choose button, with its top aligned
		// to the caption label.
		gbxCells.Location = new Point(buttonBackgroundColorCells.Location.X + buttonBackgroundColorCells.Width + 20, labelBackgroundColorCaption.Location.Y);


		//
		//	Controls for selecting language for month names.
		//

		x2 = System.Math.Max(labelGregorianNames.Location.X + labelGregorianNames.Width,
						     labelJewishNames.Location.X + labelJewishNames.Width);

		labelGregorianNames.Location = new Point(5,yGregorian);
		comboLanguageGregorianNames.Location = new Point(x2 + 10, yGregorian - 3);
		comboLanguageGregorianNames.Size = new Size(150, 30);

		labelJewishNames.Location = new Point(5,yJewish);
		comboLanguageJewishNames.Location = new Point(x2 + 10, yJewish - 3);
		comboLanguageJewishNames.Size = new Size(150, 30);

		//
		//	Controls for caption
		//

		labelCaption.Location = new Point(5, yCaption);

		// The caption editor sits directly under its label, spans the client width minus 10 and is
		// 210 high.
		yahrzeitTextboxCaption.Location = new Point(5, yCaption + labelCaption.Height);
		yahrzeitTextboxCaption.Size = new Size(ClientSize.Width - 10, 210);

		// The border-color row sits 10 px below the caption editor.
		int y2 = yahrzeitTextboxCaption.Location.Y + yahrzeitTextboxCaption.Height + 10;

		//
		//	Controls for time format
		//

		gbxTimeFormat.Location = new Point(5, yTimeFormat);

		//
		//	Controls for selecting box border color
		//

		x2 = labelBoxBorderColor.Location.X + labelBoxBorderColor.Width;

		labelBoxBorderColor.Location = new Point(5,y2 + 3);
		colorBoxBorderColor.Location = new Point(x2 + 10, y2 - 2);
		colorBoxBorderColor.Size = new Size(30, 30);
		buttonBoxBorderColor.Location = new Point(colorBoxBorderColor.Location.X + colorBoxBorderColor.Width + 10,
			y2);
		buttonBoxBorderColor.Size = new Size(70, 30);
	}

	private void ButtonHelpHandler(object sender, EventArgs e)
	{
		// Opens help.html through the shell, using the path from FullFileName.Get.
		System.Diagnostics.Process.Start(FullFileName.Get("help.html"));
	}

	/// <summary>
	/// Called whenever the tab control is changed. Update visibility of controls in other tabs
	/// depending on current page.
	/// </summary>
	private void TabControlSelected(object sender, TabControlEventArgs e)
	{
		// Index 1 is the settings tab, the second page added.
		buttonMoreSettings.Visible = e.TabPageIndex == 1;
	}


	/// <summary>
	/// Called whenever the button labeled "More settings..." is pressed. Display dialog box for more settings.
	/// </summary>
	private void ButtonMoreSettingsHandler(object sender, EventArgs e)
	{
		// Opened modally. Its result is not used here.
		SunsetSettingsDialog d = new SunsetSettingsDialog(new SunsetStrings());
		d.ShowDialog();
	}

	/// <summary>
	/// Called whenever the button labeled "Choose..." is pressed to select the background color
	/// of the caption.
	/// </summary>
	private void ButtonBackgroundColorCaptionHandler(object sender, EventArgs e)
	{
		ColorDialog colorDialog = new ColorDialog();
		// The dialog starts at the current color. On OK the field, the swatch and the caption
		// editor background all change; on Cancel nothing changes.
		colorDialog.Color = bkColorCaption;

		if (colorDialog.ShowDialog() == DialogResult.OK)
		{
			bkColorCaption = colorDialog.Color;
			colorBackgroundColorCaption.Color = bkColorCaption;
			yahrzeitTextboxCaption.BackColor = bkColorCaption;
		}
	}

	/// <summary>
	/// Called whenever the button labeled "Choose..." is pressed to select the background color
	/// in the cells.
	/// </summary>
	private void ButtonBackgroundColorCellsHandler(object sender, EventArgs e)
	{
		ColorDialog colorDialog = new ColorDialog();
		colorDialog.Color = bkColorCells;

		if (colorDialog.ShowDialog() == DialogResult.OK)
		{
			bkColorCells = colorDialog.Color;
			// Only the field and swatch change. The new value is used by later EventForms and
			// saved in DoSave.
			colorBackgroundColorCells.Color = bkColorCells;
		}
	}


	/// <summary>
	/// Called whenever the button labeled "Choose..." is pressed to select font for Gregorian date.
	/// </summary>
	private void ButtonGregorianDateFontHandler(object sender, EventArgs e)
	{
		FontDialog fd = new FontDialog();
		fd.FontMustExist = true;
		fd.ShowColor     = true;
		fd.Color         = dlgGregorianDateColor;
		fd.Font          = dlgGregorianDateFont;

		if (fd.ShowDialog() == DialogResult.OK)
		{
			dlgGregorianDateColor = fd.Color;
			// Rounds the size to whole points by adding 0.5 and flooring. For example, 10.5
			// becomes 11 and 10.4 becomes 10.
			dlgGregorianDateFont = new Font(fd.Font.Name, (int)System.Math.Floor(fd.Font.SizeInPoints + 0.5F), fd.Font.Style);
			
			// Runs the settings layout again after a font choice.
			ResizeControls();
		}
	}

	/// <summary>
	/// Called whenever the button labeled "Choose..." is pressed to select font for time.
	/// </summary>
	private void ButtonTimeFontHandler(object sender, EventArgs e)
	{
		FontDialog fd = new FontDialog();
		fd.FontMustExist = true;
		fd.ShowColor     = true;
		fd.Color         = dlgTimeColor;
		fd.Font          = dlgTimeFont;

		if (fd.ShowDialog() == DialogResult.OK)
		{
			dlgTimeColor = fd.Color;
			// Same rounding as for the Gregorian date font. The other font handlers follow the
			// same pattern.
			dlgTimeFont = new Font(fd.Font.Name, (int)System.Math.Floor(fd.Font.SizeInPoints + 0.5F), fd.Font.Style);

			ResizeControls();
		}
	}

	/// <summary>
	/// Called whenever the button labeled "Choose..." is pressed to select font for Jewish date in English.
	/// </summary>
	private void ButtonJewishDateEnglishFontHandler(object sender, EventArgs e)
	{
		FontDialog fd = new FontDialog();
		fd.FontMustExist = true;
		fd.ShowColor     = true;
		fd.Color         = dlgJewishDateEnglishColor;
		fd.Font          = dlgJewishDateEnglishFont;

		if (fd.ShowDialog() == DialogResult.OK)
		{
			dlgJewishDateEnglishColor = fd.Color;
			dlgJewishDateEnglishFont = new Font(fd.Font.Name, (int)System.Math.Floor(fd.Font.SizeInPoints + 0.5F), fd.Font.Style);

			ResizeControls();
		}
	}
	
	/// <summary>
	/// Called whenever the button labeled "Choose..." is pressed to select font for Jewish date in Hebrew.
	/// </summary>
	private void ButtonJewishDateHebrewFontHandler(object sender, EventArgs e)
	{
		FontDialog fd = new FontDialog();
		fd.FontMustExist = true;
		fd.ShowColor     = true;
		fd.Color         = dlgJewishDateHebrewColor;
		fd.Font          = dlgJewishDateHebrewFont;

		if (fd.ShowDialog() == DialogResult.OK)
		{
			dlgJewishDateHebrewColor = fd.Color;
			dlgJewishDateHebrewFont = new Font(fd.Font.Name, (int)System.Math.Floor(fd.Font.SizeInPoints + 0.5F), fd.Font.Style);
			
			ResizeControls();
		}
	}

	/// <summary>
	/// Called whenever the button labeled "Choose..." is pressed to select the cell border color.
	/// </summary>
	private void ButtonBoxBorderColorHandler(object sender, EventArgs e)
	{
		ColorDialog colorDialog = new ColorDialog();
		// On OK, only the field and the swatch change.
		colorDialog.Color = boxBorderColor;

		if (colorDialog.ShowDialog() == DialogResult.OK)
		{
			boxBorderColor = colorDialog.Color;
			colorBoxBorderColor.Color = boxBorderColor;
		}
	}

	/// <summary>
	/// Called whenever a header in the list is clicked. Sort the list.
	/// </summary>
	private void ColumnClickHandler(object o, ColumnClickEventArgs e)
	{
		((ListViewItemComparer)listview.ListViewItemSorter).Toggle(e.Column);
        // Toggle updates the comparer's column and direction before Sort applies them.
        listview.Sort();
	}

	/// <summary>
	/// Called whenever the button labeled "Add" is pressed. Read an event from an EventForm,
	/// (opened to accept a new event), insert it to the list as a last item and update list view.
	/// </summary>
	public void ButtonAddHandler(object sender, EventArgs e)
	{
		// A new EventForm for a new entry, given the current cell background color.
		EventForm eventForm = new EventForm(cellSize, drawer, settings, bkColorCells);
		
		if (eventForm.ShowDialog() == DialogResult.OK)
		{
			YahrzeitData y = eventForm.GetYahrzeitData();

			// Insert into list view

			ListViewItem lvi = new ListViewItem(y.name);
			lvi.Tag = y;
			lvi.SubItems.Add(  y.gday + " " 
				             + languageEnglish.GetGregorianMonthName(y.gmonth) + " "
                             + y.gyear);

			// The new row is added after the existing rows.
			listview.Items.Add(lvi);

			// Select new item
			for (int i = 0; i < listview.Items.Count; i++)
			{
				// Each row whose Tag Equals the new data is selected and scrolled into view, and
				// every other row is deselected.
				if (((YahrzeitData)listview.Items[i].Tag).Equals(y))
				{
					listview.Items[i].Selected = true;
					listview.EnsureVisible(i);
				}
				else
					listview.Items[i].Selected = false;
			}

			AdjustListviewColumns();
			listview.Focus();
			// Updates the button states to match the new selection.
			UpdateButtonVisibility();

		}

	}		

	/// <summary>
	/// Called whenever the button labeled "Modify" is pressed. Read an event from an EventForm,
	/// (opened to accept a new event), insert it to the list instead of the old one and update list view.
	/// </summary>
	public void ButtonModifyHandler(object sender, EventArgs e)
	{
		DoModify();
	}

	/// <summary>
	/// Called whenever an event is double clicked. Same function as for the modify button.
	/// </summary>
	private void DoubleClickHandler(object sender, EventArgs e)
	{
		DoModify();
	}
	private void DoModify()
	{
		// Works only with exactly one selected row. Otherwise Modify and double-click do nothing.
		if (listview.SelectedIndices.Count == 1)
		{
			EventForm eventForm = new EventForm((YahrzeitData)listview.SelectedItems[0].Tag, cellSize, drawer, settings, bkColorCells);
		
			if (eventForm.ShowDialog() == DialogResult.OK)
			{
				YahrzeitData y = eventForm.GetYahrzeitData();

				ListViewItem lvi = new ListViewItem(y.name);
				lvi.Tag = y;
				lvi.SubItems.Add(  y.gday + " " 
					             + languageEnglish.GetGregorianMonthName(y.gmonth) + " "
                                 + y.gyear);

				// Removing and then inserting at the same index keeps the edited row in its old
				// position.
				int i = listview.SelectedIndices[0];
				listview.Items.RemoveAt(i);
				listview.Items.Insert(i, lvi);

				// Select new item
				for (int j = 0; j < listview.Items.Count; j++)
				{
					// Selects only the first matching row. No deselect pass is needed, because the
					// single selected row was the one replaced.
					if (((YahrzeitData)listview.Items[j].Tag).Equals(y))
					{
						listview.Items[j].Selected = true;
						listview.EnsureVisible(j);
						break;
					}
				}

				AdjustListviewColumns();
				listview.Focus();
				UpdateButtonVisibility();
			}
		}
	}

	/// <summary>
	/// Called whenever the button labeled "Remove" is pressed. Remove all selected items and update
	/// list view.
	/// </summary>
	public void ButtonRemoveHandler(object sender, EventArgs e)
	{
		if (listview.SelectedIndices.Count > 0)
		{
			ArrayList al = new ArrayList();

			// Indices are copied first and then sorted in descending order, so that each removal
			// leaves the remaining indices valid. For example, for selected rows 1 and 3, row 3 is
			// removed before row 1. Removing row 1 first would shift old row 3 to index 2.
			for (int i = 0; i < listview.SelectedIndices.Count; i++)
			{
				al.Add(listview.SelectedIndices[i]);
			}			

			al.Sort();
			al.Reverse();

			foreach (int i in al)
			{
				listview.Items.RemoveAt(i);
			}

			AdjustListviewColumns();
			UpdateButtonVisibility();
		}
	}

	/// <summary>
	/// Enables the Modify and Remove buttons depending on the current selection in the list view.
	/// </summary>
	private void UpdateButtonVisibility()
	{
		// Remove needs at least one selected row, and Modify needs exactly one.
		bool anythingSelected = listview.SelectedIndices.Count > 0;
		bool oneItemSelected = listview.SelectedIndices.Count == 1;

		buttonModify.Enabled = oneItemSelected;
		buttonRemove.Enabled = anythingSelected;
	}
	private void SelectedIndexChangedHandler(object sender, EventArgs e)
	{
		// Enables buttons modify and remove dependent on current selection
		UpdateButtonVisibility();
	}


	/// <summary>
	/// Called whenever button OK is pressed. Save data. Return DialogResult.OK if ok.
	/// </summary>
	public void ButtonOKHandler(object sender, EventArgs e)
	{
		// DoSave as shown returns true on every path, so OK always closes the dialog with
		// DialogResult.OK.
		if (DoSave()) DialogResult = DialogResult.OK;
	}

	/// <summary>
	/// Called whenever button Cancel is pressed. Return DialogResult.Cancel
	/// </summary>
	public void ButtonCancelHandler(object sender, EventArgs e)
	{
		DialogResult = DialogResult.Cancel;
	}

	/// <summary>
	/// Called from ButtonOKHandler to save all data. If return false, do not exit dialog
	/// </summary>
	private bool DoSave()
	{
		//
		//	Yahrzeit file
		//
		
		SaveList();

		//
		//	Set in settings as those are collected when we're done
		//

		settings.SetBackgroundColorCaption(bkColorCaption);
		settings.SetBackgroundColorCells(bkColorCells);

		// A SelectedIndex of -1 matches neither case, so the language stays as it was.
		switch (comboLanguageGregorianNames.SelectedIndex)
		{
		case 0:
			settings.SetGregorianLanguage(LanguageCode.English);
			break;
		case 1:
			settings.SetGregorianLanguage(LanguageCode.Userdefined);
			break;
		}

		switch (comboLanguageJewishNames.SelectedIndex)
		{
		case 0:
			settings.SetJewishLanguage(LanguageCode.English);
			break;
		case 1:
			settings.SetJewishLanguage(LanguageCode.Userdefined);
			break;
		}

		// Always stored as RTF, which the constructor recognizes by its leading "{".
		settings.SetCaptionText(yahrzeitTextboxCaption.Rtf);

		settings.SetBoxBorderColor(boxBorderColor);
		settings.SetTimeFormatLeadingZeroesInHours(checkboxTimeFormatDisplayLeadingZeroes.Checked);
		settings.SetTimeFormatHourMinuteSeparator(textboxTimeFormatSeparator.Text);
		settings.SetTimeFormat2412(radio24.Checked ? 24 : 12);

		settings.SetGregorianDateFont(dlgGregorianDateFont);
		settings.SetGregorianDateColor(dlgGregorianDateColor);
		settings.SetTimeFont(dlgTimeFont);
		settings.SetTimeColor(dlgTimeColor);
		settings.SetJewishDateEnglishFont(dlgJewishDateEnglishFont);
		settings.SetJewishDateEnglishColor(dlgJewishDateEnglishColor);
		settings.SetJewishDateHebrewFont(dlgJewishDateHebrewFont);
		settings.SetJewishDateHebrewColor(dlgJewishDateHebrewColor);

		// At most one of these radios is checked, since they share gbxCells. If none is checked,
		// the row and column count is not written.
		if (radioCells6x6.Checked) settings.SetCountRowsCols(6,6);
		if (radioCells7x7.Checked) settings.SetCountRowsCols(7,7);
		if (radioCells8x8.Checked) settings.SetCountRowsCols(8,8);
		if (radioCells9x9.Checked) settings.SetCountRowsCols(9,9);

		return true;
	}



}
