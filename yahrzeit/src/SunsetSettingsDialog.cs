/*
 * Shows a modal preferences dialog with two tabs: one picks the current location from a merged,
 * sorted list of built-in and custom locations and lets the user add, modify or remove custom
 * ones, and the other edits the daylight-saving rule. On that second tab, start and end each use
 * either a "common" nth-weekday-of-month form or an "Israel" form. The constructor loads the
 * settings and custom locations, builds both tabs and fills their controls from the settings. OK
 * validates the Locations tab and then the DST tab, copies the controls back into the settings,
 * stores them and writes the custom locations before closing. Cancel closes without storing or
 * writing anything.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

public class SunsetSettingsDialog: System.Windows.Forms.Form {

    /// <summary>
    /// Supplies every caption, item and message shown in the dialog, so no user-visible text is
    /// hard-coded here apart from the day numbers 1 to 31.
    /// </summary>
    SunsetStrings sunsetStrings;
    /// <summary>
    /// Created fresh in the constructor. FillTabDST and FillLocationList read it, the Save methods
    /// write into it, and it is stored only when OK passes validation.
    /// </summary>
    SunsetSettings settings;
    /// <summary>
    /// Receives Add, Modify and Remove calls as soon as the user confirms each location edit, but
    /// Write is called on it only from the OK handler.
    /// </summary>
    SunsetCustomLocations customLocations;
    /// <summary>
    /// locations is the merged, sorted list of Location objects behind the list box.
    /// customLocationNames holds only the custom names and decides whether Remove is enabled.
    /// customLocationsList is read once in the constructor.
    /// </summary>
    ArrayList locations, customLocationNames, customLocationsList;

    /// <summary>
    /// Kept as a field so the Check methods can switch to the tab holding the invalid input before
    /// showing their error box.
    /// </summary>
    TabControl tabControl;

    TabPage tabPageLocations;
    ListBox listboxLocations;
    Button buttonLocationAdd, buttonLocationModify, buttonLocationRemove;

    TabPage tabPageDaylightSavingsTime;
    RadioButton radioDSTNone, radioDSTUse;
    /// <summary>
    /// Each group of radio buttons sits in its own panel (panelDST, panelDSTStart, panelDSTEnd).
    /// WinForms makes radio buttons exclusive only among siblings in the same container, so
    /// "common" and "Israel" for start, for end, and none/use each form an independent choice.
    /// </summary>
    Panel panelDSTStart;
    Label labelDSTStart;
    RadioButton radioDSTStartCommon;
    ComboBox comboDSTStartCommonNth, comboDSTStartCommonWeekday, comboDSTStartCommonMonth;
    Label labelDSTStartCommonOf;
    RadioButton radioDSTStartIsrael;
    ComboBox comboDSTStartIsraelFirstLast, comboDSTStartIsraelWeekday, comboDSTStartIsraelDay, comboDSTStartIsraelMonth;
    Label labelDSTStartIsraelBefore;
    Panel panelDSTEnd;
    Label labelDSTEnd;
    RadioButton radioDSTEndCommon;
    ComboBox comboDSTEndCommonNth, comboDSTEndCommonWeekday, comboDSTEndCommonMonth;
    Label labelDSTEndCommonOf;
    RadioButton radioDSTEndIsrael;
    Label labelDSTEndIsraelLast;
    ComboBox comboDSTEndIsraelWeekday;
    Label labelDSTEndIsraelBeforeYomKippur;

    public SunsetSettingsDialog(SunsetStrings sunsetStrings) {
	this.sunsetStrings = sunsetStrings;
	settings = new SunsetSettings();
	customLocations = new SunsetCustomLocations();
	// Read before CreateTabLocations runs, because FillLocationList merges this list into the list
	// box.
	customLocationsList = customLocations.Read();

	Size = new Size(600, 300);
	Text = sunsetStrings.GetString(SunsetStrings.CAPTION_SETTINGS); // Preferences

	FormBorderStyle = FormBorderStyle.FixedDialog;
	MinimizeBox = false;
	MaximizeBox = false;
	StartPosition = FormStartPosition.CenterScreen;

	Button buttonCancel = new Button();
	buttonCancel.Text = sunsetStrings.GetString(SunsetStrings.BUTTON_CANCEL); // Cancel
	buttonCancel.Size = new Size(100, 30);
	// Anchors Cancel 10 pixels from the right and bottom edges of the client area. OK is then
	// placed 10 pixels to its left, and the tab control fills everything above the buttons with a
	// 10-pixel gap.
	buttonCancel.Location = new Point(ClientSize.Width - 10 - buttonCancel.Width,
					  ClientSize.Height - buttonCancel.Height - 10);
	buttonCancel.Click += new EventHandler(buttonCancelClicked);

	Button buttonOK = new Button();
	buttonOK.Text = sunsetStrings.GetString(SunsetStrings.BUTTON_OK); // OK
	buttonOK.Size = new Size(100, 30);
	buttonOK.Location = new Point(buttonCancel.Location.X - 10 - buttonOK.Width,
				      ClientSize.Height - buttonOK.Height - 10);
	buttonOK.Click += new EventHandler(buttonOKClicked);

	tabControl = new TabControl();
	tabControl.Location = new Point(0, 0);
	tabControl.Size = new Size(ClientSize.Width, buttonCancel.Location.Y - 10);
	Graphics gMeasure = this.CreateGraphics();	// To be paranoid, I have tried measuring text and getting a
							// graphics context only when I need them.  I figure that
							// shortening the lifetime of the graphics context will be good
							// for avoiding any possibility of confilct.  I suspect it
							// isn't necessary, though.
	CreateTabLocations(tabControl, gMeasure);
	// Tab order follows creation order, so Locations comes first. The shared Graphics is used only
	// for the DST tab's text measurements and is disposed once both tabs are built.
	CreateTabDST(tabControl, gMeasure);
	gMeasure.Dispose();

	Controls.Add(tabControl);
	Controls.Add(buttonOK);
	Controls.Add(buttonCancel);

	// Makes Enter trigger the OK handler, with its validation, and Escape trigger Cancel.
	AcceptButton = buttonOK;
	CancelButton = buttonCancel;
    }

    void buttonOKClicked(object sender, EventArgs e) {
	// The checks run in tab order and stop at the first failure. DialogResult is left unset, so
	// the dialog stays open on the tab that needs attention.
	if (!CheckTabLocations())
	    return;
	if (!CheckTabDST())
	    return;
	// Both tabs are copied into the settings object before Store, so a single Store persists
	// location and DST together.
	SaveTabLocations();
	SaveTabDST();
	settings.Store();
	// Custom location edits made with Add, Modify or Remove reach storage only through this call.
	// Cancel skips it.
	customLocations.Write();
	// Assigning DialogResult on a form shown with ShowDialog closes it and returns this value to
	// the caller.
	DialogResult = DialogResult.OK;
    }

    void buttonCancelClicked(object sender, EventArgs e) {
	// Leaves settings and customLocations unsaved, so all edits made in this dialog session are
	// dropped.
	DialogResult = DialogResult.Cancel;
    }

/////////////////////////////////
// Locations tab

    void CreateTabLocations(TabControl tabControl, Graphics gMeasure) {
	tabPageLocations = new TabPage();
	tabPageLocations.Text = sunsetStrings.GetString(SunsetStrings.TABPAGE_LOCATIONS);

	// Only the location is set here. Size and the button positions are computed in
	// tabpageLocationsResize whenever the tab page is resized.
	listboxLocations = new ListBox();
	listboxLocations.Location = new Point(5, 5);
	listboxLocations.SelectedValueChanged +=
	    new EventHandler(listboxLocationsSelectedValueChanged);

	buttonLocationAdd = new Button();
	buttonLocationAdd.Text = sunsetStrings.GetString(SunsetStrings.BUTTON_ADD);	// Add...
	buttonLocationAdd.Size = new Size(100, 30);
	buttonLocationAdd.Click += new EventHandler(buttonLocationAddClicked);

	buttonLocationModify = new Button();
	buttonLocationModify.Text = sunsetStrings.GetString(SunsetStrings.BUTTON_EDIT);	// Modify...
	buttonLocationModify.Size = new Size(100, 30);
	buttonLocationModify.Click += new EventHandler(buttonLocationModifyClicked);

	buttonLocationRemove = new Button();
	buttonLocationRemove.Text = sunsetStrings.GetString(SunsetStrings.BUTTON_REMOVE);	// Remove...
	buttonLocationRemove.Size = new Size(100, 30);
	buttonLocationRemove.Click += new EventHandler(buttonLocationRemoveClicked);

	// Preselects the stored location name. If that name is not in the merged list, nothing matches
	// and CheckTabLocations later demands a selection.
	FillLocationList(settings.GetLocationName());

	tabPageLocations.Controls.Add(listboxLocations);
	tabPageLocations.Controls.Add(buttonLocationAdd);
	tabPageLocations.Controls.Add(buttonLocationModify);
	tabPageLocations.Controls.Add(buttonLocationRemove);
	tabPageLocations.Resize += new EventHandler(tabpageLocationsResize);

	tabControl.TabPages.Add(tabPageLocations);
    }

    bool CheckTabLocations() {
	// The list box holds names as strings, not Location objects, so the selection is cast straight
	// to string. It is null when nothing is selected.
	string locationName = (string) listboxLocations.SelectedItem;
	if (locationName == null) {
	    tabControl.SelectTab(tabPageLocations);
	    MessageBox.Show(sunsetStrings.GetString(SunsetStrings.LOCATION_REQUIRED), // No location was selected.  Please select a location.
			    sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
			    MessageBoxButtons.OK,
			    MessageBoxIcon.Error);
	    return false;
	}
	return true;
    }

    void SaveTabLocations() {
	// Valid only after CheckTabLocations has returned true; otherwise a null name would be stored.
	settings.SetLocationName((string) listboxLocations.SelectedItem);
    }

    void tabpageLocationsResize(object sender, EventArgs e) {
        // Leaves 5 pixels on each side and reserves 50 pixels below the list for the button row.
        // With a client height of 200, the list is 200 - 20 - 30 - 5 = 145 high, ending at y 150,
        // and the buttons start at 160, leaving a 10-pixel gap.
        listboxLocations.Size = new Size(tabPageLocations.Width - 10,
					 tabPageLocations.ClientSize.Height - 20 - 30
					     - listboxLocations.Location.Y);

	// The buttons are laid out 110 pixels apart (100 wide plus a 10-pixel gap), giving x positions
	// 5, 115 and 225 on one row 10 pixels above the bottom edge.
	buttonLocationAdd.Location = new Point(5,
					       tabPageLocations.ClientSize.Height - 10 - 30);
	buttonLocationModify.Location = new Point(buttonLocationAdd.Location.X + buttonLocationAdd.Width + 10,
						  buttonLocationAdd.Location.Y);
	buttonLocationRemove.Location = new Point(buttonLocationModify.Location.X + buttonLocationModify.Width + 10,
						  buttonLocationAdd.Location.Y);
    }

    void FillLocationList(string locationName) {
	// Create a sorted array of built-in and custom locations.

	// First, get the list of custom locations.
	locations = new ArrayList();
	ArrayList builtinLocations = settings.ReadBuiltinLocations();
	// Rebuilt before the list box is cleared, so any selection-change event raised during the
	// refill already sees the new set of custom names.
	customLocationNames = new ArrayList();
	Location location;
	foreach (object l in customLocationsList) {
	    location = (Location) l;
	    locations.Add(location);
	    customLocationNames.Add(location.Name);
	}
	// Now get the built-in locations, ignoring any that match custom
	// location names.
	foreach (object l in builtinLocations) {
	    location = (Location) l;
	    if (!customLocationNames.Contains(location.Name))
		locations.Add(location);
	}
	// And sort them.
	locations.Sort();

	// Fill the list box with names from the sorted array.
	listboxLocations.Items.Clear();
	foreach (object l in locations) {
	    location = (Location) l;
	    listboxLocations.Items.Add(location.Name);
	}

	listboxLocations.SelectedItem = locationName;

	// Called explicitly because the Remove state must match the rebuilt customLocationNames even
	// when the selection did not change.
	UpdateRemoveButton();
    }

    void listboxLocationsSelectedValueChanged(object sender, EventArgs e) {
	UpdateRemoveButton();
    }

    /// <summary>
    /// Remove is enabled only when the selected name belongs to a custom location. Built-in
    /// locations and an empty selection both disable it, so the Remove handler only ever sees
    /// custom names.
    /// </summary>
    void UpdateRemoveButton() {
	string locationName =
	    (string) listboxLocations.SelectedItem;
	if (locationName != null) {
	    if (customLocationNames.Contains(locationName))
		buttonLocationRemove.Enabled = true;
	    else
		buttonLocationRemove.Enabled = false;
	} else
	    buttonLocationRemove.Enabled = false;
    }

    void buttonLocationAddClicked(object sender, EventArgs e) {
	// Build an ArrayList of location names.
	ArrayList locationNames = new ArrayList();
	Location location;
	// The names of all current locations, built-in and custom, are handed to the location dialog
	// alongside the new entry.
	foreach (object l in locations) {
	    location = (Location) l;
	    locationNames.Add(location.Name);
	}

	SunsetLocationDialog locationDialog =
	    new SunsetLocationDialog(sunsetStrings, locationNames);
	
	if (locationDialog.ShowDialog() == DialogResult.OK) {
	    location = locationDialog.GetLocation();
	    // The new location goes into customLocations, and the refill selects it by name so it
	    // becomes the current choice.
	    customLocations.Add(location);
	    FillLocationList(location.Name);
	}
    }

    void buttonLocationModifyClicked(object sender, EventArgs e) {
	string locationName =
	    (string) listboxLocations.SelectedItem;
	// Starts as an empty Location, which is what reaches the dialog if no entry matches the
	// selected name. The loop keeps the last match in the list.
	Location location = new Location();
	int i;
	for (i = 0;  i < locations.Count;  ++i) {
	    if (((Location) locations[i]).Name == locationName)
		location = (Location) locations[i];
	}

	// Build an ArrayList of other location names.
	ArrayList locationNames = new ArrayList();
	// Excludes only the edited entry's own name, so the dialog can tell the unchanged name apart
	// from names used by other locations.
	foreach (Location l in locations)
	    if (l.Name != locationName)
		locationNames.Add(l.Name);

	SunsetLocationDialog locationDialog =
	    new SunsetLocationDialog(sunsetStrings, locationNames, location);
	
	Location newLocation;

	if (locationDialog.ShowDialog() == DialogResult.OK) {
	    newLocation = locationDialog.GetLocation();
	    customLocations.Modify(location, newLocation);
	    // The list is rebuilt around the edited entry's new name, so the selection follows it even
	    // when the name was changed.
	    FillLocationList(newLocation.Name);
	}
    }

    void buttonLocationRemoveClicked(object sender, EventArgs e) {
	if (MessageBox.Show(sunsetStrings.GetString(SunsetStrings.REALLY_REMOVE_LOCATION), // Discard the selected custom location?
			    sunsetStrings.GetString(SunsetStrings.CAPTION_QUESTION), // Question
			    MessageBoxButtons.YesNo,
			    MessageBoxIcon.Question)
		== DialogResult.Yes) {
	    // This will only be called when a custom location has been
	    // selected, so we shouldn't need to worry that the selected
	    // location is a built-in location.

	    customLocations.Remove((string) listboxLocations.SelectedItem);

	    // The current location has been discarded, so fill the list
	    // box without a preference as to the selection.  (If we are
	    // removing a custom location that overrides a built-in
	    // location, after the refill, the built-in location will be
	    // selected, since built-in and custom locations are taken
	    // from the same list.)
	    FillLocationList("");
	}
    }

/////////////////////////////////
// Daylight savings tabs

    void CreateTabDST(TabControl tabControl, Graphics gMeasure) {
	tabPageDaylightSavingsTime = new TabPage();
	tabPageDaylightSavingsTime.Text = sunsetStrings.GetString(SunsetStrings.TABPAGE_DST); // Daylight Savings Time

	// This panel groups the none/use radio pair so it stays independent of the start and end rule
	// radios.
	Panel panelDST = new Panel();

	radioDSTNone = new RadioButton();
	radioDSTNone.Text = sunsetStrings.GetString(SunsetStrings.RADIO_DST_NONE); // Don't consider Daylight Savings Time
	radioDSTNone.AutoSize = true;
	radioDSTNone.Click += new EventHandler(DSTRadioClicked);

	radioDSTUse = new RadioButton();
	radioDSTUse.Text = sunsetStrings.GetString(SunsetStrings.RADIO_DST_USE); // Consider Daylight Savings Time starting . . . ending . . .
	radioDSTUse.AutoSize = true;
	radioDSTUse.Click += new EventHandler(DSTRadioClicked);

	panelDSTStart = new Panel();

	labelDSTStart = new Label();
	labelDSTStart.Text = sunsetStrings.GetString(SunsetStrings.LABEL_START); // starting
	labelDSTStart.AutoSize = true;

	radioDSTStartCommon = new RadioButton();
	// A single space gives an otherwise blank radio button. The combo boxes placed to its right
	// act as its visible label for the row.
	radioDSTStartCommon.Text = " ";
	radioDSTStartCommon.AutoSize = true;
	radioDSTStartCommon.Click += new EventHandler(DSTRadioClicked);

	comboDSTStartCommonNth = new ComboBox();
	comboDSTStartCommonNth.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_DST_NTH_1)); // first
	comboDSTStartCommonNth.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_DST_NTH_2)); // second
	comboDSTStartCommonNth.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_DST_NTH_3)); // third
	comboDSTStartCommonNth.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_DST_NTH_4)); // fourth
	comboDSTStartCommonNth.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_DST_LAST)); // last
	// Sized from the items before the list becomes a DropDownList. Every DST combo follows this
	// fill, auto-size, then style order.
	AutoSizeCombobox(comboDSTStartCommonNth);
	comboDSTStartCommonNth.DropDownStyle = ComboBoxStyle.DropDownList;

	comboDSTStartCommonWeekday = new ComboBox();
	DSTFillWeekdays(comboDSTStartCommonWeekday);
	AutoSizeCombobox(comboDSTStartCommonWeekday);
	comboDSTStartCommonWeekday.DropDownStyle = ComboBoxStyle.DropDownList;

	labelDSTStartCommonOf = new Label();
	labelDSTStartCommonOf.Text = sunsetStrings.GetString(SunsetStrings.TEXT_DST_OF); // of
	labelDSTStartCommonOf.AutoSize = true;

	comboDSTStartCommonMonth = new ComboBox();
	DSTFillMonths(comboDSTStartCommonMonth);
	AutoSizeCombobox(comboDSTStartCommonMonth);
	comboDSTStartCommonMonth.DropDownStyle = ComboBoxStyle.DropDownList;

	radioDSTStartIsrael = new RadioButton();
	radioDSTStartIsrael.Text = " ";
	radioDSTStartIsrael.AutoSize = true;
	radioDSTStartIsrael.Click += new EventHandler(DSTRadioClicked);

	comboDSTStartIsraelFirstLast = new ComboBox();
	comboDSTStartIsraelFirstLast.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_DST_FIRST)); // first
	comboDSTStartIsraelFirstLast.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_DST_LAST)); // last
	// The word between the weekday and the day ("before" or "after") depends on this choice, so
	// the label text is refreshed whenever the selection changes.
	comboDSTStartIsraelFirstLast.SelectedIndexChanged
	    += new EventHandler(DSTIsraelBeforeAfterSelectedIndexChanged);
	AutoSizeCombobox(comboDSTStartIsraelFirstLast);
	comboDSTStartIsraelFirstLast.DropDownStyle = ComboBoxStyle.DropDownList;

	comboDSTStartIsraelWeekday = new ComboBox();
	DSTFillWeekdays(comboDSTStartIsraelWeekday);
	AutoSizeCombobox(comboDSTStartIsraelWeekday);
	comboDSTStartIsraelWeekday.DropDownStyle = ComboBoxStyle.DropDownList;

	labelDSTStartIsraelBefore = new Label();
	// Left without text here. DSTIsraelBeforeAfterUpdate sets it from the first/last choice.
	labelDSTStartIsraelBefore.AutoSize = true;

	comboDSTStartIsraelDay = new ComboBox();
	// Offers day numbers 1 to 31 for every month. CheckTabDST rejects days the chosen month lacks.
	for (int i = 1; i <= 31; ++i)
	    comboDSTStartIsraelDay.Items.Add(Convert.ToString(i));
	AutoSizeCombobox(comboDSTStartIsraelDay);
	comboDSTStartIsraelDay.DropDownStyle = ComboBoxStyle.DropDownList;

	comboDSTStartIsraelMonth = new ComboBox();
	DSTFillMonths(comboDSTStartIsraelMonth);
	AutoSizeCombobox(comboDSTStartIsraelMonth);
	comboDSTStartIsraelMonth.DropDownStyle = ComboBoxStyle.DropDownList;

	panelDSTEnd = new Panel();

	labelDSTEnd = new Label();
	labelDSTEnd.Text = sunsetStrings.GetString(SunsetStrings.LABEL_END); // ending
	labelDSTEnd.AutoSize = true;

	radioDSTEndCommon = new RadioButton();
	radioDSTEndCommon.Text = " ";
	radioDSTEndCommon.AutoSize = true;
	radioDSTEndCommon.Click += new EventHandler(DSTRadioClicked);

	comboDSTEndCommonNth = new ComboBox();
	comboDSTEndCommonNth.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_DST_NTH_1)); // first
	comboDSTEndCommonNth.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_DST_NTH_2)); // second
	comboDSTEndCommonNth.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_DST_NTH_3)); // third
	comboDSTEndCommonNth.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_DST_NTH_4)); // fourth
	comboDSTEndCommonNth.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_DST_LAST)); // last
	AutoSizeCombobox(comboDSTEndCommonNth);
	comboDSTEndCommonNth.DropDownStyle = ComboBoxStyle.DropDownList;

	comboDSTEndCommonWeekday = new ComboBox();
	DSTFillWeekdays(comboDSTEndCommonWeekday);
	AutoSizeCombobox(comboDSTEndCommonWeekday);
	comboDSTEndCommonWeekday.DropDownStyle = ComboBoxStyle.DropDownList;

	labelDSTEndCommonOf = new Label();
	labelDSTEndCommonOf.Text = sunsetStrings.GetString(SunsetStrings.TEXT_DST_OF); // of
	labelDSTEndCommonOf.AutoSize = true;

	comboDSTEndCommonMonth = new ComboBox();
	DSTFillMonths(comboDSTEndCommonMonth);
	AutoSizeCombobox(comboDSTEndCommonMonth);
	comboDSTEndCommonMonth.DropDownStyle = ComboBoxStyle.DropDownList;

	radioDSTEndIsrael = new RadioButton();
	radioDSTEndIsrael.Text = " ";
	radioDSTEndIsrael.AutoSize = true;
	radioDSTEndIsrael.Click += new EventHandler(DSTRadioClicked);

	labelDSTEndIsraelLast = new Label();
	// The end rule's Israel form has no ordinal choice: "last" is fixed text, and only the weekday
	// is chosen.
	labelDSTEndIsraelLast.Text = sunsetStrings.GetString(SunsetStrings.ITEM_DST_LAST); // last
	labelDSTEndIsraelLast.AutoSize = true;

	comboDSTEndIsraelWeekday = new ComboBox();
	DSTFillWeekdays(comboDSTEndIsraelWeekday);
	AutoSizeCombobox(comboDSTEndIsraelWeekday);
	comboDSTEndIsraelWeekday.DropDownStyle = ComboBoxStyle.DropDownList;

	labelDSTEndIsraelBeforeYomKippur = new Label();
	labelDSTEndIsraelBeforeYomKippur.Text = sunsetStrings.GetString(SunsetStrings.TEXT_BEFORE_YOM_KIPPUR); // before Yom Kippur
	labelDSTEndIsraelBeforeYomKippur.AutoSize = true;

	tabPageDaylightSavingsTime.Controls.Add(panelDST);
	panelDST.Controls.Add(radioDSTNone);
	panelDST.Controls.Add(radioDSTUse);

	tabPageDaylightSavingsTime.Controls.Add(panelDSTStart);
	panelDSTStart.Controls.Add(labelDSTStart);
	panelDSTStart.Controls.Add(radioDSTStartCommon);
	panelDSTStart.Controls.Add(comboDSTStartCommonNth);
	panelDSTStart.Controls.Add(comboDSTStartCommonWeekday);
	panelDSTStart.Controls.Add(labelDSTStartCommonOf);
	panelDSTStart.Controls.Add(comboDSTStartCommonMonth);
	panelDSTStart.Controls.Add(radioDSTStartIsrael);
	panelDSTStart.Controls.Add(comboDSTStartIsraelFirstLast);
	panelDSTStart.Controls.Add(comboDSTStartIsraelWeekday);
	panelDSTStart.Controls.Add(labelDSTStartIsraelBefore);
	panelDSTStart.Controls.Add(comboDSTStartIsraelDay);
	panelDSTStart.Controls.Add(comboDSTStartIsraelMonth);

	tabPageDaylightSavingsTime.Controls.Add(panelDSTEnd);
	panelDSTEnd.Controls.Add(labelDSTEnd);
	panelDSTEnd.Controls.Add(radioDSTEndCommon);
	panelDSTEnd.Controls.Add(comboDSTEndCommonNth);
	panelDSTEnd.Controls.Add(comboDSTEndCommonWeekday);
	panelDSTEnd.Controls.Add(labelDSTEndCommonOf);
	panelDSTEnd.Controls.Add(comboDSTEndCommonMonth);
	panelDSTEnd.Controls.Add(radioDSTEndIsrael);
	panelDSTEnd.Controls.Add(labelDSTEndIsraelLast);
	panelDSTEnd.Controls.Add(comboDSTEndIsraelWeekday);
	panelDSTEnd.Controls.Add(labelDSTEndIsraelBeforeYomKippur);

//	Enough of the controls have been created that I can now do things with their coordinates or sizes.

	int labelEndRight = labelDSTStart.Width;
	if (labelDSTEnd.Width > labelEndRight)
	    labelEndRight = labelDSTEnd.Width;

	// top is measured in tab-page coordinates. Each control's Y is top minus its panel's Y,
	// converting to panel-relative coordinates. With panelDSTStart at y 38, its first row lands at
	// 0 and its second, at top 68, at 30.
	int top = 5;

	panelDST.Location = new Point(3, top);

	radioDSTNone.Location = new Point(0, top - panelDST.Location.Y);
	top += 30;
	radioDSTUse.Location = new Point(0, top - panelDST.Location.Y);

	// Panels keep their own size regardless of their children, so each panel is shrunk or grown to
	// fit its children. Children outside a panel's bounds would be clipped.
	AdjustPanelSize(panelDST);

	top += 3;

	// Start and end panels are indented 63 pixels so they sit under the "use" radio button. Each
	// rule row advances top by 30 pixels.
	panelDSTStart.Location = new Point(63, top);

	labelDSTStart.Location = new Point(0, top - panelDSTStart.Location.Y);

	// Each row is chained left to right. Every control starts 10 pixels after the right edge of
	// the one before it, using widths that AutoSize and AutoSizeCombobox have already set.
	radioDSTStartCommon.Location = new Point(labelDSTStart.Location.X + labelEndRight + 10, top - panelDSTStart.Location.Y);
	comboDSTStartCommonNth.Location = new Point(radioDSTStartCommon.Location.X + radioDSTStartCommon.Width + 10, top - panelDSTStart.Location.Y);
	comboDSTStartCommonWeekday.Location = new Point(comboDSTStartCommonNth.Location.X + comboDSTStartCommonNth.Width + 10, top - panelDSTStart.Location.Y);
	labelDSTStartCommonOf.Location = new Point(comboDSTStartCommonWeekday.Location.X + comboDSTStartCommonWeekday.Width + 10, top - panelDSTStart.Location.Y);
	comboDSTStartCommonMonth.Location = new Point(labelDSTStartCommonOf.Location.X + labelDSTStartCommonOf.Width + 10, top - panelDSTStart.Location.Y);

	top += 30;

	radioDSTStartIsrael.Location = new Point(labelDSTStart.Location.X + labelEndRight + 10, top - panelDSTStart.Location.Y);
	comboDSTStartIsraelFirstLast.Location = new Point(radioDSTStartIsrael.Location.X + radioDSTStartIsrael.Width + 10, top - panelDSTStart.Location.Y);
	comboDSTStartIsraelWeekday.Location = new Point(comboDSTStartIsraelFirstLast.Location.X + comboDSTStartIsraelFirstLast.Width + 10, top - panelDSTStart.Location.Y);
	labelDSTStartIsraelBefore.Location = new Point(comboDSTStartIsraelWeekday.Location.X + comboDSTStartIsraelWeekday.Width + 10, top - panelDSTStart.Location.Y);

// All of the possible text strings for labelDSTStartIsraelBefore need to be measured.
	int sizeBefore = (int) (gMeasure.MeasureString(sunsetStrings.GetString(SunsetStrings.TEXT_BEFORE),
							labelDSTStartIsraelBefore.Font)).Width;
	int sizeAfter = (int) (gMeasure.MeasureString(sunsetStrings.GetString(SunsetStrings.TEXT_AFTER),
						      labelDSTStartIsraelBefore.Font)).Width;
	int sizeBeforeAfter = Math.Max(sizeBefore, sizeAfter);

	comboDSTStartIsraelDay.Location = new Point(labelDSTStartIsraelBefore.Location.X + sizeBeforeAfter + 10, top - panelDSTStart.Location.Y);
	comboDSTStartIsraelMonth.Location = new Point(comboDSTStartIsraelDay.Location.X + comboDSTStartIsraelDay.Width + 10, top - panelDSTStart.Location.Y);

	AdjustPanelSize(panelDSTStart);

	top += 30;

	// 30 pixels below the start panel's second row. With the values above, that is y 98, and the
	// end panel's Israel row lands at tab-page y 128.
	panelDSTEnd.Location = new Point(63, top);

	labelDSTEnd.Location = new Point(0, top - panelDSTEnd.Location.Y);

	radioDSTEndCommon.Location = new Point(labelDSTEnd.Location.X + labelEndRight + 10, top - panelDSTEnd.Location.Y);
	comboDSTEndCommonNth.Location = new Point(radioDSTEndCommon.Location.X + radioDSTEndCommon.Width + 10, top - panelDSTEnd.Location.Y);
	comboDSTEndCommonWeekday.Location = new Point(comboDSTEndCommonNth.Location.X + comboDSTEndCommonNth.Width + 10, top - panelDSTEnd.Location.Y);
	labelDSTEndCommonOf.Location = new Point(comboDSTEndCommonWeekday.Location.X + comboDSTEndCommonWeekday.Width + 10, top - panelDSTEnd.Location.Y);
	comboDSTEndCommonMonth.Location = new Point(labelDSTEndCommonOf.Location.X + labelDSTEndCommonOf.Width + 10, top - panelDSTEnd.Location.Y);

	top += 30;

	radioDSTEndIsrael.Location = new Point(labelDSTEnd.Location.X + labelEndRight + 10, top - panelDSTEnd.Location.Y);
	labelDSTEndIsraelLast.Location = new Point(radioDSTEndIsrael.Location.X + radioDSTEndIsrael.Width + 10, top - panelDSTEnd.Location.Y);
	comboDSTEndIsraelWeekday.Location = new Point(labelDSTEndIsraelLast.Location.X + labelDSTEndIsraelLast.Width + 10, top - panelDSTEnd.Location.Y);
	labelDSTEndIsraelBeforeYomKippur.Location = new Point(comboDSTEndIsraelWeekday.Location.X + comboDSTEndIsraelWeekday.Width + 10, top - panelDSTEnd.Location.Y);

	AdjustPanelSize(panelDSTEnd);

	// Filling checks the radios and sets the combo indexes from the stored settings. Setting
	// Checked in code raises no Click, so DSTRadioUpdate is called at the end to apply the
	// matching enabled states.
	FillTabDST();
	// Sets the label even when FillTabDST leaves the first/last index unchanged, for example when
	// the start rule is not Israel.
	DSTIsraelBeforeAfterUpdate();

	tabControl.TabPages.Add(tabPageDaylightSavingsTime);

	DSTRadioUpdate();
    }

    void DSTIsraelBeforeAfterSelectedIndexChanged(object sender, EventArgs e) {
	DSTIsraelBeforeAfterUpdate();
    }

    void DSTIsraelBeforeAfterUpdate() {
	// Index 0, "first", is paired with "after", and index 1, "last", is paired with "before". With
	// no selection, at index -1, the label is emptied.
	switch (comboDSTStartIsraelFirstLast.SelectedIndex) {
	  case 0:  // first
	    // "first" (index 0) reads as "after" and "last" (index 1) as "before". SaveTabDST stores
	    // these indexes through GetFirstLastIsraelFromIndex.
	    labelDSTStartIsraelBefore.Text = sunsetStrings.GetString(SunsetStrings.TEXT_AFTER);
	    break;
	  case 1:  // last
	    labelDSTStartIsraelBefore.Text = sunsetStrings.GetString(SunsetStrings.TEXT_BEFORE);
	    break;
	  default:
	    labelDSTStartIsraelBefore.Text = "";
	    break;
	}
    }

    void DSTRadioClicked(object sender, EventArgs e) {
	DSTRadioUpdate();
    }

    void DSTRadioUpdate() {
	// Disabling a panel disables every control in it. The per-row settings below therefore take
	// effect only while "use" is checked, and they grey out whichever rule row is not chosen.
	panelDSTStart.Enabled = radioDSTUse.Checked;
	panelDSTEnd.Enabled = radioDSTUse.Checked;

	// The radio buttons themselves are never disabled here, so the user can always switch a row
	// on. A row is enabled only when its own radio is checked.
	comboDSTStartCommonNth.Enabled = radioDSTStartCommon.Checked;
	comboDSTStartCommonWeekday.Enabled = radioDSTStartCommon.Checked;
	labelDSTStartCommonOf.Enabled = radioDSTStartCommon.Checked;
	comboDSTStartCommonMonth.Enabled = radioDSTStartCommon.Checked;

	comboDSTStartIsraelFirstLast.Enabled = radioDSTStartIsrael.Checked;
	comboDSTStartIsraelWeekday.Enabled = radioDSTStartIsrael.Checked;
	labelDSTStartIsraelBefore.Enabled = radioDSTStartIsrael.Checked;
	comboDSTStartIsraelDay.Enabled = radioDSTStartIsrael.Checked;
	comboDSTStartIsraelMonth.Enabled = radioDSTStartIsrael.Checked;

	comboDSTEndCommonNth.Enabled = radioDSTEndCommon.Checked;
	comboDSTEndCommonWeekday.Enabled = radioDSTEndCommon.Checked;
	labelDSTEndCommonOf.Enabled = radioDSTEndCommon.Checked;
	comboDSTEndCommonMonth.Enabled = radioDSTEndCommon.Checked;

	labelDSTEndIsraelLast.Enabled = radioDSTEndIsrael.Checked;
	comboDSTEndIsraelWeekday.Enabled = radioDSTEndIsrael.Checked;
	labelDSTEndIsraelBeforeYomKippur.Enabled = radioDSTEndIsrael.Checked;
    }

    void AutoSizeCombobox(ComboBox combobox) {
	int boxWidth = 0;
	int width;
	Graphics g = this.CreateGraphics();
	// Measures every item's text in the combo's font and keeps the widest. An empty combo
	// therefore ends up only the extra width wide.
	foreach (string itm in combobox.Items) {
	    width = (int) g.MeasureString(itm, combobox.Font).Width;
	    if (width > boxWidth)
		boxWidth = width;
	}
	g.Dispose();
	// The extra 1.5 scroll-bar widths leave room for the drop-down arrow. With a widest item of 60
	// and a 17-pixel scroll bar, integer math gives 60 + 51/2 = 60 + 25 = 85.
	combobox.Width = boxWidth + SystemInformation.VerticalScrollBarWidth * 3 / 2;
    }

    /// <summary>
    /// Sizes the panel to the rightmost and bottommost child edges measured from its own origin.
    /// All children must already be positioned before this is called.
    /// </summary>
    void AdjustPanelSize(Panel panel) {
	int maxRight = 0,
	    maxBottom = 0,
	    right, bottom;
	foreach (Control control in panel.Controls) {
	    right = control.Location.X + control.Width;
	    bottom = control.Location.Y + control.Height;
	    if (right > maxRight)
		maxRight = right;
	    if (bottom > maxBottom)
		maxBottom = bottom;
	}
	panel.Size = new Size(maxRight, maxBottom);
    }

    /// <summary>
    /// Sunday through Saturday occupy indexes 0 to 6. GetIndexFromWeekday and GetWeekdayFromIndex
    /// depend on this exact order.
    /// </summary>
    void DSTFillWeekdays(ComboBox combobox) {
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_SUNDAY)); // Sunday
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_MONDAY)); // Monday
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_TUESDAY)); // Tuesday
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_WEDNESDAY)); // Wednesday
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_THURSDAY)); // Thursday
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_FRIDAY)); // Friday
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_SATURDAY)); // Saturday
    }

    /// <summary>
    /// January through December occupy indexes 0 to 11, so the month number is always the index
    /// plus one when reading, saving and validating.
    /// </summary>
    void DSTFillMonths(ComboBox combobox) {
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_JANUARY)); // January
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_FEBRUARY)); // February
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_MARCH)); // March
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_APRIL)); // April
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_MAY)); // May
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_JUNE)); // June
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_JULY)); // July
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_AUGUST)); // August
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_SEPTEMBER)); // September
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_OCTOBER)); // October
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_NOVEMBER)); // November
	combobox.Items.Add(sunsetStrings.GetString(SunsetStrings.ITEM_DECEMBER)); // December
    }

    void FillTabDST() {
	// Only the controls of the stored rule type are filled. The other row's combos stay unselected
	// until the user chooses them, and CheckTabDST then requires them.
	if (settings.IsDSTConsidered()) {
	    radioDSTUse.Checked = true;
	    switch (settings.GetDSTStartType()) {
	      case SunsetSettings.DSTType.Common:
		radioDSTStartCommon.Checked = true;
		comboDSTStartCommonNth.SelectedIndex = GetIndexFromNthCommon(settings.GetDSTStartWeekNo());
		comboDSTStartCommonWeekday.SelectedIndex = GetIndexFromWeekday(settings.GetDSTStartWeekday());
		// The stored month 1 to 12 becomes index 0 to 11. Stored week numbers and weekdays outside
		// the mapped values make the helper methods throw ArgumentException out of the
		// constructor.
		comboDSTStartCommonMonth.SelectedIndex = settings.GetDSTStartMonth() - 1;
		break;
	      case SunsetSettings.DSTType.Israel:
		radioDSTStartIsrael.Checked = true;
		comboDSTStartIsraelFirstLast.SelectedIndex = GetIndexFromFirstLastIsrael(settings.GetDSTStartWeekNo());
		comboDSTStartIsraelWeekday.SelectedIndex = GetIndexFromWeekday(settings.GetDSTStartWeekday());
		comboDSTStartIsraelDay.SelectedIndex = settings.GetDSTStartDay() - 1;
		comboDSTStartIsraelMonth.SelectedIndex = settings.GetDSTStartMonth() - 1;
		break;
	    }
	    switch (settings.GetDSTEndType()) {
	      case SunsetSettings.DSTType.Common:
		radioDSTEndCommon.Checked = true;
		comboDSTEndCommonNth.SelectedIndex = GetIndexFromNthCommon(settings.GetDSTEndWeekNo());
		comboDSTEndCommonWeekday.SelectedIndex = GetIndexFromWeekday(settings.GetDSTEndWeekday());
		comboDSTEndCommonMonth.SelectedIndex = settings.GetDSTEndMonth() - 1;
		break;
	      case SunsetSettings.DSTType.Israel:
		radioDSTEndIsrael.Checked = true;
		// The Israel end rule reads only a weekday from the settings; the fixed "last" needs no
		// stored value.
		comboDSTEndIsraelWeekday.SelectedIndex = GetIndexFromWeekday(settings.GetDSTEndWeekday());
		break;
	    }
	} else
	    radioDSTNone.Checked = true;
    }

    /// <summary>
    /// Maps explicitly rather than casting, so any DayOfWeek value outside Sunday to Saturday
    /// throws ArgumentException instead of producing a bad index.
    /// </summary>
    int GetIndexFromWeekday(DayOfWeek dow) {
	switch (dow) {
	  case DayOfWeek.Sunday:
	    return 0;
	  case DayOfWeek.Monday:
	    return 1;
	  case DayOfWeek.Tuesday:
	    return 2;
	  case DayOfWeek.Wednesday:
	    return 3;
	  case DayOfWeek.Thursday:
	    return 4;
	  case DayOfWeek.Friday:
	    return 5;
	  case DayOfWeek.Saturday:
	    return 6;
	  default:
	    throw new ArgumentException();
	}
    }
    /// <summary>
    /// Inverse of GetIndexFromWeekday. An index of -1 (no selection) throws, so callers must
    /// validate first.
    /// </summary>
    DayOfWeek GetWeekdayFromIndex(int index) {
	switch (index) {
	  case 0:
	    return DayOfWeek.Sunday;
	  case 1:
	    return DayOfWeek.Monday;
	  case 2:
	    return DayOfWeek.Tuesday;
	  case 3:
	    return DayOfWeek.Wednesday;
	  case 4:
	    return DayOfWeek.Thursday;
	  case 5:
	    return DayOfWeek.Friday;
	  case 6:
	    return DayOfWeek.Saturday;
	  default:
	    throw new ArgumentException();
	}
    }
    /// <summary>
    /// Week numbers 1 to 4 map to indexes 0 to 3, and DaylightSavingsRule.Last maps to index 4, the
    /// "last" entry at the end of the Nth combo.
    /// </summary>
    int GetIndexFromNthCommon(int weekNo) {
	// first, second, third, fourth, last
	switch (weekNo) {
	  case 1:
	    return 0; // first
	  case 2:
	    return 1; // second
	  case 3:
	    return 2; // third
	  case 4:
	    return 3; // fourth
	  case DaylightSavingsRule.Last:
	    return 4; // last
	  default:
	    throw new ArgumentException();
	}
    }
    /// <summary>
    /// Inverse of GetIndexFromNthCommon. Index 4 yields DaylightSavingsRule.Last rather than 5.
    /// </summary>
    int GetNthCommonFromIndex(int index) {
	switch (index) {
	  case 0:
	    return 1; // first
	  case 1:
	    return 2; // second
	  case 2:
	    return 3; // third
	  case 3:
	    return 4; // fourth
	  case 4:
	    return DaylightSavingsRule.Last;
	  default:
	    throw new ArgumentException();
	}
    }
    /// <summary>
    /// The Israel start form accepts only week 1 (first) or DaylightSavingsRule.Last (last). Any
    /// other stored week number throws.
    /// </summary>
    int GetIndexFromFirstLastIsrael(int weekNo) {
	// first, last
	switch (weekNo) {
	  case 1:
	    return 0; // first
	  case DaylightSavingsRule.Last:
	    return 1; // last
	  default:
	    throw new ArgumentException();
	}
    }
    int GetFirstLastIsraelFromIndex(int index) {
	switch (index) {
	  case 0:
	    return 1; // first
	  case 1:
	    return DaylightSavingsRule.Last;
	  default:
	    throw new ArgumentException();
	}
    }

    /// <summary>
    /// Runs only when "use" is checked. It validates the start rule and then the end rule, and for
    /// the first missing choice it switches to the DST tab, shows the error and focuses the
    /// offending combo.
    /// </summary>
    bool CheckTabDST() {
	if (radioDSTUse.Checked) {
	    if (radioDSTStartCommon.Checked) {
		if (comboDSTStartCommonNth.SelectedIndex == -1) {
		    tabControl.SelectTab(tabPageDaylightSavingsTime);
		    MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_NTH_REQUIRED), // Ordinal (first, second, third, ...) was not selected.  Please select an ordinal.
				    sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				    MessageBoxButtons.OK,
				    MessageBoxIcon.Error);
		    comboDSTStartCommonNth.Focus();
		    return false;
		}
		if (comboDSTStartCommonWeekday.SelectedIndex == -1) {
		    tabControl.SelectTab(tabPageDaylightSavingsTime);
		    MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_WEEKDAY_REQUIRED), // Weekday was not selected.  Please select a weekday.
				    sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				    MessageBoxButtons.OK,
				    MessageBoxIcon.Error);
		    comboDSTStartCommonWeekday.Focus();
		    return false;
		}
		if (comboDSTStartCommonMonth.SelectedIndex == -1) {
		    tabControl.SelectTab(tabPageDaylightSavingsTime);
		    MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_MONTH_REQUIRED), // Month was not selected.  Please select a month.
				    sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				    MessageBoxButtons.OK,
				    MessageBoxIcon.Error);
		    comboDSTStartCommonMonth.Focus();
		    return false;
		}
	    } else if (radioDSTStartIsrael.Checked) {
		if (comboDSTStartIsraelFirstLast.SelectedIndex == -1) {
		    tabControl.SelectTab(tabPageDaylightSavingsTime);
		    MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_FIRST_OR_LAST_REQUIRED), // Ordinal (first, last) was not selected.  Please select "first" or "last."
				    sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				    MessageBoxButtons.OK,
				    MessageBoxIcon.Error);
		    comboDSTStartIsraelFirstLast.Focus();
		    return false;
		}
		if (comboDSTStartIsraelWeekday.SelectedIndex == -1) {
		    tabControl.SelectTab(tabPageDaylightSavingsTime);
		    MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_WEEKDAY_REQUIRED), // Weekday was not selected.  Please select a weekday.
				    sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				    MessageBoxButtons.OK,
				    MessageBoxIcon.Error);
		    comboDSTStartIsraelWeekday.Focus();
		    return false;
		}
		if (comboDSTStartIsraelDay.SelectedIndex == -1) {
		    tabControl.SelectTab(tabPageDaylightSavingsTime);
		    MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_DAY_REQUIRED), // Day was not selected.  Please select a day.
				    sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				    MessageBoxButtons.OK,
				    MessageBoxIcon.Error);
		    comboDSTStartIsraelDay.Focus();
		    return false;
		}
		if (comboDSTStartIsraelMonth.SelectedIndex == -1) {
		    tabControl.SelectTab(tabPageDaylightSavingsTime);
		    MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_MONTH_REQUIRED), // Month was not selected.  Please select a month.
				    sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				    MessageBoxButtons.OK,
				    MessageBoxIcon.Error);
		    comboDSTStartIsraelMonth.Focus();
		    return false;
		}
		int month = comboDSTStartIsraelMonth.SelectedIndex + 1;
		int day = comboDSTStartIsraelDay.SelectedIndex + 1;
		// Checks against the fixed year 2001, which is not a leap year, so February allows 28
		// days. For example, 30 April fails (30 days are allowed) and 29 February is also
		// rejected.
		int maxDayInMonth = DateTime.DaysInMonth(2001, month);
		if (day > maxDayInMonth) {
		    tabControl.SelectTab(tabPageDaylightSavingsTime);
		    MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_DAY_INVALID), // The day that was chosen is not a valid day for the month chosen.  Please select a valid day.
				    sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				    MessageBoxButtons.OK,
				    MessageBoxIcon.Error);
		    comboDSTStartIsraelDay.Focus();
		    return false;
		}
	    } else {
		// Reached when "use" is checked but neither start radio is, which happens when the stored
		// settings had DST off and no rule was ever filled in.
		tabControl.SelectTab(tabPageDaylightSavingsTime);
		MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_RADIO_REQUIRED), // A rule was not chosen.  Please select a rule.
				sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				MessageBoxButtons.OK,
				MessageBoxIcon.Error);
		return false;
	    }
	    if (radioDSTEndCommon.Checked) {
		if (comboDSTEndCommonNth.SelectedIndex == -1) {
		    tabControl.SelectTab(tabPageDaylightSavingsTime);
		    MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_NTH_REQUIRED), // Ordinal (first, second, third, ...) was not selected.  Please select an ordinal.
				    sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				    MessageBoxButtons.OK,
				    MessageBoxIcon.Error);
		    comboDSTEndCommonNth.Focus();
		    return false;
		}
		if (comboDSTEndCommonWeekday.SelectedIndex == -1) {
		    tabControl.SelectTab(tabPageDaylightSavingsTime);
		    MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_WEEKDAY_REQUIRED), // Weekday was not selected.  Please select a weekday.
				    sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				    MessageBoxButtons.OK,
				    MessageBoxIcon.Error);
		    comboDSTEndCommonWeekday.Focus();
		    return false;
		}
		if (comboDSTEndCommonMonth.SelectedIndex == -1) {
		    tabControl.SelectTab(tabPageDaylightSavingsTime);
		    MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_MONTH_REQUIRED), // Month was not selected.  Please select a month.
				    sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				    MessageBoxButtons.OK,
				    MessageBoxIcon.Error);
		    comboDSTEndCommonMonth.Focus();
		    return false;
		}
	    } else if (radioDSTEndIsrael.Checked) {
		if (comboDSTEndIsraelWeekday.SelectedIndex == -1) {
		    tabControl.SelectTab(tabPageDaylightSavingsTime);
		    MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_WEEKDAY_REQUIRED), // Weekday was not selected.  Please select a weekday.
				    sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				    MessageBoxButtons.OK,
				    MessageBoxIcon.Error);
		    comboDSTEndIsraelWeekday.Focus();
		    return false;
		}
	    } else {
		tabControl.SelectTab(tabPageDaylightSavingsTime);
		MessageBox.Show(sunsetStrings.GetString(SunsetStrings.ERROR_RADIO_REQUIRED), // A rule was not chosen.  Please select a rule.
				sunsetStrings.GetString(SunsetStrings.CAPTION_ERROR), // Error
				MessageBoxButtons.OK,
				MessageBoxIcon.Error);
		return false;
	    }
	}
	return true;
    }

    void SaveTabDST() {
	// Depends on CheckTabDST having passed, so every selected index read below is set. When DST is
	// off, only the flag is written and the stored rule values are left as they were.
	if (radioDSTUse.Checked) {
	    settings.SetDSTConsidered(true);
	    if (radioDSTStartCommon.Checked) {
		settings.SetDSTStartType(SunsetSettings.DSTType.Common);
		settings.SetDSTStartWeekNo(GetNthCommonFromIndex(comboDSTStartCommonNth.SelectedIndex));
		settings.SetDSTStartWeekday(GetWeekdayFromIndex(comboDSTStartCommonWeekday.SelectedIndex));
		settings.SetDSTStartMonth(comboDSTStartCommonMonth.SelectedIndex + 1);
	    } else {
		settings.SetDSTStartType(SunsetSettings.DSTType.Israel);
		settings.SetDSTStartWeekNo(GetFirstLastIsraelFromIndex(comboDSTStartIsraelFirstLast.SelectedIndex));
		settings.SetDSTStartWeekday(GetWeekdayFromIndex(comboDSTStartIsraelWeekday.SelectedIndex));
		settings.SetDSTStartDay(comboDSTStartIsraelDay.SelectedIndex + 1);
		settings.SetDSTStartMonth(comboDSTStartIsraelMonth.SelectedIndex + 1);
	    }
	    if (radioDSTEndCommon.Checked) {
		settings.SetDSTEndType(SunsetSettings.DSTType.Common);
		settings.SetDSTEndWeekNo(GetNthCommonFromIndex(comboDSTEndCommonNth.SelectedIndex));
		settings.SetDSTEndWeekday(GetWeekdayFromIndex(comboDSTEndCommonWeekday.SelectedIndex));
		settings.SetDSTEndMonth(comboDSTEndCommonMonth.SelectedIndex + 1);
	    } else {
		// The Israel end rule saves its type and weekday only. The end week number and month keep
		// whatever values the settings already held.
		settings.SetDSTEndType(SunsetSettings.DSTType.Israel);
		settings.SetDSTEndWeekday(GetWeekdayFromIndex(comboDSTEndIsraelWeekday.SelectedIndex));
	    }
	} else
	    settings.SetDSTConsidered(false);
    }
}
