/*
 * A composite control that places a RichTextBox editor under a toolbar of font name and size
 * boxes, bold, italic and underline toggles, three alignment buttons and a colour button. Toolbar
 * actions change the editor's current selection. UpdateControls copies the selection's font and
 * alignment back into the toolbar after text or selection changes and after each style or
 * alignment button. OnResize puts the editor directly below the toolbar and gives it the rest of
 * the client area. Text, Rtf, BackColor and TextLength pass through to the editor, and a
 * single-line mode keeps a non-wrapping editor that swallows the Return key.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Yahrzeit;

public class YahrzeitTextBox : Control {
   private ToolStrip toolstrip;
   private ToolStripComboBox toolstripFontName;
   private ToolStripComboBox toolstripFontSize;
   private ToolStripButton toolstripButtonBold;
   private ToolStripButton toolstripButtonItalic;
   private ToolStripButton toolstripButtonUnderline;
   private ToolStripButton toolstripButtonLeft;
   private ToolStripButton toolstripButtonCenter;
   private ToolStripButton toolstripButtonRight;
   private ToolStripButton toolstripButtonColor;
   private RichTextBox rtb;

   /// <summary>
   /// Attached only in single-line mode: swallowing Return also keeps the editor from inserting a
   /// line break.
   /// </summary>
   private void textBox_KeyDown(object sender, KeyEventArgs e) {
	if (e.KeyCode == Keys.Return)
		e.SuppressKeyPress = true; // prevents the «DING» sound
   }

   /// <summary>
   /// Builds the editor first, then the toolbar; bkColor colours the editor and settings supplies
   /// the starting text colour.
   /// </summary>
   public YahrzeitTextBox(Settings settings, bool multiline, Color bkColor) {
	rtb = new RichTextBox();
	rtb.BackColor = bkColor;
	rtb.SelectionColor = settings.GetTextColor();

	// Single-line mode still uses a multiline editor, but with word wrap off and only a horizontal
	// scroll bar, so long text scrolls sideways instead of wrapping.
	rtb.Multiline = multiline;
	if (! multiline) {
		rtb.KeyDown += new KeyEventHandler(textBox_KeyDown);
		rtb.Multiline = true;
		rtb.WordWrap = false;
		rtb.ScrollBars = RichTextBoxScrollBars.Horizontal;
	}

	// Selection font, alignment and default character format are all set to centred 10-point Times
	// New Roman, the same defaults RtfNativeUtils gives plain text, but in the settings' colour.
	rtb.SelectionFont = new Font("Times New Roman", 10);
	rtb.SelectionAlignment = HorizontalAlignment.Center;
	RtfNativeUtils.SetDefaultFont(rtb, "Times New Roman", 10, settings.GetTextColor());

	toolstripFontName = new ToolStripComboBox();
	toolstripFontName.DropDownStyle = ComboBoxStyle.DropDown;
	toolstripFontName.Sorted = true;
	// Edits to the name text go to FontNameHandler; picking from the list also sends focus back to
	// the editor.
	toolstripFontName.TextChanged += new EventHandler(FontNameHandler);
	toolstripFontName.SelectedIndexChanged += new EventHandler(FontSelHandler);
	foreach (FontFamily family in FontFamily.Families)
		toolstripFontName.Items.Add(family.Name);
	toolstripFontName.AutoSize = false;
	// Fixed width: the measured width of a long sample font name plus 30 pixels.
	toolstripFontName.Width = TextRenderer.MeasureText("Times New Roman XXXXXX", toolstripFontName.Font).Width + 30;

	toolstripFontSize = new ToolStripComboBox();
	toolstripFontSize.DropDownStyle = ComboBoxStyle.DropDown;
	toolstripFontSize.TextChanged += new EventHandler(FontSizeHandler);
	toolstripFontSize.SelectedIndexChanged += new EventHandler(FontSelHandler);
	// Offered sizes in points; any other whole number can still be typed.
	foreach (int s in new int [] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 })
		toolstripFontSize.Items.Add(Convert.ToString(s));
	toolstripFontSize.AutoSize = false;
	toolstripFontSize.Width = TextRenderer.MeasureText("72", toolstripFontSize.Font).Width + 30;

	toolstripButtonBold = new ToolStripButton("B");
	toolstripButtonBold.Font = new Font("Times New Roman", 10, FontStyle.Bold);
	toolstripButtonBold.Click += new EventHandler(ButtonBoldHandler);

	toolstripButtonItalic = new ToolStripButton("I");
	toolstripButtonItalic.Font = new Font("Times New Roman", 10, FontStyle.Italic);
	toolstripButtonItalic.Click += new EventHandler(ButtonItalicHandler);

	toolstripButtonUnderline = new ToolStripButton("U");
	toolstripButtonUnderline.Font = new Font("Times New Roman", 10, FontStyle.Underline);
	toolstripButtonUnderline.Click += new EventHandler(ButtonUnderlineHandler);

	ToolStripSeparator separator1 = new ToolStripSeparator();

	toolstripButtonLeft = new ToolStripButton();
	toolstripButtonLeft.Click += new EventHandler(ButtonLeftHandler);

	toolstripButtonCenter = new ToolStripButton();
	toolstripButtonCenter.Click += new EventHandler(ButtonCenterHandler);

	toolstripButtonRight = new ToolStripButton();
	toolstripButtonRight.Click += new EventHandler(ButtonRightHandler);

	ToolStripSeparator separator2 = new ToolStripSeparator();

	toolstripButtonColor = new ToolStripButton("A");
	toolstripButtonColor.Font = new Font("Times New Roman", 10);
	toolstripButtonColor.ForeColor = Color.Red;
	toolstripButtonColor.Click += new EventHandler(ButtonColorHandler);

	// Toolbar order: font name, size, bold, italic, underline, then the alignment buttons, then
	// colour.
	toolstrip = new ToolStrip(new ToolStripItem [] {
                toolstripFontName,
                toolstripFontSize,
                toolstripButtonBold,
                toolstripButtonItalic,
                toolstripButtonUnderline,
                separator1,
                toolstripButtonLeft,
                toolstripButtonCenter,
                toolstripButtonRight,
                separator2,
                toolstripButtonColor
        });
	toolstrip.AutoSize = true;
	Controls.Add(toolstrip);

	// The alignment images are made only now, sized from the toolbar's ImageScalingSize.
	toolstripButtonLeft.Image = GenerateAlignmentBitmap(toolstrip.ImageScalingSize.Height, toolstrip.ImageScalingSize.Height, HorizontalAlignment.Left);
	toolstripButtonCenter.Image = GenerateAlignmentBitmap(toolstrip.ImageScalingSize.Width, toolstrip.ImageScalingSize.Height, HorizontalAlignment.Center);
	toolstripButtonRight.Image = GenerateAlignmentBitmap(toolstrip.ImageScalingSize.Width, toolstrip.ImageScalingSize.Height, HorizontalAlignment.Right);

	// The editor is added after the toolbar; OnResize positions it below.
	Controls.Add(rtb);
	UpdateControls();
	// The editor's change handlers are hooked only after the toolbar exists, since UpdateControls
	// reads its items.
	rtb.TextChanged += new EventHandler(TextChangedHandler);
	rtb.SelectionChanged += new EventHandler(SelectionChangedHandler);
	// Focus given to the composite control is passed on to the editor.
	GotFocus += new EventHandler(GotFocusHandler);
   }

   private void GotFocusHandler(object sender, EventArgs e) {
	rtb.Focus();
   }

   /// <summary>
   /// Draws a white-backed icon of five horizontal lines: full-width lines at height/6, 3*height/6
   /// and 5*height/6, and half-width lines at 2*height/6 and 4*height/6 placed by alignment; white
   /// is then made transparent. For 16 by 16: y 2, d 6, e 3; full lines span x 5 to 11, short lines
   /// span 5 to 8 (left), 7 to 10 (centre) or 8 to 11 (right).
   /// </summary>
   private Bitmap GenerateAlignmentBitmap(int width, int height, HorizontalAlignment alignment) {
	Bitmap bitmap = new Bitmap(width, height);
	Graphics g = Graphics.FromImage(bitmap);
	g.FillRectangle(Brushes.White, 0, 0, width, height);

	int y = height / 6;
	int d = width - 10;
	int e = d / 2;
	g.DrawLine(Pens.Black, 5, y, 5 + d, y);
	g.DrawLine(Pens.Black, 5, y * 3, 5 + d, y * 3);
	g.DrawLine(Pens.Black, 5, y * 5, 5 + d, y * 5);

	switch (alignment) {
	case HorizontalAlignment.Left:
		g.DrawLine(Pens.Black, 5, y * 2, 5 + e, y * 2);
		g.DrawLine(Pens.Black, 5, y * 4, 5 + e, y * 4);
		break;
	case HorizontalAlignment.Center:
		g.DrawLine(Pens.Black, width / 2 - e / 2, y * 2, width / 2 - e / 2 + e, y * 2);
		g.DrawLine(Pens.Black, width / 2 - e / 2, y * 4, width / 2 - e / 2 + e, y * 4);
		break;
	case HorizontalAlignment.Right:
		g.DrawLine(Pens.Black, width - 5 - e, y * 2, width - 5, y * 2);
		g.DrawLine(Pens.Black, width - 5 - e, y * 4, width - 5, y * 4);
		break;
	}
	g.Dispose();
	bitmap.MakeTransparent(Color.White);
	return bitmap;
   }

   private void TextChangedHandler(object sender, EventArgs e) {
	// Re-raises the edit as this control's own TextChanged, so handlers on the composite control
	// see editor changes.
	this.OnTextChanged(e);
	UpdateControls();
   }

   private void SelectionChangedHandler(object sender, EventArgs e) {
	UpdateControls();
   }

   protected override void OnResize(EventArgs e) {
	base.OnResize(e);
	// Keeps the editor right under the toolbar, filling the remaining client area.
	rtb.Location = new Point(0, toolstrip.Height);
	rtb.Size = new Size(ClientSize.Width, ClientSize.Height - toolstrip.Height);
   }

   /// <summary>
   /// Copies the selection's font name, size, styles and alignment into the toolbar. When the
   /// selection spans more than one font, SelectionFont is null and nothing is updated, not even
   /// the alignment buttons. Each Checked flag is written only when it differs from the selection.
   /// </summary>
   private void UpdateControls() {
	Font font = rtb.SelectionFont;
	if (font == null)
		return;

	// Writing the combo box text can raise its TextChanged, so FontNameHandler may reapply the
	// same name to the selection.
	toolstripFontName.Text = font.Name;
	// Fractional sizes show as they are, so 10.5 pt shows as "10.5" and the size handler leaves
	// the text at its size.
	toolstripFontSize.Text = Convert.ToString(font.SizeInPoints);

	bool boldChecked = toolstripButtonBold.Checked;
	bool bold = (font.Style & FontStyle.Bold) != 0;
	if (boldChecked != bold)
		toolstripButtonBold.Checked = bold;

	bool italicChecked = toolstripButtonItalic.Checked;
	bool italic = (font.Style & FontStyle.Italic) != 0;
	if (italicChecked != italic)
		toolstripButtonItalic.Checked = italic;

	bool underlineChecked = toolstripButtonUnderline.Checked;
	bool underline = (font.Style & FontStyle.Underline) != 0;
	if (underlineChecked != underline)
		toolstripButtonUnderline.Checked = underline;

	bool leftChecked = toolstripButtonLeft.Checked;
	bool left = rtb.SelectionAlignment == HorizontalAlignment.Left;
	if (leftChecked != left)
		toolstripButtonLeft.Checked = left;

	bool centerChecked = toolstripButtonCenter.Checked;
	bool center = rtb.SelectionAlignment == HorizontalAlignment.Center;
	if (centerChecked != center)
		toolstripButtonCenter.Checked = center;

	bool rightChecked = toolstripButtonRight.Checked;
	bool right = rtb.SelectionAlignment == HorizontalAlignment.Right;
	if (rightChecked != right)
		toolstripButtonRight.Checked = right;
   }

   /// <summary>
   /// Applies the typed name only when it exactly matches an installed family, so partial input
   /// such as "Times New" changes nothing; size and style are kept.
   /// </summary>
   private void FontNameHandler(object sender, EventArgs e) {
	bool found = false;
	foreach (FontFamily family in FontFamily.Families)
		if (family.Name == toolstripFontName.Text) {
			found = true;
			break;
		}
	if (! found)
		return;

	Font font = rtb.SelectionFont;
	if (font == null)
		return;
	font = new Font(toolstripFontName.Text, font.SizeInPoints, font.Style);
	rtb.SelectionFont = font;
   }

   /// <summary>
   /// Any text that is no whole number, or a null SelectionFont over a mixed selection, throws; the
   /// empty catch ignores it and leaves the font as it was.
   /// </summary>
   private void FontSizeHandler(object sender, EventArgs e) {
	// A whole number such as "14" gives a 14-point font with the same face and style.
	try {
		Font font = rtb.SelectionFont;
		font = new Font(font.Name, Convert.ToInt32(toolstripFontSize.Text), font.Style);
		rtb.SelectionFont = font;
	} catch {

	}
   }

   /// <summary>
   /// Hands focus back to the editor after a list pick, so typing continues there.
   /// </summary>
   private void FontSelHandler(object sender, EventArgs e) {
	rtb.Focus();
   }

   /// <summary>
   /// Toggles bold on the selection by clearing or adding only that style bit: Bold|Italic becomes
   /// Italic, and Italic becomes Bold|Italic. A mixed-font selection (null SelectionFont) is left
   /// alone.
   /// </summary>
   private void ButtonBoldHandler(object sender, EventArgs e) {
	Font font = rtb.SelectionFont;
	if (font == null)
		return;
	if ((font.Style & FontStyle.Bold) != 0)
		font = new Font(font.Name, font.SizeInPoints, font.Style & ~FontStyle.Bold);
	else
		font = new Font(font.Name, font.SizeInPoints, font.Style | FontStyle.Bold);
	rtb.SelectionFont = font;
	UpdateControls();
   }

   /// <summary>
   /// Same toggle as bold, for the italic bit.
   /// </summary>
   private void ButtonItalicHandler(object sender, EventArgs e) {
	Font font = rtb.SelectionFont;
	if (font == null)
		return;
	if ((font.Style & FontStyle.Italic) != 0)
		font = new Font(font.Name, font.SizeInPoints, font.Style & ~FontStyle.Italic);
	else
		font = new Font(font.Name, font.SizeInPoints, font.Style | FontStyle.Italic);
	rtb.SelectionFont = font;
	UpdateControls();
   }

   /// <summary>
   /// Same toggle as bold, for the underline bit.
   /// </summary>
   private void ButtonUnderlineHandler(object sender, EventArgs e) {
	Font font = rtb.SelectionFont;
	if (font == null)
		return;
	if ((font.Style & FontStyle.Underline) != 0)
		font = new Font(font.Name, font.SizeInPoints, font.Style & ~FontStyle.Underline);
	else
		font = new Font(font.Name, font.SizeInPoints, font.Style | FontStyle.Underline);
	rtb.SelectionFont = font;
	UpdateControls();
   }

   /// <summary>
   /// Each alignment button sets the paragraph alignment of the selection and then refreshes the
   /// button checks.
   /// </summary>
   private void ButtonLeftHandler(object sender, EventArgs e) {
	rtb.SelectionAlignment = HorizontalAlignment.Left;
	UpdateControls();
   }

   private void ButtonCenterHandler(object sender, EventArgs e) {
	rtb.SelectionAlignment = HorizontalAlignment.Center;
	UpdateControls();
   }

   private void ButtonRightHandler(object sender, EventArgs e) {
	rtb.SelectionAlignment = HorizontalAlignment.Right;
	UpdateControls();
   }

   /// <summary>
   /// The dialog opens on the selection's colour; Cancel leaves the colour as it was.
   /// </summary>
   private void ButtonColorHandler(object sender, EventArgs e) {
	ColorDialog dialog = new ColorDialog();
	dialog.Color = rtb.SelectionColor;
	if (dialog.ShowDialog() == DialogResult.OK)
		rtb.SelectionColor = dialog.Color;
	dialog.Dispose();
   }

   /// <summary>
   /// Background colour lives on the editor, not on this control or its toolbar.
   /// </summary>
   public override Color BackColor {
	get { return rtb.BackColor; }
	set { rtb.BackColor = value; }
   }

   /// <summary>
   /// Setting RTF replaces the editor's content and resyncs the toolbar.
   /// </summary>
   public string Rtf {
	get { return rtb.Rtf; }
	set { rtb.Rtf = value; UpdateControls(); }
   }

   /// <summary>
   /// Text is the editor's plain text; setting it replaces all content and resyncs the toolbar.
   /// </summary>
   public override string Text {
	get { return rtb.Text; }
	set { rtb.Text = value; UpdateControls(); }
   }

   public int TextLength {
	get { return rtb.TextLength; }
   }

   /// <summary>
   /// Replaces the current selection with the text, or inserts it at the caret when nothing is
   /// selected.
   /// </summary>
   public void Insert(string textToInsert) {
	rtb.SelectedText = textToInsert;
   }
}
