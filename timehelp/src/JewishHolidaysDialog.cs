using System;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Generates the Jewish holiday rows into the schedule: the language of the names, Israel or the
/// diaspora, the range of dates, the time of day of the rows, the days of announcement and the
/// analog and digital templates. The choices are kept in the timehelp settings file.
/// </summary>
internal class JewishHolidaysDialog : TimeHelpDialog
{
	private DataGridView dgv;
	private TimeHelpSettings settings;

	private ComboBox comboLanguage;
	private RadioButton radioIsrael;
	private TextBox textboxFirst;
	private TextBox textboxLast;
	private TextBox textboxTime;
	private TextBox textboxDaysBefore;
	private string analogTemplate;
	private string digitalTemplate;

	public JewishHolidaysDialog(TimeHelp timeHelp, DataGridView dgv, TimeHelpSettings settings) : base(timeHelp, 323, 520, 330)
	{
		this.dgv = dgv;
		this.settings = settings;

		DateTime now = MyDateTime.Now;
		analogTemplate = settings.Get("HolidayAnalog", "");
		digitalTemplate = settings.Get("HolidayDigital", "");

		Label labelLanguage = new Label();
		labelLanguage.Text = timeHelp.GetString(325);
		labelLanguage.AutoSize = true;
		labelLanguage.Location = new System.Drawing.Point(10, 13);
		Controls.Add(labelLanguage);
		comboLanguage = new ComboBox();
		comboLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
		comboLanguage.Location = new System.Drawing.Point(280, 10);
		comboLanguage.Width = 150;
		// The languages are the suffixes of the jewishholidays-<language> files beside the program.
		string folder = Path.GetDirectoryName(Path.GetFullPath(FullFileName.Get("jewishholidays-")));
		foreach (string file in Directory.GetFiles(folder, "jewishholidays-*"))
			comboLanguage.Items.Add(Path.GetFileName(file).Substring("jewishholidays-".Length));
		comboLanguage.SelectedItem = settings.Get("HolidayLanguage", "english");
		if (comboLanguage.SelectedIndex == -1 && comboLanguage.Items.Count > 0)
			comboLanguage.SelectedIndex = 0;
		Controls.Add(comboLanguage);

		bool israel = settings.Get("HolidayIsraelOrDiaspora", "diaspora") == "israel";
		AddRadio(this, 326, 10, 45, !israel);
		radioIsrael = AddRadio(this, 327, 150, 45, israel);

		textboxFirst = AddField(328, settings.Get("HolidayFirst", DateToString(now)), 10, 80, 270, 150);
		textboxLast = AddField(329, settings.Get("HolidayLast", DateToString(now.AddYears(1))), 10, 115, 270, 150);
		textboxTime = AddField(320, settings.Get("HolidayTime", "08:00"), 10, 150, 270, 150);
		textboxDaysBefore = AddField(330, settings.Get("HolidayDaysBefore", "0"), 10, 185, 270, 150);

		AddButton(331, 10, 225, 200, new EventHandler(buttonAnalogClicked));
		AddButton(332, 220, 225, 200, new EventHandler(buttonDigitalClicked));

		AddOKCancel();
	}

	private void buttonAnalogClicked(object sender, EventArgs e)
	{
		analogTemplate = EditLayout(analogTemplate, true, PreviewType.TemplateHolidays);
	}

	private void buttonDigitalClicked(object sender, EventArgs e)
	{
		digitalTemplate = EditLayout(digitalTemplate, false, PreviewType.TemplateHolidays);
	}

	/// <summary>
	/// Refuses a range or time that can't be read, a template of the clock kind of now that holds
	/// nothing of its own, and an announcement text with no days before; then generates the rows.
	/// </summary>
	protected override bool CheckAndSave()
	{
		DateTime first, last, time;
		if (!CheckRange(textboxFirst, textboxLast, out first, out last))
			return false;
		if (!TimeHelp.ParseTime(textboxTime.Text, out time))
			return Error(322, textboxTime);
		if (!JewishShabbatTimesSettings.checkNumber(textboxDaysBefore, 0))
			return Error(335, textboxDaysBefore);
		int daysBefore = Convert.ToInt32(textboxDaysBefore.Text);

		Preview preview = timeHelp.GetPreviewObject(analogTemplate, digitalTemplate, true, PreviewType.TemplateHolidays);
		bool empty = preview.IsTemplateEmpty();
		bool hasNDays = preview.HasNDays();
		preview.DisposeData();
		preview.Dispose();
		if (empty)
			return Error(333, null);
		if (hasNDays && daysBefore == 0)
			return Error(334, textboxDaysBefore);

		string language = (string)comboLanguage.SelectedItem;
		string israelOrDiaspora = radioIsrael.Checked ? "israel" : "diaspora";
		settings.Set("HolidayLanguage", language);
		settings.Set("HolidayIsraelOrDiaspora", israelOrDiaspora);
		settings.Set("HolidayFirst", textboxFirst.Text);
		settings.Set("HolidayLast", textboxLast.Text);
		settings.Set("HolidayTime", textboxTime.Text);
		settings.Set("HolidayDaysBefore", textboxDaysBefore.Text);
		settings.Set("HolidayAnalog", analogTemplate);
		settings.Set("HolidayDigital", digitalTemplate);

		JewishHolidayGenerator.Generate(timeHelp, dgv, language, israelOrDiaspora, first, last, time, daysBefore, analogTemplate, digitalTemplate);
		return true;
	}
}
