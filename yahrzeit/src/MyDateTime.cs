/*
 * Supplies the program's current time, which can be shifted to a user-given date and time while
 * still advancing with the real clock. Init parses a string in the form dd.MM.yyyy,HH:mm:ss and
 * stores the offset between it and the present moment. Now adds that offset to every later
 * reading. Dialog collects such a string from a small modal form and passes it to Init.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;

public class MyDateTime {
	private class MyDateTimeDialog : Form {
		private TextBox textBox;

		public MyDateTimeDialog() {
			this.Width = 230;
			this.Height = 130;

			textBox = new TextBox();
			textBox.Location = new Point(5, 5);
			textBox.Size = new Size(180, 30);

			this.Controls.Add(textBox);

			Button buttonOK = new Button();
			buttonOK.Text = "OK";
			buttonOK.Location = new Point(5, 40);
			buttonOK.Size = new Size(70, 30);
			buttonOK.Click += new EventHandler(ButtonOKHandler);
			this.Controls.Add(buttonOK);

			Button buttonCancel = new Button();
			buttonCancel.Text = "Cancel";
			buttonCancel.Location = new Point(80, 40);
			buttonCancel.Size = new Size(70, 30);
			buttonCancel.Click += new EventHandler(ButtonCancelHandler);
			this.Controls.Add(buttonCancel);

			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
		}

		private void ButtonOKHandler(object sender, EventArgs e) {
			// OK closes the form only when the text fits the pattern; otherwise the click does
			// nothing and the dialog stays open.
			Regex dtRegex = new Regex(@"^\d{2}\.\d{2}\.\d{4},\d{2}:\d{2}:\d{2}$");
			if (!dtRegex.IsMatch(textBox.Text))
				return;
			DialogResult = DialogResult.OK;
		}

		private void ButtonCancelHandler(object sender, EventArgs e) {
			DialogResult = DialogResult.Cancel;
		}

		public string GetText() {
			return textBox.Text;
		}
	}

	private static bool customDateTimeSet = false;
	private static DateTime customDateTime;
	/// <summary>
	/// Set once in Init, so a custom time ten minutes ahead of the real clock keeps reading ten
	/// minutes ahead for as long as the program runs.
	/// </summary>
	private static TimeSpan difference;

	public static bool Init(string dateTimeStr) {
		Regex dtRegex = new Regex(@"^\d{2}\.\d{2}\.\d{4},\d{2}:\d{2}:\d{2}$");
		if (!dtRegex.IsMatch(dateTimeStr))
			return false;
		// Fixed positions follow the pattern: day at 0–1, month at 3–4, year at 6–9, hour at
		// 11–12, minute at 14–15, second at 17–18.
		int day = Convert.ToInt32(dateTimeStr.Substring(0, 2));
		int month = Convert.ToInt32(dateTimeStr.Substring(3, 2));
		int year = Convert.ToInt32(dateTimeStr.Substring(6, 4));
		int hour = Convert.ToInt32(dateTimeStr.Substring(11, 2));
		int minute = Convert.ToInt32(dateTimeStr.Substring(14, 2));
		int second = Convert.ToInt32(dateTimeStr.Substring(17, 2));
		// Digits that match the pattern but name no real date, such as 31.02, are refused like a
		// mismatch.
		try {
			customDateTime = new DateTime(year, month, day, hour, minute, second);
		}
		catch (ArgumentOutOfRangeException) {
			return false;
		}
		customDateTimeSet = true;
		difference = customDateTime.Subtract(DateTime.Now);
		return true;
	}

	public static DateTime Now {
		get {
			if (customDateTimeSet)
				return DateTime.Now + difference;
			else
				return DateTime.Now;
		}
	}

	public static bool Dialog() {
		using (MyDateTimeDialog dlg = new MyDateTimeDialog()) {
			if (dlg.ShowDialog() == DialogResult.OK) {
				string dateTimeStr = dlg.GetText();
				// OK is only set after the text passes the same pattern, but Init still refuses a
				// date that does not exist, and then the clock stays as it was.
				return Init(dateTimeStr);
			}
			else
				return false;
		}
	}
}
