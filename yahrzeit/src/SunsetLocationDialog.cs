/*
 * Shows a form for entering or editing one location. The constructor lays out labelled text boxes
 * and radio pairs row by row, filling them from loc when one is passed. On OK, buttonOKClicked
 * checks the fields in a fixed order and stops at the first failure with a message box. Only when
 * every check passes does it build a new Location and set DialogResult, which closes the form.
 * Callers then read the result through GetLocation.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

class SunsetLocationDialog : Form
{
	// class members
	SunsetStrings sunsetStrings;
	/// <summary>
	/// Starts as the location being edited, or null for a new one, and is replaced only on a
	/// successful OK, so after Cancel GetLocation returns what was passed in.
	/// </summary>
	Location loc;
	/// <summary>
	/// Names the user may not choose; the typed text is matched against its elements by equality.
	/// </summary>
	ArrayList forbiddenLocations;

	// dialog components
	TextBox textboxName;
	TextBox textboxLatitudeDeg;
	TextBox textboxLatitudeMin;
	RadioButton radioLatitudeN;
	RadioButton radioLatitudeS;
	TextBox textboxLongitudeDeg;
	TextBox textboxLongitudeMin;
	RadioButton radioLongitudeE;
	RadioButton radioLongitudeW;
	TextBox textboxTimeZoneHour;
	TextBox textboxTimeZoneMin;
	TextBox textboxElevation;

	// constructors
	public SunsetLocationDialog(SunsetStrings sunsetStrings, ArrayList forbiddenLocations) : this(sunsetStrings, forbiddenLocations, null)
	{
	}

	/// <summary>
	/// Builds every control in code; a non-null loc supplies the initial field values and radio
	/// choices.
	/// </summary>
	public SunsetLocationDialog(SunsetStrings sunsetStrings, ArrayList forbiddenLocations, Location loc)
	{
		this.sunsetStrings=sunsetStrings;
		this.loc=loc;
		this.forbiddenLocations=forbiddenLocations;

		// set form size
		this.Size=new Size(400,250); // estimation
		// The caption and all label texts come from sunsetStrings, so the measured widths below
		// depend on the loaded strings.
		this.Text=sunsetStrings.GetString(SunsetStrings.CAPTION_LOCATION);

		// borders
		this.FormBorderStyle=FormBorderStyle.FixedDialog;
		this.MinimizeBox=false;
		this.MaximizeBox=false;

		// form should start at the center of the screen
		this.StartPosition=FormStartPosition.CenterScreen;

		// labels for textboxes
		Label labelName=new Label();
		labelName.Text=sunsetStrings.GetString(SunsetStrings.LABEL_NAME);
		labelName.AutoSize=true;
		Label labelLatitude=new Label();
		labelLatitude.Text=sunsetStrings.GetString(SunsetStrings.LABEL_LATITUDE);
		labelLatitude.AutoSize=true;
		Label labelLongitude=new Label();
		labelLongitude.Text=sunsetStrings.GetString(SunsetStrings.LABEL_LONGITUDE);
		labelLongitude.AutoSize=true;
		Label labelTimeZone=new Label();
		labelTimeZone.Text=sunsetStrings.GetString(SunsetStrings.LABEL_TIMEZONE);
		labelTimeZone.AutoSize=true;
		Label labelElevation=new Label();
		labelElevation.Text=sunsetStrings.GetString(SunsetStrings.LABEL_ELEVATION);
		labelElevation.AutoSize=true;
		// A temporary Graphics measures the labels and the sample texts so that the columns fit
		// the current font.
		Graphics g=CreateGraphics();
		int labelWidth1=(int)g.MeasureString(labelName.Text,labelName.Font).Width;
		int labelWidth2=(int)g.MeasureString(labelLatitude.Text,labelLatitude.Font).Width;
		int labelWidth3=(int)g.MeasureString(labelLongitude.Text,labelLongitude.Font).Width;
		int labelWidth4=(int)g.MeasureString(labelTimeZone.Text,labelTimeZone.Font).Width;
		int labelWidth5=(int)g.MeasureString(labelElevation.Text,labelElevation.Font).Width;
		// The text-box column starts at the widest of the five labels plus 6 pixels, so every
		// field lines up whatever the label lengths are.
		int labelWidth=labelWidth1;
		if (labelWidth2>labelWidth)
			labelWidth=labelWidth2;
		if (labelWidth3>labelWidth)
			labelWidth=labelWidth3;
		if (labelWidth4>labelWidth)
			labelWidth=labelWidth4;
		if (labelWidth5>labelWidth)
			labelWidth=labelWidth5;
		labelWidth+=6;
		// Each row sits 30 pixels below the previous one, and each row label is placed 2 pixels
		// lower than its text box.
		int spaceTop=3;
		int lineHeight=30;

		// name
		labelName.Location=new Point(3,spaceTop+2);
		Controls.Add(labelName);
		textboxName=new TextBox();
		if (loc!=null)
			textboxName.Text=loc.Name;
		textboxName.Location=new Point(labelWidth,spaceTop);
		textboxName.AutoSize=true;
		// The width of twenty wide characters in the box's font.
		textboxName.Width=(int)g.MeasureString("XXXXXXXXXXXXXXXXXXXX",textboxName.Font).Width; // estimation
		Controls.Add(textboxName);
		spaceTop+=lineHeight;

		// latitude
		labelLatitude.Location=new Point(3,spaceTop+2);
		Controls.Add(labelLatitude);
		textboxLatitudeDeg=new TextBox();
		if (loc!=null)
			textboxLatitudeDeg.Text=Convert.ToString(loc.LatitudeDegrees);
		textboxLatitudeDeg.Location=new Point(labelWidth,spaceTop);
		textboxLatitudeDeg.AutoSize=true;
		// Numeric boxes are sized to the width of four digits.
		textboxLatitudeDeg.Width=(int)g.MeasureString("0000",textboxLatitudeDeg.Font).Width; // estimation
		Controls.Add(textboxLatitudeDeg);
		Label deg1=new Label();
		deg1.Text=sunsetStrings.GetString(SunsetStrings.TEXT_DEGREES);
		deg1.AutoSize=true;
		// Each unit label and the box after it sit 10 pixels right of the previous control's right
		// edge, chaining the row from left to right.
		deg1.Location=new Point(textboxLatitudeDeg.Location.X+textboxLatitudeDeg.Width+10,spaceTop+2);
		Controls.Add(deg1);
		textboxLatitudeMin=new TextBox();
		if (loc!=null)
			textboxLatitudeMin.Text=Convert.ToString(loc.LatitudeMinutes);
		textboxLatitudeMin.Location=new Point(deg1.Location.X+deg1.Width+10,spaceTop);
		textboxLatitudeMin.AutoSize=true;
		textboxLatitudeMin.Width=(int)g.MeasureString("0000",textboxLatitudeMin.Font).Width; // estimation
		Controls.Add(textboxLatitudeMin);
		Label min1=new Label();
		min1.Text=sunsetStrings.GetString(SunsetStrings.TEXT_MINUTES);
		min1.AutoSize=true;
		min1.Location=new Point(textboxLatitudeMin.Location.X+textboxLatitudeMin.Width+10,spaceTop+2);
		Controls.Add(min1);
		// N and S get their own panel so they form a group separate from E and W, because radio
		// buttons in one container are mutually exclusive.
		Panel panelLatitude=new Panel();
		int posX=min1.Location.X+min1.Width+10;
		int posY=min1.Location.Y;
		panelLatitude.Location=new Point(posX,posY);
		radioLatitudeN=new RadioButton();
		radioLatitudeN.Text=sunsetStrings.GetString(SunsetStrings.RADIO_LATITUDE_N);
		radioLatitudeN.AutoSize=true;
		panelLatitude.Controls.Add(radioLatitudeN);
		radioLatitudeS=new RadioButton();
		radioLatitudeS.Text=sunsetStrings.GetString(SunsetStrings.RADIO_LATITUDE_S);
		radioLatitudeS.AutoSize=true;
		// N keeps its default position at the panel's top-left, and S goes 10 pixels to its right.
		radioLatitudeS.Location=new Point(radioLatitudeN.Location.X+radioLatitudeN.Width+10,0);
		panelLatitude.Controls.Add(radioLatitudeS);
		Controls.Add(panelLatitude);
		// If neither enum value matches, neither button is checked, and OK then refuses until one
		// is chosen.
		if (loc!=null)
		{
			if (loc.LatitudeType==LatitudeTypeEnum.North)
				radioLatitudeN.Checked=true;
			else if (loc.LatitudeType==LatitudeTypeEnum.South)
				radioLatitudeS.Checked=true;
		}
		// The panel never had a size set; AdjustPanelSize fits it around both buttons.
		AdjustPanelSize(panelLatitude);
		spaceTop+=lineHeight;

		// longitude
		labelLongitude.Location=new Point(3,spaceTop+2);
		Controls.Add(labelLongitude);
		textboxLongitudeDeg=new TextBox();
		if (loc!=null)
			textboxLongitudeDeg.Text=Convert.ToString(loc.LongitudeDegrees);
		textboxLongitudeDeg.Location=new Point(labelWidth,spaceTop);
		textboxLongitudeDeg.AutoSize=true;
		textboxLongitudeDeg.Width=(int)g.MeasureString("0000",textboxLongitudeDeg.Font).Width; // estimation
		Controls.Add(textboxLongitudeDeg);
		Label deg2=new Label();
		deg2.Text=sunsetStrings.GetString(SunsetStrings.TEXT_DEGREES);
		deg2.AutoSize=true;
		deg2.Location=new Point(textboxLongitudeDeg.Location.X+textboxLongitudeDeg.Width+10,spaceTop+2);
		Controls.Add(deg2);
		textboxLongitudeMin=new TextBox();
		if (loc!=null)
			textboxLongitudeMin.Text=Convert.ToString(loc.LongitudeMinutes);
		textboxLongitudeMin.Location=new Point(deg2.Location.X+deg2.Width+10,spaceTop);
		textboxLongitudeMin.AutoSize=true;
		textboxLongitudeMin.Width=(int)g.MeasureString("0000",textboxLongitudeMin.Font).Width; // estimation
		Controls.Add(textboxLongitudeMin);
		Label min2=new Label();
		min2.Text=sunsetStrings.GetString(SunsetStrings.TEXT_MINUTES);
		min2.AutoSize=true;
		min2.Location=new Point(textboxLongitudeMin.Location.X+textboxLongitudeMin.Width+10,spaceTop+2);
		Controls.Add(min2);

		// Same layout as the latitude row, so E and W form their own group.
		Panel panelLongitude=new Panel();
		posX=min2.Location.X+min2.Width+10;
		posY=min2.Location.Y;
		panelLongitude.Location=new Point(posX,posY);
		radioLongitudeE=new RadioButton();
		radioLongitudeE.Text=sunsetStrings.GetString(SunsetStrings.RADIO_LONGITUDE_E);
		radioLongitudeE.AutoSize=true;
		panelLongitude.Controls.Add(radioLongitudeE);
		radioLongitudeW=new RadioButton();
		radioLongitudeW.Text=sunsetStrings.GetString(SunsetStrings.RADIO_LONGITUDE_W);
		radioLongitudeW.AutoSize=true;
		radioLongitudeW.Location=new Point(radioLongitudeE.Location.X+radioLongitudeE.Width+10,0);
		panelLongitude.Controls.Add(radioLongitudeW);
		Controls.Add(panelLongitude);
		if (loc!=null)
		{
			if (loc.LongitudeType==LongitudeTypeEnum.East)
				radioLongitudeE.Checked=true;
			else if (loc.LongitudeType==LongitudeTypeEnum.West)
				radioLongitudeW.Checked=true;
		}
		AdjustPanelSize(panelLongitude);
		spaceTop+=lineHeight;

		// timezone
		labelTimeZone.Location=new Point(3,spaceTop+2);
		Controls.Add(labelTimeZone);
		// Hour and minute offsets are separate fields; OK accepts -12 to 12 hours and 0 to 59
		// minutes.
		textboxTimeZoneHour=new TextBox();
		if (loc!=null)
			textboxTimeZoneHour.Text=Convert.ToString(loc.TimeZoneHour);
		textboxTimeZoneHour.Location=new Point(labelWidth,spaceTop);
		textboxTimeZoneHour.AutoSize=true;
		textboxTimeZoneHour.Width=(int)g.MeasureString("0000",textboxTimeZoneHour.Font).Width; // estimation
		Controls.Add(textboxTimeZoneHour);
		Label hour=new Label();
		hour.Text=sunsetStrings.GetString(SunsetStrings.TEXT_TIMEZONE_HOURS);
		hour.AutoSize=true;
		hour.Location=new Point(textboxTimeZoneHour.Location.X+textboxTimeZoneHour.Width+10,spaceTop+2);
		Controls.Add(hour);
		textboxTimeZoneMin=new TextBox();
		if (loc!=null)
			textboxTimeZoneMin.Text=Convert.ToString(loc.TimeZoneMin);
		textboxTimeZoneMin.Location=new Point(hour.Location.X+hour.Width+10,spaceTop);
		textboxTimeZoneMin.AutoSize=true;
		textboxTimeZoneMin.Width=(int)g.MeasureString("0000",textboxTimeZoneMin.Font).Width; // estimation
		Controls.Add(textboxTimeZoneMin);
		Label min3=new Label();
		min3.Text=sunsetStrings.GetString(SunsetStrings.TEXT_TIMEZONE_MINUTES);
		min3.AutoSize=true;
		min3.Location=new Point(textboxTimeZoneMin.Location.X+textboxTimeZoneMin.Width+10,spaceTop+2);
		Controls.Add(min3);
		spaceTop+=lineHeight;

		// elevation
		labelElevation.Location=new Point(3,spaceTop+2);
		Controls.Add(labelElevation);
		textboxElevation=new TextBox();
		if (loc!=null)
			textboxElevation.Text=Convert.ToString(loc.Elevation);
		textboxElevation.Location=new Point(labelWidth,spaceTop);
		textboxElevation.AutoSize=true;
		// Sized to the width of five digits.
		textboxElevation.Width=(int)g.MeasureString("00000",textboxName.Font).Width; // estimation
		Controls.Add(textboxElevation);
		Label meter=new Label();
		meter.Text=sunsetStrings.GetString(SunsetStrings.TEXT_ZERO_IF_UNKNOWN);
		meter.AutoSize=true;
		meter.Location=new Point(textboxElevation.Location.X+textboxElevation.Width+10,spaceTop+2);
		Controls.Add(meter);

		// Layout measuring ends here, so the Graphics is released.
		g.Dispose();

		// cancel button
		Button buttonCancel=new Button();
		buttonCancel.Text=sunsetStrings.GetString(SunsetStrings.BUTTON_CANCEL);
		// Cancel sits 10 pixels in from the right and bottom edges: for a client area of W by H it
		// starts at x W-110 and y H-40.
		buttonCancel.Location=new Point(ClientSize.Width-100-10,ClientSize.Height-10-30);
		buttonCancel.Size=new Size(100,30);
		buttonCancel.Click+=new EventHandler(buttonCancelClicked);
		Controls.Add(buttonCancel);

		// OK button
		Button buttonOK=new Button();
		buttonOK.Text=sunsetStrings.GetString(SunsetStrings.BUTTON_OK);
		buttonOK.Size=new Size(100,30);
		// OK goes 10 pixels left of Cancel on the same row.
		buttonOK.Location=new Point(buttonCancel.Location.X-10-buttonOK.Width,buttonCancel.Location.Y);
		buttonOK.Click+=new EventHandler(buttonOKClicked);
		Controls.Add(buttonOK);

		// Enter runs OK's click handler and Esc acts as Cancel.
		AcceptButton=buttonOK;
		CancelButton=buttonCancel;
	}

	private void AdjustPanelSize(Panel panel)
	{
		// Sizes the panel to the furthest right and bottom edges of its children measured from the
		// panel origin; an empty panel ends up 0 by 0.
		int maxWidth=0;
		int maxHeight=0;
		foreach (Control control in panel.Controls)
		{
			int maxx=control.Location.X+control.Width;
			int maxy=control.Location.Y+control.Height;
			if (maxx>maxWidth)
				maxWidth=maxx;
			if (maxy>maxHeight)
				maxHeight=maxy;
		}
		panel.Size=new Size(maxWidth,maxHeight);
	}

	// button OK clicked
	private void buttonOKClicked(Object sender, EventArgs e)
	{
		// something wrong in the fields (unexisting city, etc...?)
		if (textboxName.Text=="")
		{
			// Only the first failing check is reported. DialogResult stays unset on every error
			// path, so the form remains open for correction.
			MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_NAME_REQUIRED),sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR),MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
		// check if locations already exists
		else if (forbiddenLocations.Contains(textboxName.Text))
		{
			// The name is refused when forbiddenLocations contains it.
			MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_LOCATION_EXISTS),sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR),MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
		else if (!SunsetSettings.checkNumber(textboxLatitudeDeg,0,65))
		{
			// Latitude degrees are checked against 0 to 65.
			MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_LATITUDE_DEGREES_INVALID),sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR),MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
		else if (!SunsetSettings.checkNumber(textboxLatitudeMin,0,59))
		{
			MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_LATITUDE_MINUTES_INVALID),sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR),MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
		else if (!radioLatitudeN.Checked && !radioLatitudeS.Checked)
		{
			// One of N or S must be checked; neither is checked for a new location, or for one
			// whose type matched neither value.
			MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_N_OR_S_REQUIRED),sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR),MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
		else if (!SunsetSettings.checkNumber(textboxLongitudeDeg,0,180))
		{
			// Longitude degrees are checked against 0 to 180.
			MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_LONGITUDE_DEGREES_INVALID),sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR),MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
		else if (!SunsetSettings.checkNumber(textboxLongitudeMin,0,59))
		{
			MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_LONGITUDE_MINUTES_INVALID),sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR),MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
		else if (!radioLongitudeE.Checked && !radioLongitudeW.Checked)
		{
			MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_E_OR_W_REQUIRED),sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR),MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
		else if (!SunsetSettings.checkNumber(textboxTimeZoneHour,-12,12))
		{
			// The minute bounds of 0 to 59 apply whatever the sign of the hour.
			MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_TIMEZONE_HOUR_INVALID),sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR),MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
		else if (!SunsetSettings.checkNumber(textboxTimeZoneMin,0,59))
		{
			MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_TIMEZONE_MIN_INVALID),sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR),MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
		else if (!SunsetSettings.checkNumber(textboxElevation,0))
		{
			// Elevation has only a lower bound of 0.
			MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_ELEVATION_INVALID),sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR),MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
		else
		{
			// A new Location is built rather than editing the one passed in, so the caller's
			// object stays untouched.
			loc=new Location();
			loc.Name=textboxName.Text;
			loc.LatitudeDegrees=Convert.ToInt32(textboxLatitudeDeg.Text);
			loc.LatitudeMinutes=Convert.ToInt32(textboxLatitudeMin.Text);
			loc.LatitudeType=radioLatitudeN.Checked?LatitudeTypeEnum.North:LatitudeTypeEnum.South;
			loc.LongitudeDegrees=Convert.ToInt32(textboxLongitudeDeg.Text);
			loc.LongitudeMinutes=Convert.ToInt32(textboxLongitudeMin.Text);
			loc.LongitudeType=radioLongitudeE.Checked?LongitudeTypeEnum.East:LongitudeTypeEnum.West;
			loc.TimeZoneHour=Convert.ToInt32(textboxTimeZoneHour.Text);
			loc.TimeZoneMin=Convert.ToInt32(textboxTimeZoneMin.Text);
			loc.Elevation=Convert.ToInt32(textboxElevation.Text);
			// On a modally shown form, setting DialogResult closes it and returns OK to
			// ShowDialog.
			DialogResult=DialogResult.OK;
		}
	}

	// button Cancel clicked
	private void buttonCancelClicked(Object sender, EventArgs e)
	{
		// Closes the form with Cancel; loc keeps its initial value.
		DialogResult=DialogResult.Cancel;
	}

	// get selected location
	public Location GetLocation()
	{
		// Returns the new location after OK; otherwise it returns the one given to the
		// constructor, or null when the two-argument constructor was used.
		return loc;
	}

}
