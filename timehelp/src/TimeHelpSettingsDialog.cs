using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The settings window of the clock: the schedule with its screens, the clock kind and the time
/// format, and the generators of Jewish holidays and Shabbat times. Every change is kept at once.
/// </summary>
internal class TimeHelpSettingsDialog : TimeHelpDialog
{
	private DataGridView dgv;
	private TimeHelpSettings settings;

	private RadioButton radioAnalog;
	private RadioButton radio12;

	public TimeHelpSettingsDialog(TimeHelp timeHelp, DataGridView dgv, TimeHelpSettings settings) : base(timeHelp, 300, 720, 540)
	{
		this.dgv = dgv;
		this.settings = settings;

		// The grid belongs to TimeHelp; it is shown here while the window is open.
		dgv.Location = new Point(10, 10);
		dgv.Size = new Size(700, 380);
		dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
		Controls.Add(dgv);

		int y = 400;
		AddButton(311, 10, y, 100, new EventHandler(buttonNewClicked));
		AddButton(312, 120, y, 100, new EventHandler(buttonEditClicked));
		AddButton(313, 230, y, 100, new EventHandler(buttonRemoveClicked));
		AddButton(323, 410, y, 145, new EventHandler(buttonHolidaysClicked));
		AddButton(324, 565, y, 145, new EventHandler(buttonShabbatClicked));

		y += 45;
		Panel panelClock = new Panel();
		panelClock.Location = new Point(10, y);
		panelClock.Size = new Size(300, 60);
		radioAnalog = AddRadio(panelClock, 314, 0, 0, timeHelp.IsCurrentAnalog());
		AddRadio(panelClock, 315, 0, 28, !timeHelp.IsCurrentAnalog()).CheckedChanged += new EventHandler(radioChanged);
		Controls.Add(panelClock);

		Panel panelFormat = new Panel();
		panelFormat.Location = new Point(320, y);
		panelFormat.Size = new Size(300, 60);
		AddRadio(panelFormat, 316, 0, 0, timeHelp.GetTimeFormat() == 0).CheckedChanged += new EventHandler(radioChanged);
		radio12 = AddRadio(panelFormat, 317, 0, 28, timeHelp.GetTimeFormat() == 1);
		Controls.Add(panelFormat);

		Button buttonOK = AddButton(3, ClientSize.Width - 110, ClientSize.Height - 40, 100, new EventHandler(buttonOKClicked));
		AcceptButton = buttonOK;
		CancelButton = buttonOK;
	}

	private void radioChanged(object sender, EventArgs e)
	{
		settings.Set("Analog", radioAnalog.Checked ? "Y" : "N");
		settings.Set("TimeFormat", radio12.Checked ? "1" : "0");
	}

	protected override void OnFormClosing(FormClosingEventArgs e)
	{
		base.OnFormClosing(e);
		Controls.Remove(dgv);
	}

	private void buttonOKClicked(object sender, EventArgs e)
	{
		DialogResult = DialogResult.OK;
	}

	/// <summary>
	/// Asks for the date, time and name of a row, then its screen is designed in the layout
	/// editor for the clock kind of now.
	/// </summary>
	private void buttonNewClicked(object sender, EventArgs e)
	{
		TimeHelpRowDialog dlg = new TimeHelpRowDialog(timeHelp);
		if (dlg.ShowDialog() != DialogResult.OK)
			return;

		bool analog = timeHelp.IsCurrentAnalog();
		string data = EditLayout("", analog, PreviewType.Standard);
		timeHelp.AddToDGV(timeHelp.GetString(318), dlg.GetDate(), dlg.GetTime(), dlg.GetName(), "", "", analog ? data : "", analog ? "" : data, "");
		timeHelp.SortDGV();
	}

	private void buttonEditClicked(object sender, EventArgs e)
	{
		if (dgv.SelectedRows.Count == 0)
			return;
		bool analog = timeHelp.IsCurrentAnalog();
		int col = analog ? TimeHelp.COL_ANALOG : TimeHelp.COL_DIGITAL;
		DataGridViewRow row = dgv.SelectedRows[0];
		row.Cells[col].Value = EditLayout(TimeHelp.GetCell(row, col), analog, PreviewType.Standard);
		timeHelp.SaveSchedule();
	}

	private void buttonRemoveClicked(object sender, EventArgs e)
	{
		foreach (DataGridViewRow row in dgv.SelectedRows)
			dgv.Rows.Remove(row);
		timeHelp.SaveSchedule();
	}

	private void buttonHolidaysClicked(object sender, EventArgs e)
	{
		JewishHolidaysDialog dlg = new JewishHolidaysDialog(timeHelp, dgv, settings);
		dlg.ShowDialog();
		dlg.Dispose();
	}

	private void buttonShabbatClicked(object sender, EventArgs e)
	{
		JewishShabbatTimesDialog dlg = new JewishShabbatTimesDialog(timeHelp, dgv, settings);
		dlg.ShowDialog();
		dlg.Dispose();
	}
}
