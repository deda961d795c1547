/*
 * Builds the Shabbat times dialog and generates the Shabbat rows from it. The location list merges
 * the custom locations with the built-in ones, and FillLocationList rebuilds it after every add,
 * modify or remove. Four template buttons each edit one slot of templates, chosen by the button's
 * Tag. CheckAndSave checks every field before anything is stored. It then stores the Shabbat
 * settings, writes the custom locations, saves the range and templates in the timehelp settings,
 * and calls the generator.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Generates the Shabbat rows into the schedule: the location (custom ones hide built-in ones of
/// the same name), candle lighting and havdalah, the range of dates and the four templates. OK
/// stores the settings and the custom locations, then generates.
/// </summary>
internal class JewishShabbatTimesDialog : TimeHelpDialog
{
	private DataGridView dgv;
	private TimeHelpSettings timeHelpSettings;
	private JewishShabbatTimesSettings settings;
	private JewishCustomLocations customLocations;
	/// <summary>
	/// Kept in the same order as the listbox items, so locations[listboxLocations.SelectedIndex] is
	/// the selected location.
	/// </summary>
	private ArrayList locations;
	/// <summary>
	/// Decides whether Remove is enabled; built-in locations are never in it.
	/// </summary>
	private ArrayList customLocationNames;

	private ListBox listboxLocations;
	private Button buttonRemove;
	private TextBox textboxCandleLighting;
	private RadioButton radioHavdalahDegrees;
	private TextBox textboxHavdalahMin;
	private TextBox textboxHavdalahDeg;
	private TextBox textboxFirst;
	private TextBox textboxLast;
	private string[] templates;
	/// <summary>
	/// Even indices are analog and odd ones digital; 0 and 1 are candle lighting, 2 and 3 havdalah.
	/// buttonTemplateClicked derives both the clock kind and the preview type from the index.
	/// </summary>
	private static readonly string[] TEMPLATE_KEYS = { "CandleLightingAnalog", "CandleLightingDigital", "HavdalahAnalog", "HavdalahDigital" };

	public JewishShabbatTimesDialog(TimeHelp timeHelp, DataGridView dgv, TimeHelpSettings timeHelpSettings) : base(timeHelp, 324, 560, 600)
	{
		this.dgv = dgv;
		this.timeHelpSettings = timeHelpSettings;
		settings = new JewishShabbatTimesSettings();
		customLocations = new JewishCustomLocations();

		listboxLocations = new ListBox();
		listboxLocations.Location = new Point(10, 10);
		listboxLocations.Size = new Size(540, 160);
		listboxLocations.SelectedIndexChanged += new EventHandler(listboxLocationsChanged);
		Controls.Add(listboxLocations);

		AddButton(337, 10, 175, 100, new EventHandler(buttonAddClicked));
		AddButton(338, 120, 175, 100, new EventHandler(buttonModifyClicked));
		buttonRemove = AddButton(339, 230, 175, 100, new EventHandler(buttonRemoveClicked));
		// Must come after buttonRemove is assigned, since FillLocationList calls
		// listboxLocationsChanged, which sets buttonRemove.Enabled.
		FillLocationList(settings.GetLocationName());

		textboxCandleLighting = AddField(342, Convert.ToString(settings.GetCandleLightingMin()), 10, 220, 380, 80);
		bool degrees = settings.GetHavdalahType() == JewishShabbatTimesSettings.HavdalahType.DegreesAndMinutes;
		AddRadio(this, 343, 10, 255, !degrees);
		radioHavdalahDegrees = AddRadio(this, 344, 10, 280, degrees);
		textboxHavdalahMin = AddField(179, Convert.ToString(settings.GetHavdalahMin()), 30, 310, 100, 80);
		textboxHavdalahDeg = AddField(178, settings.GetHavdalahDeg(), 230, 310, 100, 80);

		DateTime now = MyDateTime.Now;
		textboxFirst = AddField(328, timeHelpSettings.Get("ShabbatFirst", DateToString(now)), 10, 350, 380, 150);
		textboxLast = AddField(329, timeHelpSettings.Get("ShabbatLast", DateToString(now.AddMonths(1))), 10, 385, 380, 150);

		templates = new string[4];
		for (int i = 0; i < 4; i++)
		{
			templates[i] = timeHelpSettings.Get(TEMPLATE_KEYS[i], "");
			// Two buttons a row: i=3 gives x = 10 + 1*275 = 285, y = 425 + 1*40 = 465.
			Button button = AddButton(345 + i, 10 + (i % 2) * 275, 425 + (i / 2) * 40, 265, new EventHandler(buttonTemplateClicked));
			button.Tag = i;
		}

		AddOKCancel();
	}

	/// <summary>
	/// The custom locations and the built-in ones that no custom one hides, sorted by name.
	/// </summary>
	private void FillLocationList(string locationName)
	{
		locations = new ArrayList();
		customLocationNames = new ArrayList();
		foreach (Location location in customLocations.Read())
		{
			locations.Add(location);
			customLocationNames.Add(location.Name);
		}
		foreach (Location location in settings.ReadBuiltinLocations())
		{
			if (!customLocationNames.Contains(location.Name))
				locations.Add(location);
		}
		// The listbox is filled from this sorted list, which keeps its indices in step with
		// locations.
		locations.Sort();

		listboxLocations.Items.Clear();
		foreach (Location location in locations)
			listboxLocations.Items.Add(location.Name);
		// The items were just cleared and refilled, so a name not among them, such as "", leaves
		// nothing selected.
		listboxLocations.SelectedItem = locationName;
		// Called directly so the Remove button matches the new selection; the handler ignores its
		// arguments.
		listboxLocationsChanged(null, null);
	}

	private void listboxLocationsChanged(object sender, EventArgs e)
	{
		buttonRemove.Enabled = customLocationNames.Contains(listboxLocations.SelectedItem);
	}

	/// <summary>
	/// The names of all locations but the one given, which the location dialog refuses.
	/// </summary>
	private ArrayList GetOtherNames(string name)
	{
		ArrayList names = new ArrayList();
		foreach (Location location in locations)
		{
			if (location.Name != name)
				names.Add(location.Name);
		}
		return names;
	}

	private void buttonAddClicked(object sender, EventArgs e)
	{
		// Passing null keeps the names of all listed locations, so a new location may not reuse
		// any of them.
		JewishShabbatTimesLocationDialog dlg = new JewishShabbatTimesLocationDialog(timeHelp, GetOtherNames(null));
		if (dlg.ShowDialog() == DialogResult.OK)
		{
			customLocations.Add(dlg.GetLocation());
			FillLocationList(dlg.GetLocation().Name);
		}
	}

	private void buttonModifyClicked(object sender, EventArgs e)
	{
		string name = (string)listboxLocations.SelectedItem;
		if (name == null)
			return;
		// Valid because FillLocationList adds the names in the order of locations.
		Location location = (Location)locations[listboxLocations.SelectedIndex];
		// The location's own name is left out, so it may keep its name.
		JewishShabbatTimesLocationDialog dlg = new JewishShabbatTimesLocationDialog(timeHelp, GetOtherNames(name), location);
		if (dlg.ShowDialog() == DialogResult.OK)
		{
			// A built-in location that is modified becomes a custom one that hides it.
			customLocations.Modify(location, dlg.GetLocation());
			FillLocationList(dlg.GetLocation().Name);
		}
	}

	private void buttonRemoveClicked(object sender, EventArgs e)
	{
		if (MessageBox.Show(timeHelp.GetString(340), timeHelp.GetString(341), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
		{
			// If the removed custom location hid a built-in one, the refill shows the built-in one
			// again.
			customLocations.Remove((string)listboxLocations.SelectedItem);
			FillLocationList("");
		}
	}

	private void buttonTemplateClicked(object sender, EventArgs e)
	{
		int i = (int)((Button)sender).Tag;
		// i = 2 opens the analog editor (even index) with the havdalah preview type (index 2 or
		// more).
		templates[i] = EditLayout(templates[i], i % 2 == 0, i < 2 ? PreviewType.TemplateCandleLighting : PreviewType.TemplateHavdalah);
	}

	protected override bool CheckAndSave()
	{
		// The checks run in order and stop at the first failure, which shows its message and
		// focuses the field.
		if (listboxLocations.SelectedItem == null)
			return Error(349, listboxLocations);
		if (!JewishShabbatTimesSettings.checkNumber(textboxCandleLighting, 0))
			return Error(350, textboxCandleLighting);
		if (!JewishShabbatTimesSettings.checkNumber(textboxHavdalahMin, 0))
			return Error(350, textboxHavdalahMin);
		// The degrees are only checked when that option is chosen, yet SetHavdalahDeg below stores
		// the text either way.
		if (radioHavdalahDegrees.Checked && !JewishShabbatTimesSettings.checkFloatNumber(textboxHavdalahDeg))
			return Error(351, textboxHavdalahDeg);
		DateTime first, last;
		if (!CheckRange(textboxFirst, textboxLast, out first, out last))
			return false;

		// Everything is stored before generation, so the next opening of the dialog shows these
		// values.
		settings.SetLocationName((string)listboxLocations.SelectedItem);
		settings.SetCandleLightingMin(Convert.ToInt32(textboxCandleLighting.Text));
		settings.SetHavdalahType(radioHavdalahDegrees.Checked ? JewishShabbatTimesSettings.HavdalahType.DegreesAndMinutes : JewishShabbatTimesSettings.HavdalahType.Minutes);
		settings.SetHavdalahMin(Convert.ToInt32(textboxHavdalahMin.Text));
		settings.SetHavdalahDeg(textboxHavdalahDeg.Text);
		settings.Store();
		customLocations.Write();

		timeHelpSettings.Set("ShabbatFirst", textboxFirst.Text);
		timeHelpSettings.Set("ShabbatLast", textboxLast.Text);
		for (int i = 0; i < 4; i++)
			timeHelpSettings.Set(TEMPLATE_KEYS[i], templates[i]);

		// Templates are passed in TEMPLATE_KEYS order: candle lighting analog and digital, then
		// havdalah analog and digital.
		JewishShabbatTimesGenerate.Generate(timeHelp, dgv, first, last, templates[0], templates[1], templates[2], templates[3]);
		return true;
	}
}
