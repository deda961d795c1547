/*
 * Builds a modal form for entering or editing one location: a name, latitude and longitude as
 * degrees, minutes and a direction, a time zone as hours and minutes, and an elevation, pre-filled
 * from a given Location when one is passed. The constructor lays everything out by hand: it
 * measures the label widths to find one shared input column, steps each row down by a fixed
 * height, and places each control a little to the right of the previous one's right edge. When OK
 * is pressed the fields are checked in a fixed order, and the first failure shows a message and
 * keeps the dialog open. Only when all checks pass is a new Location built and DialogResult set to
 * OK, and GetLocation hands that object back to the caller.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

/// <summary>
/// Represents the dialog for creating or modifying the location of the Jewish Shabbat Times plug-in.
/// </summary>
internal class JewishShabbatTimesLocationDialog : Form
{
	// These are used by event handlers
	private TimeHelp timeHelp;
	/// <summary>
	/// Holds the location passed in, or null when adding. It is replaced only when OK passes
	/// validation, so after Cancel GetLocation returns the original object or null.
	/// </summary>
	private Location loc;
	/// <summary>
	/// Names the typed name must not match. The OK handler tests it with Contains against the raw
	/// text box text, so the match is exact: no trimming and no case folding.
	/// </summary>
	private ArrayList forbiddenLocations;

	/// <summary>
	/// The input controls are kept as fields because buttonOKClicked reads them after the
	/// constructor has returned.
	/// </summary>
	private TextBox textboxName;
	private TextBox textboxLatitudeDeg;
	private TextBox textboxLatitudeMin;
	private RadioButton radioLatitudeN;
	private RadioButton radioLatitudeS;
	private TextBox textboxLongitudeDeg;
	private TextBox textboxLongitudeMin;
	private RadioButton radioLongitudeE;
	private RadioButton radioLongitudeW;
	private TextBox textboxTimeZoneHour;
	private TextBox textboxTimeZoneMin;
	private TextBox textboxElevation;

	/// <summary>
	/// the constructor for adding a new location
	/// </summary>
	/// <param name="forbiddenLocations">a list of location names that the user cannot have. This
	/// list includes standard locations and existing custom locations</param>
	public JewishShabbatTimesLocationDialog(TimeHelp timeHelp, ArrayList forbiddenLocations) : this (timeHelp, forbiddenLocations, null)
	{
	}

	/// <summary>
	/// the constructor for modifying an existing location or adding a new one (if loc is null)
	/// </summary>
	/// <param name="loc">
	///	The location being edited, so the fields are pre-filled with the appropriate
	///	values. If loc is null, this function is called to add a new location, so
	///	fields are left empty.
	/// </param>
	/// <param name="forbiddenLocations">a list of location names that the user cannot have. This
	/// list includes standard locations and existing custom locations, but should exclude
	/// the one being modified</param>
	public JewishShabbatTimesLocationDialog(TimeHelp timeHelp, ArrayList forbiddenLocations, Location loc)
	{
		this.timeHelp = timeHelp;
		this.loc = loc;
		this.forbiddenLocations = forbiddenLocations;

		// -----------------

		Size = new Size(400, 250);
		Text = timeHelp.GetString(172);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MinimizeBox = false;
		MaximizeBox = false;
		StartPosition = FormStartPosition.CenterScreen;

		// ----------------------------------------------------------

		// calculate the longest label string
		Label labelName = new Label();
		labelName.Text = timeHelp.GetString(173);
		labelName.AutoSize = true;

		Label labelLatitude = new Label();
		labelLatitude.Text = timeHelp.GetString(174);
		labelLatitude.AutoSize = true;

		Label labelLongitude = new Label();
		labelLongitude.Text = timeHelp.GetString(175);
		labelLongitude.AutoSize = true;

		Label labelTimeZone = new Label();
		labelTimeZone.Text = timeHelp.GetString(176);
		labelTimeZone.AutoSize = true;

		Label labelElevation = new Label();
		labelElevation.Text = timeHelp.GetString(177);
		labelElevation.AutoSize = true;

		// One Graphics object serves every MeasureString call below. It must exist before the
		// first measurement and is disposed only after the last one.
		Graphics g = CreateGraphics();

		int w1 = (int) g.MeasureString(labelName.Text, labelName.Font).Width;
		int w2 = (int) g.MeasureString(labelLatitude.Text, labelLatitude.Font).Width;
		int w3 = (int) g.MeasureString(labelLongitude.Text, labelLongitude.Font).Width;
		int w4 = (int) g.MeasureString(labelTimeZone.Text, labelTimeZone.Font).Width;
		int w5 = (int) g.MeasureString(labelElevation.Text, labelElevation.Font).Width;

		// maxw becomes the widest label plus 6 pixels, and every row's first input starts at x =
		// maxw so the inputs line up. Example: widths 60, 72, 80, 70 and 65 give maxw = 80 + 6 =
		// 86.
		int maxw = w1;
		if (w2 > maxw) maxw = w2;
		if (w3 > maxw) maxw = w3;
		if (w4 > maxw) maxw = w4;
		if (w5 > maxw) maxw = w5;
		maxw += 6;

		// lay out the controls

		int y = 3;
		const int yheight = 30;

		labelName.Location = new Point(3, y + 2);
		Controls.Add(labelName);

		textboxName = new TextBox();

		if (loc != null)
			textboxName.Text = loc.Name;

		textboxName.Location = new Point(maxw, y);
		textboxName.AutoSize = true;
		// The name box is made wide enough for twenty X characters. This sets only its display
		// width and does not limit how much can be typed.
		textboxName.Width = (int) g.MeasureString("XXXXXXXXXXXXXXXXXXXX", textboxName.Font).Width;
		Controls.Add(textboxName);

		y += yheight;

		// ----------

		labelLatitude.Location = new Point(3, y + 2);
		Controls.Add(labelLatitude);

		textboxLatitudeDeg = new TextBox();

		if (loc != null)
			textboxLatitudeDeg.Text = Convert.ToString(loc.LatitudeDegrees);

		textboxLatitudeDeg.Location = new Point(maxw, y);
		textboxLatitudeDeg.AutoSize = true;
		// The degree and minute boxes are sized to four zeros, which is enough for values such as
		// 180 or -12.
		textboxLatitudeDeg.Width = (int) g.MeasureString("0000", textboxLatitudeDeg.Font).Width;
		Controls.Add(textboxLatitudeDeg);

		Label degLatitude = new Label();
		degLatitude.Text = timeHelp.GetString(178);
		degLatitude.AutoSize = true;
		// Each unit label is placed 10 pixels right of the box before it, and the next box 10
		// pixels right of that label. The whole row therefore shifts together if any string's
		// width changes.
		degLatitude.Location = new Point(textboxLatitudeDeg.Location.X + textboxLatitudeDeg.Width + 10, y + 2);
		Controls.Add(degLatitude);

		textboxLatitudeMin = new TextBox();

		if (loc != null)
			textboxLatitudeMin.Text = Convert.ToString(loc.LatitudeMinutes);

		textboxLatitudeMin.Location = new Point(degLatitude.Location.X + degLatitude.Width + 10, y);
		textboxLatitudeMin.AutoSize = true;
		textboxLatitudeMin.Width = (int) g.MeasureString("0000", textboxLatitudeMin.Font).Width;
		Controls.Add(textboxLatitudeMin);

		Label minLatitude = new Label();
		minLatitude.Text = timeHelp.GetString(179);
		minLatitude.AutoSize = true;
		minLatitude.Location = new Point(textboxLatitudeMin.Location.X + textboxLatitudeMin.Width + 10, y + 2);
		Controls.Add(minLatitude);

		// The N and S radios share their own panel so they form one mutually exclusive group.
		// Without it they would group with every other radio directly on the form, including E and
		// W.
		Panel panelLatitude = new Panel();
		panelLatitude.Location = new Point(minLatitude.Location.X + minLatitude.Width + 10, minLatitude.Location.Y);

		// N stays at the panel's origin, and S is placed 10 pixels to the right of N's right edge.
		radioLatitudeN = new RadioButton();
		radioLatitudeN.Text = timeHelp.GetString(180);
		radioLatitudeN.AutoSize = true;
		panelLatitude.Controls.Add(radioLatitudeN);

		radioLatitudeS = new RadioButton();
		radioLatitudeS.Text = timeHelp.GetString(181);
		radioLatitudeS.AutoSize = true;
		radioLatitudeS.Location = new Point(radioLatitudeN.Location.X + radioLatitudeN.Width + 10, 0);
		panelLatitude.Controls.Add(radioLatitudeS);

		Controls.Add(panelLatitude);

		// When adding, nothing is pre-checked here. The OK handler refuses to continue while both
		// radios of a pair are unchecked.
		if (loc != null)
		{
			if (loc.LatitudeType == LatitudeTypeEnum.North)
				radioLatitudeN.Checked = true;
			else if (loc.LatitudeType == LatitudeTypeEnum.South)
				radioLatitudeS.Checked = true;
		}

		// This next function adjusts the panel size so that it fits
		// the controls inside it.
		AdjustPanelSize(panelLatitude);

		y += yheight;

		// ----------

		labelLongitude.Location = new Point(3, y + 2);
		Controls.Add(labelLongitude);

		textboxLongitudeDeg = new TextBox();

		if (loc != null)
			textboxLongitudeDeg.Text = Convert.ToString(loc.LongitudeDegrees);

		textboxLongitudeDeg.Location = new Point(maxw, y);
		textboxLongitudeDeg.AutoSize = true;
		textboxLongitudeDeg.Width = (int) g.MeasureString("0000", textboxLongitudeDeg.Font).Width;
		Controls.Add(textboxLongitudeDeg);

		Label degLongitude = new Label();
		degLongitude.Text = timeHelp.GetString(178);
		degLongitude.AutoSize = true;
		degLongitude.Location = new Point(textboxLongitudeDeg.Location.X + textboxLongitudeDeg.Width + 10, y + 2);
		Controls.Add(degLongitude);

		textboxLongitudeMin = new TextBox();

		if (loc != null)
			textboxLongitudeMin.Text = Convert.ToString(loc.LongitudeMinutes);

		textboxLongitudeMin.Location = new Point(degLongitude.Location.X + degLongitude.Width + 10, y);
		textboxLongitudeMin.AutoSize = true;
		textboxLongitudeMin.Width = (int) g.MeasureString("0000", textboxLongitudeMin.Font).Width;
		Controls.Add(textboxLongitudeMin);

		Label minLongitude = new Label();
		minLongitude.Text = timeHelp.GetString(179);
		minLongitude.AutoSize = true;
		minLongitude.Location = new Point(textboxLongitudeMin.Location.X + textboxLongitudeMin.Width + 10, y + 2);
		Controls.Add(minLongitude);

		Panel panelLongitude = new Panel();
		panelLongitude.Location = new Point(minLongitude.Location.X + minLongitude.Width + 10, minLongitude.Location.Y);

		radioLongitudeE = new RadioButton();
		radioLongitudeE.Text = timeHelp.GetString(182);
		radioLongitudeE.AutoSize = true;
		panelLongitude.Controls.Add(radioLongitudeE);

		radioLongitudeW = new RadioButton();
		radioLongitudeW.Text = timeHelp.GetString(183);
		radioLongitudeW.AutoSize = true;
		radioLongitudeW.Location = new Point(radioLongitudeE.Location.X + radioLongitudeE.Width + 10, 0);
		panelLongitude.Controls.Add(radioLongitudeW);

		Controls.Add(panelLongitude);

		if (loc != null)
		{
			if (loc.LongitudeType == LongitudeTypeEnum.East)
				radioLongitudeE.Checked = true;
			else if (loc.LongitudeType == LongitudeTypeEnum.West)
				radioLongitudeW.Checked = true;
		}

		// This next function adjusts the panel size so that it fits
		// the controls inside it.
		AdjustPanelSize(panelLongitude);

		y += yheight;

		// -------------

		labelTimeZone.Location = new Point(3, y + 2);
		Controls.Add(labelTimeZone);

		textboxTimeZoneHour = new TextBox();

		if (loc != null)
			textboxTimeZoneHour.Text = Convert.ToString(loc.TimeZoneHour);

		textboxTimeZoneHour.Location = new Point(maxw, y);
		textboxTimeZoneHour.AutoSize = true;
		textboxTimeZoneHour.Width = (int) g.MeasureString("0000", textboxTimeZoneHour.Font).Width;
		Controls.Add(textboxTimeZoneHour);

		Label hourTimeZone = new Label();
		hourTimeZone.Text = timeHelp.GetString(184);
		hourTimeZone.AutoSize = true;
		hourTimeZone.Location = new Point(textboxTimeZoneHour.Location.X + textboxTimeZoneHour.Width + 10, y + 2);
		Controls.Add(hourTimeZone);

		textboxTimeZoneMin = new TextBox();

		if (loc != null)
			textboxTimeZoneMin.Text = Convert.ToString(loc.TimeZoneMin);

		textboxTimeZoneMin.Location = new Point(hourTimeZone.Location.X + hourTimeZone.Width + 10, y);
		textboxTimeZoneMin.AutoSize = true;
		textboxTimeZoneMin.Width = (int) g.MeasureString("0000", textboxTimeZoneMin.Font).Width;
		Controls.Add(textboxTimeZoneMin);

		Label minTimeZone = new Label();
		minTimeZone.Text = timeHelp.GetString(185);
		minTimeZone.AutoSize = true;
		minTimeZone.Location = new Point(textboxTimeZoneMin.Location.X + textboxTimeZoneMin.Width + 10, y + 2);
		Controls.Add(minTimeZone);

		y += yheight;

		// ------------

		labelElevation.Location = new Point(3, y + 2);
		Controls.Add(labelElevation);

		textboxElevation = new TextBox();

		if (loc != null)
			textboxElevation.Text = Convert.ToString(loc.Elevation);

		textboxElevation.Location = new Point(maxw, y);
		textboxElevation.AutoSize = true;
		// The elevation box is sized to five zeros so it can show the larger values an elevation
		// may take.
		textboxElevation.Width = (int) g.MeasureString("00000", textboxName.Font).Width;
		Controls.Add(textboxElevation);

		Label metreElevation = new Label();
		metreElevation.Text = timeHelp.GetString(186);
		metreElevation.AutoSize = true;
		metreElevation.Location = new Point(textboxElevation.Location.X + textboxElevation.Width + 10, y + 2);
		Controls.Add(metreElevation);

		// All measuring is finished, so the Graphics object from CreateGraphics is released here.
		g.Dispose();

		// ---------

		Button buttonCancel = new Button();
		buttonCancel.Text = timeHelp.GetString(4);
		// Cancel is 100x30 and sits 10 pixels in from the bottom-right of the client area, and OK
		// goes 10 pixels to its left. Example: with a client width of 384, Cancel is at x = 274
		// and OK at x = 164.
		buttonCancel.Location = new Point(ClientSize.Width - 10 - 100, ClientSize.Height - 10 - 30);
		buttonCancel.Size = new Size(100, 30);
		buttonCancel.Click += new EventHandler(buttonCancelClicked);
		Controls.Add(buttonCancel);

		Button buttonOK = new Button();
		buttonOK.Text = timeHelp.GetString(3);
		buttonOK.Size = new Size(100, 30);
		buttonOK.Location = new Point(buttonCancel.Location.X - 10 - buttonOK.Width, buttonCancel.Location.Y);
		buttonOK.Click += new EventHandler(buttonOKClicked);
		Controls.Add(buttonOK);

		// Enter activates OK's click handler, so validation also runs from the keyboard, and Esc
		// activates Cancel.
		AcceptButton = buttonOK;
		CancelButton = buttonCancel;
	}

	/// <summary>
	/// Adjusts the panel size so that it's just large enough
	/// to fit its contained controls.
	/// </summary>
	/// <param name="panel">the panel to adjust; assumes that the panel
	/// contains other controls</param>
	private void AdjustPanelSize(Panel panel)
	{
		// The panel is sized to the largest right edge and bottom edge among its children.
		// Example: radios at x = 0 with width 50 and at x = 60 with width 40 give a width of 100.
		// A panel with no children becomes 0x0.
		int width = 0;
		int height = 0;

		foreach (Control ctrl in panel.Controls)
		{
			int ctrlright = ctrl.Location.X + ctrl.Width;
			int ctrlbottom = ctrl.Location.Y + ctrl.Height;

			if (ctrlright > width) width = ctrlright;
			if (ctrlbottom > height) height = ctrlbottom;
		}

		panel.Size = new Size(width, height);
	}

	// --------------------------------
	//  Event handlers
	// --------------------------------

	private void buttonOKClicked(object sender, EventArgs e)
	{
		// Major validation is done before converting the fields into a Location structure.

		if (textboxName.Text == "")
		{
			// Each failed check shows its message and returns without setting DialogResult, so the
			// dialog stays open with the user's input intact.
			MessageBox.Show(timeHelp.GetString(187), timeHelp.GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		else if (forbiddenLocations.Contains(textboxName.Text))
		{
			// When modifying, the caller is expected to leave the location's own name out of this
			// list; otherwise keeping the unchanged name would be rejected here.
			MessageBox.Show(timeHelp.GetString(188), timeHelp.GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		else if (!JewishShabbatTimesSettings.checkNumber(textboxLatitudeDeg, 0, 65))
		{
			// The checks run top to bottom, so only the first bad field is reported. The ranges
			// are latitude degrees 0 to 65, longitude degrees 0 to 180, and each minutes field 0
			// to 59.
			MessageBox.Show(timeHelp.GetString(189), timeHelp.GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		else if (!JewishShabbatTimesSettings.checkNumber(textboxLatitudeMin, 0, 59))
		{
			MessageBox.Show(timeHelp.GetString(190), timeHelp.GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		else if (!radioLatitudeN.Checked && !radioLatitudeS.Checked)
		{
			MessageBox.Show(timeHelp.GetString(191), timeHelp.GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		else if (!JewishShabbatTimesSettings.checkNumber(textboxLongitudeDeg, 0, 180))
		{
			MessageBox.Show(timeHelp.GetString(192), timeHelp.GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		else if (!JewishShabbatTimesSettings.checkNumber(textboxLongitudeMin, 0, 59))
		{
			MessageBox.Show(timeHelp.GetString(193), timeHelp.GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		else if (!radioLongitudeE.Checked && !radioLongitudeW.Checked)
		{
			MessageBox.Show(timeHelp.GetString(194), timeHelp.GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		else if (!JewishShabbatTimesSettings.checkNumber(textboxTimeZoneHour, -12, 12))
		{
			// The time zone hour takes -12 to 12, while its minutes field accepts only 0 to 59, so
			// a sign can be entered only in the hour field.
			MessageBox.Show(timeHelp.GetString(195), timeHelp.GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		else if (!JewishShabbatTimesSettings.checkNumber(textboxTimeZoneMin, 0, 59))
		{
			MessageBox.Show(timeHelp.GetString(196), timeHelp.GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		else if (!JewishShabbatTimesSettings.checkNumber(textboxElevation, 0))
		{
			// Elevation is checked with a lower bound of 0 and no upper bound.
			MessageBox.Show(timeHelp.GetString(197), timeHelp.GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}

		// -----------

		loc = new Location();

		// These conversions run only after every check above has passed. A new object is built, so
		// the Location passed to the constructor is never changed.
		loc.Name = textboxName.Text;
		loc.LatitudeDegrees = Convert.ToInt32(textboxLatitudeDeg.Text);
		loc.LatitudeMinutes = Convert.ToInt32(textboxLatitudeMin.Text);
		// South is chosen whenever N is unchecked; this is reliable because the checks above
		// guarantee one of the two radios is checked. The same holds for East and West below.
		loc.LatitudeType = radioLatitudeN.Checked ? LatitudeTypeEnum.North : LatitudeTypeEnum.South;
		loc.LongitudeDegrees = Convert.ToInt32(textboxLongitudeDeg.Text);
		loc.LongitudeMinutes = Convert.ToInt32(textboxLongitudeMin.Text);
		loc.LongitudeType = radioLongitudeE.Checked ? LongitudeTypeEnum.East : LongitudeTypeEnum.West;
		loc.TimeZoneHour = Convert.ToInt32(textboxTimeZoneHour.Text);
		loc.TimeZoneMin = Convert.ToInt32(textboxTimeZoneMin.Text);
		loc.Elevation = Convert.ToInt32(textboxElevation.Text);

		// Setting DialogResult on a modally shown form closes it, and ShowDialog then returns OK.
		DialogResult = DialogResult.OK;
	}

	private void buttonCancelClicked(object sender, EventArgs e)
	{
		// Cancel leaves loc as it was passed in, which is null when adding.
		DialogResult = DialogResult.Cancel;
	}

	// --------------------------------

	/// <summary>
	/// Retrieves the validated Location object
	/// </summary>
	/// <returns></returns>
	public Location GetLocation()
	{
		// After OK this is a new object, not the one passed in. When editing, a caller needs both:
		// the old one to look the entry up by name and this one to replace it, as
		// JewishCustomLocations.Modify takes.
		return loc;
	}
}
