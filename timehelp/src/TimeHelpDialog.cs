using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Base of the clock's dialogs, in the style of the 001 dialogs: a fixed dialog in the middle of
/// the screen, words from TimeHelp.GetString, OK and Cancel at the bottom right.
/// </summary>
internal class TimeHelpDialog : Form
{
	protected TimeHelp timeHelp;

	protected TimeHelpDialog(TimeHelp timeHelp, int textId, int width, int height)
	{
		this.timeHelp = timeHelp;

		Text = timeHelp.GetString(textId);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MinimizeBox = false;
		MaximizeBox = false;
		StartPosition = FormStartPosition.CenterScreen;
		ClientSize = new Size(width, height);
	}

	protected TextBox AddField(int labelId, string text, int x, int y, int labelWidth, int width)
	{
		Label label = new Label();
		label.Text = timeHelp.GetString(labelId);
		label.AutoSize = true;
		label.Location = new Point(x, y + 3);
		Controls.Add(label);

		TextBox textbox = new TextBox();
		textbox.Text = text;
		textbox.Location = new Point(x + labelWidth, y);
		textbox.Width = width;
		Controls.Add(textbox);
		return textbox;
	}

	protected Button AddButton(int textId, int x, int y, int width, EventHandler handler)
	{
		Button button = new Button();
		button.Text = timeHelp.GetString(textId);
		button.Location = new Point(x, y);
		button.Size = new Size(width, 30);
		button.Click += handler;
		Controls.Add(button);
		return button;
	}

	protected RadioButton AddRadio(Control parent, int textId, int x, int y, bool check)
	{
		RadioButton radio = new RadioButton();
		radio.Text = timeHelp.GetString(textId);
		radio.AutoSize = true;
		radio.Location = new Point(x, y);
		radio.Checked = check;
		parent.Controls.Add(radio);
		return radio;
	}

	/// <summary>
	/// OK calls CheckAndSave and closes the dialog when it returns true; Cancel closes it.
	/// </summary>
	protected void AddOKCancel()
	{
		Button buttonCancel = AddButton(4, ClientSize.Width - 10 - 100, ClientSize.Height - 10 - 30, 100, new EventHandler(buttonCancelClicked));
		Button buttonOK = AddButton(3, buttonCancel.Location.X - 10 - 100, buttonCancel.Location.Y, 100, new EventHandler(buttonOKClicked));
		AcceptButton = buttonOK;
		CancelButton = buttonCancel;
	}

	protected virtual bool CheckAndSave()
	{
		return true;
	}

	private void buttonOKClicked(object sender, EventArgs e)
	{
		if (CheckAndSave())
			DialogResult = DialogResult.OK;
	}

	private void buttonCancelClicked(object sender, EventArgs e)
	{
		DialogResult = DialogResult.Cancel;
	}

	/// <summary>
	/// Shows the error with the given id and returns false, for the checks of CheckAndSave.
	/// </summary>
	protected bool Error(int id, Control control)
	{
		MessageBox.Show(timeHelp.GetString(id), timeHelp.GetString(60), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		if (control != null)
			control.Focus();
		return false;
	}

	/// <summary>
	/// Checks the first and the last date of a range to generate (d.M.yyyy).
	/// </summary>
	protected bool CheckRange(TextBox textboxFirst, TextBox textboxLast, out DateTime first, out DateTime last)
	{
		last = DateTime.MinValue;
		if (!TimeHelp.ParseDate(textboxFirst.Text, out first))
			return Error(321, textboxFirst);
		if (!TimeHelp.ParseDate(textboxLast.Text, out last))
			return Error(321, textboxLast);
		if (last < first)
			return Error(336, textboxLast);
		return true;
	}

	/// <summary>
	/// Opens the layout editor on a template of the given clock kind and returns what it keeps.
	/// </summary>
	protected string EditLayout(string data, bool analog, PreviewType previewType)
	{
		Preview preview = timeHelp.GetPreviewObject(data, analog, false, previewType);
		preview.ShowDialog();
		string result = preview.GetReturnData();
		preview.Dispose();
		return result;
	}

	protected static string DateToString(DateTime date)
	{
		return date.Day + "." + date.Month + "." + date.Year;
	}
}

/// <summary>
/// Asks for the date, the time and the name of a new row of the schedule.
/// </summary>
internal class TimeHelpRowDialog : TimeHelpDialog
{
	private TextBox textboxDate;
	private TextBox textboxTime;
	private TextBox textboxName;

	public TimeHelpRowDialog(TimeHelp timeHelp) : base(timeHelp, 311, 400, 160)
	{
		DateTime now = MyDateTime.Now;
		textboxDate = AddField(319, DateToString(now), 10, 10, 160, 220);
		textboxTime = AddField(320, now.ToString("HH:mm"), 10, 45, 160, 220);
		textboxName = AddField(173, "", 10, 80, 160, 220);
		AddOKCancel();
	}

	protected override bool CheckAndSave()
	{
		DateTime date;
		if (!TimeHelp.ParseDate(textboxDate.Text, out date))
			return Error(321, textboxDate);
		if (!TimeHelp.ParseTime(textboxTime.Text, out date))
			return Error(322, textboxTime);
		if (textboxName.Text == "")
			return Error(187, textboxName);
		return true;
	}

	public string GetDate()
	{
		DateTime date;
		TimeHelp.ParseDate(textboxDate.Text, out date);
		return DateToString(date);
	}

	public string GetTime()
	{
		return textboxTime.Text;
	}

	public string GetName()
	{
		return textboxName.Text;
	}
}
