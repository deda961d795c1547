/*
 * Runs a full-screen, double-buffered editor where the user arranges date and clock labels, analog
 * clocks, images and text items over a background, and turns that arrangement into a flat string
 * and back. Preview keeps every item in one list of ObjectPreview subclasses. The mouse handlers
 * hit-test that list to select, drag, resize or create items, and OnPaint draws the list in two
 * layers around a large grey centre string. StoreData writes the list as '^'-separated records of
 * '&'-separated key=TYPE:value fields, with strings percent-escaped so the separators never appear
 * inside values, and LoadData rebuilds the list from that form. The string is captured in
 * OnFormClosing before OnClosed disposes the items. The public Replace and Clear methods rewrite
 * text items on a loaded preview, and TextPreviewEdit is the modal dialog that sets one text
 * item's content, mode and font.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The layout string is read through GetReturnData, which is filled only by OnFormClosing or an
/// explicit FetchReturnData call.
/// </summary>
public class Preview : Form
{
    private TimeHelp timeHelp;
    /// <summary>
    /// Items in paint order and hit-test order. It holds only ObjectPreview instances, which every
    /// loop casts to without a check. When no data is given, the constructor puts the DATE item
    /// first.
    /// </summary>
    private ArrayList objects;
    /// <summary>
    /// Serialized layout, null until FetchReturnData runs; OnFormClosing runs it automatically.
    /// </summary>
    private string returnData;
    /// <summary>
    /// Private clone of the caller's background, disposed in DisposeData, so the caller's image is
    /// independent of this form's lifetime.
    /// </summary>
    private Image backgroundImage;
    private Color backgroundColor;
    /// <summary>
    /// Decides which modes the text dialog offers: Standard gives plain text only, while
    /// TemplateHolidays, TemplateCandleLighting and TemplateHavdalah each add their own radio
    /// buttons.
    /// </summary>
    private PreviewType previewType;

    /// <summary>
    /// prop, color and fontSize are not part of the stored string; they come in here and are pushed
    /// into every clock item at the end. With empty data a default layout is built from the two
    /// labels. Otherwise the stored layout is loaded, and the labels refresh the text, font and
    /// colour that LabelPreview does not store.
    /// </summary>
    public Preview(TimeHelp timeHelp, Label labelDate, Label labelClock, Image backgroundImage, Color backgroundColor, float prop, Color color, int fontSize, string data, bool headless, PreviewType previewType)
    {
        // Double buffering keeps the many Refresh calls during dragging and resizing from
        // flickering, since OnPaint redraws the whole background and every item each time.
        SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        UpdateStyles();

        this.previewType = previewType;

        if (backgroundImage != null)
            this.backgroundImage = (Image)backgroundImage.Clone();
        else
            this.backgroundImage = null;
        this.backgroundColor = backgroundColor;
        this.timeHelp = timeHelp;
        returnData = null;
        objects = new ArrayList();
        // Default layout: a DATE label at the date label's position, then either a CLOCK label
        // copied from a digital clock or, when the clock label is empty, an analog clock item.
        if (data == null || data == "") {
            objects.Add(MakeCopy(labelDate, "DATE"));
            if (labelClock.Text != "")
                objects.Add(MakeCopy(labelClock, "CLOCK"));
            else {
                // An empty clock label means an analog clock is shown. Its standard box is
                // computed from the date label, the main window's client size and prop, and the
                // four outputs are passed to ClockPreview as two opposite corners.
                Graphics g = timeHelp.CreateGraphics();
                int x;
                int y;
                int x2;
                int y2;
                AnalogClock.GetStandardValues(g, labelDate, timeHelp.ClientSize, prop, out x, out y, out x2, out y2);
                g.Dispose();
                objects.Add(new ClockPreview(timeHelp, x, y, x2, y2));
            }
        }
        else {
            // Rebuilds the items from the string. headless is passed through so ImagePreview can
            // skip reading image files.
            LoadData(data, headless);
            // A stored label keeps only its position and ID, so its text, font and colour are
            // filled in here from the live label. An ID with no stored label is left alone.
            UpdateLabelInObjects(labelDate, "DATE");
            if (labelClock.Text != "")
                UpdateLabelInObjects(labelClock, "CLOCK");
            else {
                // A clock label stored while a digital clock showed gives way to an analog clock
                // at its standard place.
                foreach (ObjectPreview obj in objects) {
                    if (obj is LabelPreview && ((LabelPreview)obj).GetID() == "CLOCK") {
                        Graphics g = timeHelp.CreateGraphics();
                        int x, y, x2, y2;
                        AnalogClock.GetStandardValues(g, labelDate, timeHelp.ClientSize, prop, out x, out y, out x2, out y2);
                        g.Dispose();
                        // The replacement keeps the label's place in the list and therefore its
                        // paint order. Breaking right after it stops at the first CLOCK label, so
                        // only one is replaced and the loop does not continue over the changed
                        // list.
                        objects[objects.IndexOf(obj)] = new ClockPreview(timeHelp, x, y, x2, y2);
                        break;
                    }
                }
            }
        }

        // Every clock item, whether built above or loaded, gets the current proportion, colour and
        // font size here, because ClockPreview stores only its box.
        foreach (ObjectPreview obj in objects) {
            if (obj is ClockPreview)
                ((ClockPreview)obj).Init(prop, color, fontSize);
        }

        WindowState = FormWindowState.Maximized;
        FormBorderStyle = FormBorderStyle.None;
    }
 
    /// <summary>
    /// Serializing while closing, before OnClosed disposes the items, leaves a plain string that
    /// outlives them.
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e) {
        base.OnFormClosing(e);
        FetchReturnData();
    }

    public void FetchReturnData() {
        returnData = StoreData();
    }

    /// <summary>
    /// Returns null until FetchReturnData has run, and an empty string if the list was empty at
    /// that point.
    /// </summary>
    public string GetReturnData()
    {
        return returnData;
    }

    protected override void OnClosed(EventArgs e)
    {
        DisposeData();
    }

    /// <summary>
    /// Disposes every item and the private background copy. The items remain in the list
    /// afterwards.
    /// </summary>
    public void DisposeData()
    {
        foreach (ObjectPreview obj in objects) {
            obj.Dispose();
        }
        if (backgroundImage != null)
            backgroundImage.Dispose();
    }

    /// <summary>
    /// Draws only the items, with the caller's parameters and preview set to false, and without
    /// background, centre string or selection border. None of the four Paint overrides reads
    /// parameters or preview, so the items look the same as in OnPaint.
    /// </summary>
    public void PaintIt(Graphics g, Dictionary<string, string> parameters)
    {
        foreach (ObjectPreview obj in objects) {
            obj.Paint(g, parameters, false);
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        Graphics g = e.Graphics;

        // The background image is drawn at its own pixel size from the top-left corner, not
        // stretched. Only without an image is the whole form filled with the colour, and
        // Color.Transparent means no fill at all.
        if (backgroundImage != null) {
            g.DrawImage(backgroundImage, new System.Drawing.RectangleF(0, 0, backgroundImage.Width, backgroundImage.Height), new System.Drawing.RectangleF(0, 0, backgroundImage.Width, backgroundImage.Height), GraphicsUnit.Pixel);
        }
        else if (backgroundColor != Color.Transparent) {
            using (SolidBrush brush = new SolidBrush(backgroundColor))
                g.FillRectangle(brush, 0, 0, Width, Height);
        }

        // Two passes give three layers. Items whose IsBeforePreviewString is true (images and
        // clocks) go under the grey centre string, and labels and text items go over it. Within
        // each pass list order decides overlap, so later-added items cover earlier ones.
        ObjectPreview obj;
        foreach (object o in objects) {
            obj = (ObjectPreview)o;
            if (obj.IsBeforePreviewString()) {
                obj.Paint(g, new Dictionary<string, string>(), true);
                if (obj == selectedObject)
                    obj.DrawBorder(g);
            }
        }

        // A 120-point Arial string from TimeHelp is centred on the client area by subtracting half
        // its measured width and height from the centre. For a 1920x1080 client and a 600x180
        // measurement it starts at (660, 450).
        Font font = new Font("Arial", 120);
        string s = timeHelp.GetString(70);
        int x = ClientSize.Width / 2 - (int)g.MeasureString(s, font).Width / 2;
        int y = ClientSize.Height / 2 - (int)g.MeasureString(s, font).Height / 2;
        using (SolidBrush brush = new SolidBrush(Color.FromArgb(192, 192, 192)))
            g.DrawString(s, font, brush, new PointF(x, y));
        font.Dispose();

        foreach (object o in objects) {
            obj = (ObjectPreview)o;
            if (!obj.IsBeforePreviewString()) {
                obj.Paint(g, new Dictionary<string, string>(), true);
                if (obj == selectedObject)
                    obj.DrawBorder(g);
            }
        }
    }

    private enum DraggingObjectType { Date, Time };

    /// <summary>
    /// How an item reacts to its border: None ignores it, Normal lets each edge move freely, and
    /// Quadratic forces width and height to match after each resize step.
    /// </summary>
    private enum ResizableType { None, Normal, Quadratic };

    /// <summary>
    /// xNewPos == NO_DRAG means no object is being dragged; an object may be dragged to any
    /// position, -1 too. xClicked == -1 means no rubber band is active, and xClicked2 == -1 means
    /// no rubber-band frame is on screen yet.
    /// </summary>
    private const int NO_DRAG = int.MinValue;
    private int xNewPos = NO_DRAG;
    /// <summary>
    /// The item that gets the border in OnPaint, that OnMouseMove drags or resizes, that a double
    /// click edits and that Delete removes.
    /// </summary>
    private ObjectPreview selectedObject = null;
    /// <summary>
    /// The selection as it was before the current press. OnMouseUp uses it so that a click on empty
    /// space first clears a selection, and only a later such click creates a text item.
    /// </summary>
    private ObjectPreview oldSelectedObject = null;
    /// <summary>
    /// Offset from the item's top-left corner to the grab point, kept for the whole drag so the
    /// item does not jump to the cursor.
    /// </summary>
    private int dragBaseX;
    private int dragBaseY;
    private int yNewPos;
    private int xClicked = -1;
    private int yClicked;
    private int xClicked2 = -1;
    private int yClicked2;

    /// <summary>
    /// Border zone under the pointer. The field below is non-None only while a resize drag runs,
    /// from a press on a border zone until OnMouseUp.
    /// </summary>
    private enum ResizingDirection { None, N, E, S, W, NE, NW, SE, SW };
    private ResizingDirection resizingDirection = ResizingDirection.None;

    /// <summary>
    /// Tries each item in list order. A press inside an item starts a drag, a press on a resizable
    /// item's border zone starts a resize, and a press on neither starts a rubber band. Each item's
    /// inside and border are checked before the next item, so where they overlap an earlier item's
    /// border wins over a later item's inside.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);

        Graphics g = this.CreateGraphics();

        oldSelectedObject = selectedObject;
        selectedObject = null;
        // Bounds are inclusive on all sides, so a point on the right or bottom edge still counts
        // as inside.
        foreach (ObjectPreview obj in objects) {
            if (e.X >= obj.GetX() && e.X <= obj.GetX() + obj.GetWidth(g)
                && e.Y >= obj.GetY() && e.Y <= obj.GetY() + obj.GetHeight(g)) {
                // Example: an item at (100, 50) pressed at (130, 60) gives offsets (30, 10).
                // xNewPos starts at 100, the item's own X, which also takes the drag state away
                // from NO_DRAG.
                dragBaseX = e.X - obj.GetX();
                dragBaseY = e.Y - obj.GetY();
                xNewPos = e.X - dragBaseX;
                yNewPos = e.Y - dragBaseY;
                selectedObject = obj;
                g.Dispose();
                Refresh();
                return;
            }

            // Border zones lie outside the item, so this is reached only when the point is not
            // inside it. Labels and text items report None as resizable type and fall through to
            // the next item.
            ResizingDirection resizingDirection = obj.GetResizingDirection(g, e.X, e.Y);
            if (resizingDirection != ResizingDirection.None && obj.GetResizableType() != ResizableType.None) {
                selectedObject = obj;
                this.resizingDirection = resizingDirection;
                switch (resizingDirection) {
                    case ResizingDirection.N: Cursor = Cursors.SizeNS; break;
                    case ResizingDirection.S: Cursor = Cursors.SizeNS; break;
                    case ResizingDirection.E: Cursor = Cursors.SizeWE; break;
                    case ResizingDirection.W: Cursor = Cursors.SizeWE; break;
                    case ResizingDirection.NE: Cursor = Cursors.SizeNESW; break;
                    case ResizingDirection.NW: Cursor = Cursors.SizeNWSE; break;
                    case ResizingDirection.SE: Cursor = Cursors.SizeNWSE; break;
                    case ResizingDirection.SW: Cursor = Cursors.SizeNESW; break;
                }
                g.Dispose();
                return;
            }
        }

        // Nothing was hit. The repaint removes the old selection border, and the press point
        // becomes the rubber band's fixed corner, with no frame drawn yet.
        Refresh();
        xClicked = e.X;
        yClicked = e.Y;
        xClicked2 = -1;
        g.Dispose();
    }

    /// <summary>
    /// One of four states is served per move, checked in this priority: dragging, rubber band,
    /// resizing, and otherwise just updating the cursor over the selected item's border.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);

        // Moves the item so the grab offset stays under the pointer, and repaints the whole form
        // each time.
        if (xNewPos != NO_DRAG) {
            xNewPos = e.X - dragBaseX;
            yNewPos = e.Y - dragBaseY;
            selectedObject.SetPosition(xNewPos, yNewPos);
            Refresh();
        }
        else if (xClicked != -1) {
            Graphics g = this.CreateGraphics();

            // The previous frame is drawn once more before the new one, which erases a reversible
            // frame. The first move has no previous frame, and xClicked2 == -1 marks that.
            if (xClicked2 != -1)
                GraphicsNativeUtils.MyDrawReversibleFrame(g, xClicked, yClicked, xClicked2 - xClicked, yClicked2 - yClicked);

            xClicked2 = e.X;
            yClicked2 = e.Y;
            GraphicsNativeUtils.MyDrawReversibleFrame(g, xClicked, yClicked, xClicked2 - xClicked, yClicked2 - yClicked);

            g.Dispose();
        }
        else if (resizingDirection != ResizingDirection.None) {
            // Both corners are passed to SetDimensions: the right and bottom edges, for example
            // x=100 and a width of 50 give a right edge of 150.
            int x = selectedObject.GetX();
            int y = selectedObject.GetY();
            Graphics g = this.CreateGraphics();
            int right = x + selectedObject.GetWidth(g);
            int bottom = y + selectedObject.GetHeight(g);

            bool resizeX = false;
            bool resizeY = false;

            // Only the edges named by the direction follow the pointer, and the opposite edges
            // stay fixed. Dragging an edge past its opposite hands SetDimensions reversed corners,
            // which the items swap back into a non-negative size.
            switch (resizingDirection) {
                case ResizingDirection.N: selectedObject.SetDimensions(x, e.Y, right, bottom); resizeY = true; break;
                case ResizingDirection.S: selectedObject.SetDimensions(x, y, right, e.Y); resizeY = true; break;
                case ResizingDirection.W: selectedObject.SetDimensions(e.X, y, right, bottom); resizeX = true; break;
                case ResizingDirection.E: selectedObject.SetDimensions(x, y, e.X, bottom); resizeX = true; break;
                case ResizingDirection.NW: selectedObject.SetDimensions(e.X, e.Y, right, bottom); resizeX = resizeY = true; break;
                case ResizingDirection.NE: selectedObject.SetDimensions(x, e.Y, e.X, bottom); resizeX = resizeY = true; break;
                case ResizingDirection.SW: selectedObject.SetDimensions(e.X, y, right, e.Y); resizeX = resizeY = true; break;
                case ResizingDirection.SE: selectedObject.SetDimensions(x, y, e.X, e.Y); resizeX = resizeY = true; break;
            }

            // Example: a clock at (100, 100) sized 80x80 is dragged by E to x=140. The switch
            // gives a 40x80 box, and since X changed the height is set to the width, ending at
            // 40x40. An N or S drag changes only Y, so the width follows the new height instead.
            if (selectedObject.GetResizableType() == ResizableType.Quadratic) {
                int x2 = selectedObject.GetX();
                int y2 = selectedObject.GetY();
                int width2 = selectedObject.GetWidth(g);
                int height2 = selectedObject.GetHeight(g);
                if (resizeX) {
                    selectedObject.SetDimensions(x2, y2, x2 + width2, y2 + width2);
                }
                else if (resizeY) {
                    selectedObject.SetDimensions(x2, y2, x2 + height2, y2 + height2);
                }
            }

            g.Dispose();
            Refresh();
        }
        else if (selectedObject != null && selectedObject.GetResizableType() != ResizableType.None) {
            // With a resizable item selected and no drag under way, the cursor shows which resize
            // a press would start, and it returns to the default arrow elsewhere.
            Graphics g = this.CreateGraphics();
            ResizingDirection resizingDirection = selectedObject.GetResizingDirection(g, e.X, e.Y);
            if (resizingDirection != ResizingDirection.None) {
                switch (resizingDirection) {
                    case ResizingDirection.N: Cursor = Cursors.SizeNS; break;
                    case ResizingDirection.S: Cursor = Cursors.SizeNS; break;
                    case ResizingDirection.E: Cursor = Cursors.SizeWE; break;
                    case ResizingDirection.W: Cursor = Cursors.SizeWE; break;
                    case ResizingDirection.NE: Cursor = Cursors.SizeNESW; break;
                    case ResizingDirection.NW: Cursor = Cursors.SizeNWSE; break;
                    case ResizingDirection.SE: Cursor = Cursors.SizeNWSE; break;
                    case ResizingDirection.SW: Cursor = Cursors.SizeNESW; break;
                }
            }
            else
                Cursor = Cursors.Default;
            g.Dispose();
        }
    }

    /// <summary>
    /// Opens the selected item's editor and repaints only if the editor reports a change. Labels
    /// and clocks always report none.
    /// </summary>
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
        base.OnMouseDoubleClick(e);

        if (selectedObject != null) {
            if (selectedObject.Edit())
                Refresh();
        }
        // Clearing both states means the mouse-up that follows the double click neither moves the
        // item again nor finishes a rubber band.
        xNewPos = NO_DRAG;
        xClicked = -1;
    }

    /// <summary>
    /// Finishes whichever action OnMouseDown started, then forgets the earlier selection so the
    /// next press starts fresh.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);

        // Sets the final position from the release point and leaves drag mode. Unlike OnMouseMove,
        // it does not repaint.
        if (xNewPos != NO_DRAG) {
            xNewPos = e.X - dragBaseX;
            yNewPos = e.Y - dragBaseY;
            selectedObject.SetPosition(xNewPos, yNewPos);
            xNewPos = NO_DRAG;
        }
        else if (xClicked != -1) {
            Graphics g = this.CreateGraphics();

            // Erases the last rubber-band frame, if one was drawn, before any dialog opens over
            // the form.
            if (xClicked2 != -1)
                GraphicsNativeUtils.MyDrawReversibleFrame(g, xClicked, yClicked, xClicked2 - xClicked, yClicked2 - yClicked);

            g.Dispose();

            bool loadNewImage = false;
            // A band counts as an image area only when both sides exceed 4 pixels. A press at (10,
            // 10) released after moving to (13, 50) gives 3x40, so it is handled like a click and
            // may create a text item instead.
            if (xClicked2 != -1) {
                if (Math.Abs(xClicked2 - xClicked) > 4 && Math.Abs(yClicked2 - yClicked) > 4)
                    loadNewImage = true;
            }

            if (loadNewImage) {
                OpenFileDialog dlg = new OpenFileDialog();
                // The first filter entry is the default, so the dialog starts by listing the named
                // image types. The last entry allows any file.
                dlg.Filter = "All image files (*.jpg;*.png;*.bmp;*.tif;*.tiff)|*.jpg;*.png;*.bmp;*.tif;*.tiff|jpg files (*.jpg)|*.jpg|png files (*.png)|*.png|bmp files (*.bmp)|*.bmp|tiff files (*.tif;*.tiff)|*.tif;*.tiff|All files (*.*)|*.*";
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    // Reading the file or creating the scaled bitmap can throw. Any exception
                    // shows a TimeHelp message and adds nothing.
                    try {
                        objects.Add(new ImagePreview(timeHelp, xClicked, yClicked, xClicked2, yClicked2, dlg.FileName));
                        Refresh();
                    }
                    catch {
                        MessageBox.Show(timeHelp.GetString(51));
                    }
                }
            }
            else {
                // A click on empty space, with nothing selected before the press, creates a text
                // item at the press point. The item is kept only if its dialog ends with OK.
                if (oldSelectedObject == null) {
                    TextPreview textPreview = new TextPreview(timeHelp, this, xClicked, yClicked);
                    if (textPreview.Edit()) {
                        objects.Add(textPreview);
                        Refresh();
                    }
                }
            }
            // Leaves rubber-band mode in every branch, including a cancelled dialog.
            xClicked = -1;
            xClicked2 = -1;
        }
        else if (resizingDirection != ResizingDirection.None) {
            resizingDirection = ResizingDirection.None;
            Cursor = Cursors.Default;
        }

        oldSelectedObject = null;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);

        // Delete removes the selected item only if it is not fixed, so images and text items can
        // be removed while labels and clocks stay. The key is marked handled even when nothing is
        // removed.
        if (e.KeyCode == Keys.Delete) {
            if (selectedObject != null) {
                if (!selectedObject.IsFixed()) {
                    objects.Remove(selectedObject);
                    selectedObject.Dispose();
                    Refresh();
                }
            }
            e.Handled = true;
        }
    }

    /// <summary>
    /// Copies the position, text, font and colour of a live label into a new item. The Font
    /// reference is shared, not copied.
    /// </summary>
    private LabelPreview MakeCopy(Label label, string id) {
        LabelPreview labelPreview = new LabelPreview(id);
        labelPreview.SetPosition(label.Location.X, label.Location.Y);
        labelPreview.Text = label.Text;
        labelPreview.Font = label.Font;
        labelPreview.ForeColor = label.ForeColor;
        return labelPreview;
    }

    /// <summary>
    /// Refreshes the first label item with the given ID from the live label and keeps its stored
    /// position. It does nothing if no such item exists.
    /// </summary>
    private void UpdateLabelInObjects(Label label, string id) {
        LabelPreview labelPreview = null;
        foreach (ObjectPreview obj in objects) {
            if (obj is LabelPreview && ((LabelPreview)obj).GetID() == id) {
                labelPreview = (LabelPreview)obj;
                labelPreview.Text = label.Text;
                labelPreview.Font = label.Font;
                labelPreview.ForeColor = label.ForeColor;
                break;
            }
        }
    }


    #region Store + Load

    /// <summary>
    /// Example record for a date label:
    /// X=INT:10&amp;Y=INT:20&amp;ID=STR:DATE&amp;ObjType=STR:Label. Records are joined with '^' and
    /// fields with '&amp;', and an empty list gives an empty string. Field order follows the
    /// dictionary's enumeration, and LoadData does not depend on it.
    /// </summary>
    public string StoreData()
    {
        StringBuilder sb = new StringBuilder();
        foreach (ObjectPreview obj in objects) {
            Dictionary<string, object> data = obj.Store();
            // Tags the record so LoadData can pick the right constructor. The tag is added after
            // Store returns, so subclasses never see it.
            if (obj is LabelPreview)
                data["ObjType"] = "Label";
            if (obj is ImagePreview)
                data["ObjType"] = "Image";
            if (obj is TextPreview)
                data["ObjType"] = "Text";
            if (obj is ClockPreview)
                data["ObjType"] = "Clock";
            StringBuilder sb2 = new StringBuilder();
            foreach (string key in data.Keys)
            {
                object value = data[key];
                if (sb2.Length > 0)
                    sb2.Append("&");
                sb2.Append(key + "=" + StoreValue(value));
            }
            if (sb.Length > 0)
                sb.Append("^");
            sb.Append(sb2.ToString());
        }
        return sb.ToString();
    }

    /// <summary>
    /// Replaces the whole list. Each record must hold an ObjType field, and each field must contain
    /// '=' with a value after it, or the indexing below throws. The constructor calls it only with
    /// non-empty data.
    /// </summary>
    public void LoadData(string Data, bool headless)
    {
        objects.Clear();
        string[] objectList = Data.Split('^');
        for (int i = 0; i < objectList.Length; i++) {
            string o = objectList[i];
            string[] fieldList = o.Split('&');
            Dictionary<string, object> data = new Dictionary<string, object>();
            for (int ii = 0; ii < fieldList.Length; ii++) {
                string f = fieldList[ii];
                // Splitting on '=' yields exactly key and value, because escaped strings contain
                // no '=' and the TYPE:value forms produce none.
                string[] keyValue = f.Split('=');
                data[keyValue[0]] = LoadValue(keyValue[1]);
            }

            // A record with an unknown tag matches none of these checks and is dropped.
            if ((string)data["ObjType"] == "Label")
                objects.Add(new LabelPreview(data));
            if ((string)data["ObjType"] == "Image")
                objects.Add(new ImagePreview(timeHelp, data, headless));
            if ((string)data["ObjType"] == "Text")
                objects.Add(new TextPreview(timeHelp, this, data));
            if ((string)data["ObjType"] == "Clock")
                objects.Add(new ClockPreview(timeHelp, data));

        }
    }

    /// <summary>
    /// Encodes int, string, Font and Color with a type prefix. Any other value, null included,
    /// becomes an empty string, which LoadValue turns back into null.
    /// </summary>
    private string StoreValue(object value)
    {
        if (value is int) {
            return "INT:" + value.ToString();
        }
        else if (value is string) {
            return "STR:" + EscapeString((string)value);
        }
        else if (value is Font) {
            Font font = (Font)value;
            // The size is rounded half up to a whole point, so 10.6 becomes 11 and 10.4 becomes
            // 10, and fractional sizes do not survive a round trip. Style flags are stored as 1 or
            // 0.
            int size = (int)Math.Floor(font.Size + 0.5);
            return
                "FONT:" +
                "NAME#" + EscapeString(font.Name) +
                "|" +
                "SIZE#" + size +
                "|" +
                "BOLD#" + BoolToStr(font.Bold) +
                "|" +
                "ITALIC#" + BoolToStr(font.Italic) +
                "|" +
                "UNDERLINE#" + BoolToStr(font.Underline) +
                "|" +
                "STRIKEOUT#" + BoolToStr(font.Strikeout);
        }
        else if (value is Color) {
            Color c = (Color)value;
            // Only red, green and blue are written, so alpha is dropped and the colour comes back
            // opaque.
            return "COLOR:" +
                c.R + "/" + c.G + "/" + c.B;
        }
        return "";
    }

    private object LoadValue(string value)
    {
        // Splitting on ':' leaves two parts, because string and font-name payloads are escaped and
        // the numeric payloads contain no ':'.
        string[] typeAndValue = value.Split(':');
        if (typeAndValue[0] == "INT") {
            return Convert.ToInt32(typeAndValue[1]);
        }
        else if (typeAndValue[0] == "STR") {
            return UnescapeString(typeAndValue[1]);
        }
        else if (typeAndValue[0] == "FONT") {
            string name = "";
            int size = 0;
            bool bold = false;
            bool italic = false;
            bool underline = false;
            bool strikeout = false;
            string[] fontInfo = typeAndValue[1].Split('|');
            for (int i = 0; i < fontInfo.Length; i++) {
                string field = fontInfo[i];
                string[] attributeAndValue = field.Split('#');
                if (attributeAndValue[0] == "NAME") {
                    name = UnescapeString(attributeAndValue[1]);
                }
                else if (attributeAndValue[0] == "SIZE") {
                    size = Convert.ToInt32(attributeAndValue[1]);
                }
                else if (attributeAndValue[0] == "BOLD") {
                    bold = StrToBool(attributeAndValue[1]);
                }
                else if (attributeAndValue[0] == "ITALIC") {
                    italic = StrToBool(attributeAndValue[1]);
                }
                else if (attributeAndValue[0] == "UNDERLINE") {
                    underline = StrToBool(attributeAndValue[1]);
                }
                else if (attributeAndValue[0] == "STRIKEOUT") {
                    strikeout = StrToBool(attributeAndValue[1]);
                }
            }
            FontStyle fontStyle = FontStyle.Regular;
            if (bold) fontStyle |= FontStyle.Bold;
            if (italic) fontStyle |= FontStyle.Italic;
            if (underline) fontStyle |= FontStyle.Underline;
            if (strikeout) fontStyle |= FontStyle.Strikeout;
            // Font fields may come in any order, and any attribute that is absent keeps the
            // default set at the top of this branch.
            return new Font(name, size, fontStyle);
        }
        else if (typeAndValue[0] == "COLOR") {
            string[] colorValues = typeAndValue[1].Split('/');
            return Color.FromArgb(Convert.ToInt32(colorValues[0]), Convert.ToInt32(colorValues[1]), Convert.ToInt32(colorValues[2]));
        }
        return null;
    }

    /// <summary>
    /// Letters a-z and A-Z, digits and spaces pass through, and every other char becomes '%' plus
    /// four uppercase hex digits of its UTF-16 code. For example, "a&amp;b" becomes "a%0026b" and
    /// "ü" becomes "%00FC". This keeps '^', '&amp;', '=', ':', '|', '#', '/' and '%' out of stored
    /// values.
    /// </summary>
    private string EscapeString(string str)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < str.Length; i++) {
            if (str[i] >= 'a' && str[i] <= 'z' || str[i] >= 'A' && str[i] <= 'Z' || str[i] >= '0' && str[i] <= '9' || str[i] == ' ')
                sb.Append(str[i]);
            else {
                sb.Append("%");
                sb.AppendFormat("{0:X4}", (int)str[i]);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Reverses EscapeString: each '%' consumes the next four chars as hex, so "%0026" gives
    /// '&amp;'. The input must come from EscapeString, since a '%' with fewer than four chars after
    /// it makes Substring throw.
    /// </summary>
    private string UnescapeString(string str)
    {
        StringBuilder sb = new StringBuilder();
        int i = 0;
        while (i < str.Length) {
            if (str[i] == '%') {
                string s = str.Substring(i + 1, 4);
                sb.Append((char)Convert.ToInt32(s, 16));
                i += 5;
            }
            else {
                sb.Append(str[i]);
                i++;
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Writes "1" for true and "0" for false. StrToBool treats anything other than "1" as false.
    /// </summary>
    private string BoolToStr(bool b)
    {
        if (b)
            return "1";
        else
            return "0";
    }

    private bool StrToBool(string str)
    {
        if (str == "1")
            return true;
        else
            return false;
    }

    #endregion

    #region public

    /// <summary>
    /// Substring replacement across all text items: every text item that contains oldTextR has all
    /// its occurrences replaced, whatever its type.
    /// </summary>
    public void ReplaceTextField(string oldTextR, string newTextR)
    {
        foreach (ObjectPreview obj in objects) {
            if (obj is TextPreview) {
                TextPreview textPreview = (TextPreview)obj;
                string oldText = textPreview.GetText();
                if (oldText.IndexOf(oldTextR) >= 0) { 
                    string newText = oldText.Replace(oldTextR, newTextR);
                    textPreview.SetText(newText);
                }
            }
        }
    }

    /// <summary>
    /// Overwrites the whole text of every text item whose type matches, and keeps the type.
    /// </summary>
    public void ReplaceTextFieldByType(string type, string newText)
    {
        foreach (ObjectPreview obj in objects) {
            if (obj is TextPreview) {
                TextPreview textPreview = (TextPreview)obj;
                if (textPreview.GetObjType() == type) {
                    textPreview.SetText(newText);
                }
            }
        }
    }

    /// <summary>
    /// Picks one '|' segment from each matching item, so "a|b|c" with no 1 becomes "b". The type is
    /// cleared even when no is out of range and the text stays as it was. After that, later
    /// type-based calls and the placeholder drawing no longer see the item.
    /// </summary>
    public void ReplaceTextFieldByTypeAndNo(string type, int no)
    {
        foreach (ObjectPreview obj in objects) {
            if (obj is TextPreview) {
                TextPreview textPreview = (TextPreview)obj;
                if (textPreview.GetObjType() == type) {
                    string oldText = textPreview.GetText();
                    string[] texts = oldText.Split('|');
                    if (no < texts.Length)
                        textPreview.SetText(texts[no]);
                    textPreview.SetObjType("");
                }
            }
        }
    }

    /// <summary>
    /// Without a number, %N is replaced by "-1".
    /// </summary>
    public void ReplaceTextField(int no, string text) {
        ReplaceTextField(no, text, -1);
    }

    /// <summary>
    /// Applies only to two-segment items, the holiday|days-ahead form the editor writes. For
    /// example, "%H today|%H in %N days" with no 1, text "X" and number 3 becomes "X in 3 days". no
    /// must be 0 or 1, and an empty second segment gives empty text.
    /// </summary>
    public void ReplaceTextField(int no, string text, int number)
    {
        foreach (ObjectPreview obj in objects) {
            if (obj is TextPreview) {
                TextPreview textPreview = (TextPreview)obj;
                string oldText = textPreview.GetText();
                string[] texts = oldText.Split('|');
                if (texts.Length == 2) {
                    string newText = texts[no].Replace("%H", text).Replace("%N", Convert.ToString(number));
                    textPreview.SetText(newText);
                }
            }
        }
    }

    /// <summary>
    /// Empties every two-segment text item and leaves one- and three-segment items untouched.
    /// </summary>
    public void ClearTextFieldHoliday()
    {
        foreach (ObjectPreview obj in objects) {
            if (obj is TextPreview) {
                TextPreview textPreview = (TextPreview)obj;
                string oldText = textPreview.GetText();
                string[] texts = oldText.Split('|');
                if (texts.Length == 2) {
                    textPreview.SetText("");
                }
            }
        }
    }

    /// <summary>
    /// Empties every text item whose text contains the argument. An empty argument matches all
    /// items, since IndexOf of an empty string returns 0.
    /// </summary>
    public void ClearTextField(string text)
    {
        foreach (ObjectPreview obj in objects) {
            if (obj is TextPreview) {
                TextPreview textPreview = (TextPreview)obj;
                string oldText = textPreview.GetText();
                if (oldText.IndexOf(text) >= 0) {
                    textPreview.SetText("");
                }
            }
        }
    }

    public void ClearTextFieldByType(string type)
    {
        foreach (ObjectPreview obj in objects) {
            if (obj is TextPreview) {
                TextPreview textPreview = (TextPreview)obj;
                if (textPreview.GetObjType() == type) {
                    textPreview.SetText("");
                }
            }
        }
    }

    /// <summary>
    /// True when any two-segment text item has a non-empty second segment, the days-ahead part the
    /// editor fills from its second field.
    /// </summary>
    public bool HasNDays()
    {
        foreach (ObjectPreview obj in objects) {
            if (obj is TextPreview) {
                TextPreview textPreview = (TextPreview)obj;
                string text = textPreview.GetText();
                string[] texts = text.Split('|');
                if (texts.Length == 2) {
                    if (texts[1] != "") 
                        return true;
                }
            }
        }
        return false;
    }

    public PreviewType GetPreviewType()
    {
        return previewType;
    }

    /// <summary>
    /// True when the list holds only clocks and labels, including when it is empty. Any image or
    /// text item makes it false.
    /// </summary>
    public bool IsTemplateEmpty()
    {
        foreach (ObjectPreview objectPreview in objects) {
            Console.WriteLine(objectPreview);
            if (!(objectPreview is ClockPreview) && !(objectPreview is LabelPreview))
                return false;
        }
        return true;
    }


    #endregion

    #region Inner classes

    /// <summary>
    /// Base for every item: the position lives here, and size and drawing live in the subclasses.
    /// Width and height take a Graphics because text items measure their strings; images and clocks
    /// ignore it.
    /// </summary>
    private abstract class ObjectPreview
    {
        /// <summary>
        /// The border band runs from 2 to 8 pixels outside the item. DrawBorder paints it and
        /// GetResizingDirection hit-tests it, so the visible frame and the grab zones match.
        /// </summary>
        private const int BORDER_MIN = 2;
        private const int BORDER_MAX = 8;

        protected int x;
        protected int y;

        public abstract bool IsBeforePreviewString();
        public abstract int GetWidth(Graphics g);
        public abstract int GetHeight(Graphics g);
        public abstract void Paint(Graphics g, Dictionary<string, string> parameters, bool preview);
        public abstract void Dispose();
        public abstract bool Edit();
        public abstract bool IsFixed();

        public int GetX()
        {
            return x;
        }

        public int GetY()
        {
            return y;
        }

        public void SetPosition(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Six nested one-pixel rectangles, offset 2 through 7 pixels outward, form a solid frame
        /// just outside the item with a small gap between frame and item.
        /// </summary>
        public void DrawBorder(Graphics g)
        {
            int width = GetWidth(g);
            int height = GetHeight(g);
            for (int i = BORDER_MIN; i < BORDER_MAX; i++)
                g.DrawRectangle(Pens.Black, x - i, y - i, width + 2 * i, height + 2 * i);
        }

        /// <summary>
        /// Labels and text items keep this default of None, so OnMouseDown and OnMouseMove ignore
        /// their border zones.
        /// </summary>
        public virtual ResizableType GetResizableType()
        {
            return ResizableType.None;
        }

        /// <summary>
        /// Does nothing for items that cannot be resized. Overrides receive two opposite corners in
        /// any order.
        /// </summary>
        public virtual void SetDimensions(int x1, int y1, int x2, int y2)
        {
        }

        /// <summary>
        /// Example for an item at (100, 50) sized 40x20. Rows 42..48 form the top band, where px
        /// 92..98 gives NW, 98..142 gives N and 142..148 gives NE. Rows 50..70 give W at 92..98 and
        /// E at 142..148, and rows 72..78 form the bottom band. Ties at shared boundaries go to the
        /// first test, so px 98 on the top band is NW. Gaps such as py 49 or 71 return None.
        /// </summary>
        public ResizingDirection GetResizingDirection(Graphics g, int px, int py)
        {
            int width = GetWidth(g);
            int height = GetHeight(g);
            if (py >= y - BORDER_MAX && py <= y - BORDER_MIN) {
                if (px >= x - BORDER_MAX && px <= x - BORDER_MIN) return ResizingDirection.NW;
                if (px >= x - BORDER_MIN && px <= x + width + BORDER_MIN) return ResizingDirection.N;
                if (px >= x + width + BORDER_MIN && px <= x + width + BORDER_MAX) return ResizingDirection.NE;
            }
            else if (py >= y && py <= y + height) {
                if (px >= x - BORDER_MAX && px <= x - BORDER_MIN) return ResizingDirection.W;
                if (px >= x + width + BORDER_MIN && px <= x + width + BORDER_MAX) return ResizingDirection.E;
            }
            else if (py >= y + height + BORDER_MIN && py <= y + height + BORDER_MAX) {
                if (px >= x - BORDER_MAX && px <= x - BORDER_MIN) return ResizingDirection.SW;
                if (px >= x - BORDER_MIN && px <= x + width + BORDER_MIN) return ResizingDirection.S;
                if (px >= x + width + BORDER_MIN && px <= x + width + BORDER_MAX) return ResizingDirection.SE;
            }
            return ResizingDirection.None;
        }

        /// <summary>
        /// Writes X and Y as ints; subclasses add their own fields to the returned dictionary.
        /// </summary>
        public virtual Dictionary<string, object> Store()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["X"] = x;
            data["Y"] = y;
            return data;
        }

        /// <summary>
        /// Throws if X or Y is missing or is not an int, so each record must have the shape Store
        /// writes.
        /// </summary>
        public virtual void Load(Dictionary<string, object> data)
        {
            x = (int)data["X"];
            y = (int)data["Y"];
        }

    }

    /// <summary>
    /// Item for one of the main window's labels, identified by ID DATE or CLOCK. It is fixed and
    /// not resizable, and it is drawn with whatever text, font and colour Preview copies in.
    /// </summary>
    private class LabelPreview : ObjectPreview
    {
        private string id;
        public string Text;
        public Font Font;
        public Color ForeColor;

        /// <summary>
        /// Restores only the position and ID. Text, Font and ForeColor stay unset until
        /// UpdateLabelInObjects fills them.
        /// </summary>
        public LabelPreview(Dictionary<string,object> data)
        {
            Load(data);
        }

        public LabelPreview(string id)
        {
            this.id = id;
        }

        public override bool IsBeforePreviewString()
        {
            return false;
        }

        public override void Paint(Graphics g, Dictionary<string, string> parameters, bool preview)
        {
            using (SolidBrush brush = new SolidBrush(ForeColor))
                g.DrawString(Text, Font, brush, new Point(x, y));
        }

        public override int GetWidth(Graphics g)
        {
            return (int)g.MeasureString(Text, Font).Width;
        }

        public override int GetHeight(Graphics g)
        {
            return (int)g.MeasureString(Text, Font).Height;
        }

        public override void Dispose()
        {
        }

        public override bool Edit()
        {
            return false;
        }

        public override Dictionary<string, object> Store()
        {
            Dictionary<string, object> data = base.Store();
            // do not store Text, Font, ForeColor
            data["ID"] = id;
            return data;
        }

        public override void Load(Dictionary<string, object> data)
        {
            base.Load(data);
            id = (string)data["ID"];
        }

        public override bool IsFixed()
        {
            return true;
        }

        public String GetID()
        {
            return id;
        }
    }

    /// <summary>
    /// User-placed image stretched into a box. imageOriginal holds the file as loaded, and image
    /// holds a copy scaled to w x h. The copy is rebuilt whenever the box or the file changes, so
    /// painting needs no scaling.
    /// </summary>
    private class ImagePreview : ObjectPreview
    {
        private TimeHelp timeHelp;

        private int w;
        private int h;
        private string filename;
        private Image image;
        private Image imageOriginal;
        /// <summary>
        /// When true, Load records the file name and size without reading the file, which leaves
        /// image null.
        /// </summary>
        private bool headless;

        public ImagePreview(TimeHelp timeHelp, Dictionary<string, object> data, bool headless)
        {
            this.timeHelp = timeHelp;
            this.headless = headless;
            Load(data);
        }

        /// <summary>
        /// The box comes from the rubber band's press and release corners. The file is read first
        /// and scaled once into the new bitmap.
        /// </summary>
        public ImagePreview(TimeHelp timeHelp, int x1, int y1, int x2, int y2, string filename)
        {
            this.timeHelp = timeHelp;
            this.headless = false;
            SetPosition(x1, y1);
            w = x2 - x1;
            h = y2 - y1;
            imageOriginal = Image.FromFile(filename);
            this.filename = filename;
            image = new Bitmap(w, h);
            Graphics g = Graphics.FromImage(image);
            g.DrawImage(imageOriginal, new Rectangle(0, 0, w, h), new Rectangle(0, 0, imageOriginal.Width, imageOriginal.Height), GraphicsUnit.Pixel);
            g.Dispose();
        }

        public override bool IsBeforePreviewString()
        {
            return true;
        }

        public override void Dispose()
        {
            if (image != null) {
                image.Dispose();
            }
            if (imageOriginal != null) {
                imageOriginal.Dispose();
            }
        }

        public override ResizableType GetResizableType()
        {
            return ResizableType.Normal;
        }

        /// <summary>
        /// Normalizes corners given in any order, then rebuilds the scaled copy from imageOriginal.
        /// </summary>
        public override void SetDimensions(int x1, int y1, int x2, int y2)
        {
            if (x1 <= x2) {
                x = x1;
                w = x2 - x1;
            }
            else {
                x = x2;
                w = x1 - x2;
            }
            if (y1 <= y2) {
                y = y1;
                h = y2 - y1;
            }
            else {
                y = y2;
                h = y1 - y2;
            }
            // A placeholder with no loaded file, or an edge dragged onto the opposite one, keeps
            // no scaled copy.
            if (image != null)
                image.Dispose();
            image = null;
            if (imageOriginal == null || w == 0 || h == 0)
                return;
            image = new Bitmap(w, h);
            Graphics g = Graphics.FromImage(image);
            g.DrawImage(imageOriginal, new Rectangle(0, 0, w, h), new Rectangle(0, 0, imageOriginal.Width, imageOriginal.Height), GraphicsUnit.Pixel);
            g.Dispose();
        }

        /// <summary>
        /// Without a scaled copy, a white box of the stored size shows either the missing file's
        /// name or a note that no name was given.
        /// </summary>
        public override void Paint(Graphics g, Dictionary<string, string> parameters, bool preview)
        {
            if (image != null) {
                g.DrawImage(image, x, y);
            }
            else {
                g.FillRectangle(Brushes.White, new Rectangle(x, y, w, h));
                string s;
                if (filename != null && filename != "")
                    s = filename + " not found";
                else
                    s = "No filename given";
                using (Font font = new Font("Arial", 12))
                    g.DrawString(s, font, Brushes.Red, new RectangleF(x, y, w, h));
            }
        }

        public override int GetWidth(Graphics g)
        {
            return w;
        }

        public override int GetHeight(Graphics g)
        {
            return h;
        }

        /// <summary>
        /// Reads the chosen file before touching any state. If that read fails, nothing changes, a
        /// TimeHelp message appears and false is returned. On success the old original is disposed
        /// and replaced, and the old scaled copy is disposed only after its replacement is built.
        /// </summary>
        public override bool Edit()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "All image files (*.jpg;*.png;*.bmp;*.tif;*.tiff)|*.jpg;*.png;*.bmp;*.tif;*.tiff|jpg files (*.jpg)|*.jpg|png files (*.png)|*.png|bmp files (*.bmp)|*.bmp|tiff files (*.tif;*.tiff)|*.tif;*.tiff|All files (*.*)|*.*";
            if (dlg.ShowDialog() == DialogResult.OK) {
                try {
                    Image imageLoaded = Image.FromFile(dlg.FileName);
                    if (imageOriginal != null)
                        imageOriginal.Dispose();
                    imageOriginal = imageLoaded;
                    filename = dlg.FileName;
                    Image image2 = new Bitmap(w, h);
                    Graphics g = Graphics.FromImage(image2);
                    g.DrawImage(imageOriginal, new Rectangle(0, 0, w, h), new Rectangle(0, 0, imageOriginal.Width, imageOriginal.Height), GraphicsUnit.Pixel);
                    g.Dispose();
                    if (image != null)
                        image.Dispose();
                    image = image2;
                    return true;
                }
                catch {
                    MessageBox.Show(timeHelp.GetString(51));
                    return false;
                }
            }
            return false;
        }

        public override Dictionary<string, object> Store()
        {
            Dictionary<string, object> data = base.Store();
            data["FileName"] = filename;
            data["Width"] = w;
            data["Height"] = h;
            return data;
        }

        /// <summary>
        /// Any failure while reading or scaling the file is swallowed. A moved or missing file
        /// leaves the item with its box and name but no scaled image, so Paint shows the
        /// placeholder.
        /// </summary>
        public override void Load(Dictionary<string, object> data)
        {
            base.Load(data);
            string pathAndFilename = (string)data["FileName"];
            w = (int)data["Width"];
            h = (int)data["Height"];
            filename = pathAndFilename;
            if (!headless) {
                try {
                    imageOriginal = Image.FromFile(pathAndFilename);
                    Image image2 = new Bitmap(w, h);
                    Graphics g = Graphics.FromImage(image2);
                    g.DrawImage(imageOriginal, new Rectangle(0, 0, w, h), new Rectangle(0, 0, imageOriginal.Width, imageOriginal.Height), GraphicsUnit.Pixel);
                    g.Dispose();
                    image = image2;
                }
                catch {
                }
            }
        }

        public override bool IsFixed()
        {
            return false;
        }
    }

    /// <summary>
    /// Free-text item with a font, a colour and a type tag. Its text may hold '|'-separated
    /// segments: two for the holiday form and three for the rosh hodesh form. Types candlelighting
    /// and havdalah with empty text paint a TimeHelp placeholder instead.
    /// </summary>
    private class TextPreview : ObjectPreview
    {
        private TimeHelp timeHelp;
        private Preview preview;

        private string text;
        private Font font;
        private Color color;
        /// <summary>
        /// Empty for plain, holiday and omer text; otherwise roshhodesh, candlelighting or
        /// havdalah, as set by the editor's OK handler.
        /// </summary>
        private string type;


        public TextPreview(TimeHelp timeHelp, Preview preview, Dictionary<string, object> data)
        {
            this.timeHelp = timeHelp;
            this.preview = preview;
            Load(data);
        }

        public TextPreview(TimeHelp timeHelp, Preview preview, int x, int y)
        {
            this.timeHelp = timeHelp;
            this.preview = preview;
            text = "";
            font = new Font("Arial", 16);
            color = Color.Black;
            type = "";
            SetPosition(x, y);
        }

        public override bool IsBeforePreviewString()
        {
            return false;
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// The placeholder string depends on TimeHelp's time format: format 0 picks one string, and
        /// any other value picks the next.
        /// </summary>
        private string GetPlaceholderCandleLighting()
        {
            if (timeHelp.GetTimeFormat() == 0)
                return timeHelp.GetString(210);
            else
                return timeHelp.GetString(211);
        }

        private string GetPlaceholderHavdalah()
        {
            if (timeHelp.GetTimeFormat() == 0)
                return timeHelp.GetString(212);
            else
                return timeHelp.GetString(213);
        }

        public override void Paint(Graphics g, Dictionary<string, string> parameters, bool preview)
        {
            if (type == "candlelighting" && text == "") {
                using (SolidBrush brush = new SolidBrush(color))
                    g.DrawString(GetPlaceholderCandleLighting(), font, brush, new Point(x, y));
                return;
            }
            else if (type == "havdalah" && text == "") {
                using (SolidBrush brush = new SolidBrush(color))
                    g.DrawString(GetPlaceholderHavdalah(), font, brush, new Point(x, y));
                return;
            }
            else if (text.Contains("|")) {
                // Segments are laid out left to right with a 20-pixel gap between neighbours and a
                // vertical line, one text line high, in the middle of each gap. For "A|B" with A
                // 30 pixels wide at x=100, A is drawn at 100, the line at 140 and B at 150. Empty
                // segments draw nothing but keep their gaps.
                string[] s = text.Split('|');
                int heightPoint = (int)g.MeasureString("X", font).Height;
                int xTemp = x;
                for (int i = 0; i < s.Length; i++) {
                    if (i > 0) {
                        xTemp += 10;
                        g.DrawLine(Pens.Black, xTemp, y, xTemp, y + heightPoint);
                        xTemp += 10;
                    }
                    if (s[i] != "") {
                        int width = (int)g.MeasureString(s[i], font).Width;
                        using (SolidBrush brush = new SolidBrush(color))
                            g.DrawString(s[i], font, brush, new Point(xTemp, y));
                        xTemp += width;
                    }
                }
            }
            else {
                using (SolidBrush brush = new SolidBrush(color))
                    g.DrawString(text, font, brush, new Point(x, y));
            }
        }

        /// <summary>
        /// Mirrors Paint's layout so hit tests and the selection border match what is drawn; for
        /// "A|B" it returns width(A) + 20 + width(B).
        /// </summary>
        public override int GetWidth(Graphics g)
        {
            if (type == "candlelighting" && text == "") {
                return (int)g.MeasureString(GetPlaceholderCandleLighting(), font).Width;
            }
            else if (type == "havdalah" && text == "") {
                return (int)g.MeasureString(GetPlaceholderHavdalah(), font).Width;
            }
            else if (text.Contains("|")) {
                string[] s = text.Split('|');
                int width = 0;
                for (int i = 0; i < s.Length; i++) {
                    if (i > 0)
                        width += 20;
                    if (s[i] != "")
                        width += (int)g.MeasureString(s[i], font).Width;
                }
                return width;
            }
            else
                return (int)g.MeasureString(text, font).Width;
        }

        /// <summary>
        /// Placeholders are as tall as one line of "X". Otherwise the whole text is measured, '|'
        /// separators included.
        /// </summary>
        public override int GetHeight(Graphics g)
        {
            if ((type == "candlelighting" || type == "havdalah") && text == "") {
                return (int)g.MeasureString("X", font).Height;
            }
            else
                return (int)g.MeasureString(text, font).Height;
        }

        /// <summary>
        /// Opens the edit dialog modally with this form's preview type. On OK the dialog writes its
        /// changes straight into this item; on Cancel it writes nothing.
        /// </summary>
        public override bool Edit()
        {
            TextPreviewEdit dlg = new TextPreviewEdit(timeHelp, this, preview.GetPreviewType());
            DialogResult r = dlg.ShowDialog();
            dlg.Dispose();
            if (r == DialogResult.OK)
                return true;
            else
                return false;
        }

        public override Dictionary<string, object> Store()
        {
            Dictionary<string, object> data = base.Store();
            data["Text"] = text;
            data["Font"] = font;
            data["Color"] = color;
            data["Type"] = type;
            return data;
        }

        public override void Load(Dictionary<string, object> data)
        {
            base.Load(data);
            text = (string)data["Text"];
            font = (Font)data["Font"];
            color = (Color)data["Color"];
            type = (string)data["Type"];
            // A rosh hodesh text with a single segment is tripled, so "X" becomes "X|X|X", because
            // the editor reads segments 0 to 2 for that type.
            if (type == "roshhodesh" && text.Split('|').Length == 1) {
                this.text = text + "|" + text + "|" + text;
            }
        }

        public override bool IsFixed()
        {
            return false;
        }

        public void SetText(string text)
        {
            this.text = text;
        }

        public String GetText()
        {
            return text;
        }

        public void SetObjType(string objType)
        {
            this.type = objType;
        }

        public String GetObjType()
        {
            return type;
        }

        public override String ToString()
        {
            return "TextPreview: Text: " + text + ", Font: " + font + ", Color: " + color + ", Type: " + type;
        }

        /// <summary>
        /// Modal dialog that edits one TextPreview. Which controls it builds depends on the preview
        /// type, and the OK handler validates the active mode and writes text, type, font and
        /// colour back into the item.
        /// </summary>
        private class TextPreviewEdit : Form
        {
            private TimeHelp timeHelp;
            private TextPreview obj;

            private PreviewType previewType;

            private TextBox textfieldText;
            private Button buttonFont;
            private Button buttonOK;
            private Button buttonCancel;

            private RadioButton radioButtonText;
            private RadioButton radioButtonHoliday;
            private TextBox textfieldHoliday;
            private Label labelHolidayDescr;
            private Label labelNDays;
            private TextBox textfieldNDays;
            private Label labelNDaysDescr;
            private RadioButton radioButtonOmer;
            private TextBox textfieldOmer;
            private Label labelOmerDescr;
            private RadioButton radioButtonRoshHodesh;
            private TextBox textfieldRoshHodesh;
            private Label labelRoshHodesh1;
            private TextBox textfieldRoshHodesh1;
            private Label labelRoshHodesh2;
            private TextBox textfieldRoshHodesh2;

            private RadioButton radioButtonCandleLighting;
            private RadioButton radioButtonHavdalah;

            public TextPreviewEdit(TimeHelp timeHelp, TextPreview obj, PreviewType previewType)
            {
                this.timeHelp = timeHelp;
                this.obj = obj;
                this.previewType = previewType;

                FormBorderStyle = FormBorderStyle.FixedDialog;
                Text = timeHelp.GetString(66);

                // Every type except Standard offers a plain-text radio button beside the main text
                // box. All radio buttons sit directly on the form, so WinForms keeps only one of
                // them checked.
                if (previewType != PreviewType.Standard) {
                    radioButtonText = new System.Windows.Forms.RadioButton();
                    radioButtonText.Text = timeHelp.GetString(67);
                    radioButtonText.AutoSize = true;
                    radioButtonText.Click += new System.EventHandler(radioButtonClicked);
                    Controls.Add(radioButtonText);
                }

                textfieldText = new TextBox();
                textfieldText.Font = obj.font;
                textfieldText.ForeColor = obj.color;
                Controls.Add(textfieldText);

                buttonFont = new Button();
                buttonFont.Text = timeHelp.GetString(68);
                buttonFont.Click += new System.EventHandler(buttonFontClicked);
                Controls.Add(buttonFont);
                
                if (previewType == PreviewType.TemplateHolidays) {
                    radioButtonHoliday = new System.Windows.Forms.RadioButton();
                    radioButtonHoliday.Text = timeHelp.GetString(71);
                    radioButtonHoliday.AutoSize = true;
                    radioButtonHoliday.Click += new System.EventHandler(radioButtonClicked);
                    Controls.Add(radioButtonHoliday);

                    textfieldHoliday = new TextBox();
                    textfieldHoliday.Font = obj.font;
                    textfieldHoliday.ForeColor = obj.color;
                    Controls.Add(textfieldHoliday);

                    labelHolidayDescr = new Label();
                    labelHolidayDescr.Text = timeHelp.GetString(72);
                    labelHolidayDescr.AutoSize = true;
                    Controls.Add(labelHolidayDescr);

                    labelNDays = new Label();
                    labelNDays.Text = timeHelp.GetString(73);
                    // The label gets a fixed width taken from a sample phrase and a height of two
                    // lines, with AutoSize off, so its text wraps instead of widening the dialog.
                    labelNDays.Width = TextRenderer.MeasureText("Ankündigung eines", labelNDays.Font).Width;
                    labelNDays.Height = TextRenderer.MeasureText("X", labelNDays.Font).Height * 2;
                    labelNDays.AutoSize = false;
                    Controls.Add(labelNDays);

                    textfieldNDays = new TextBox();
                    textfieldNDays.Font = obj.font;
                    textfieldNDays.ForeColor = obj.color;
                    Controls.Add(textfieldNDays);

                    labelNDaysDescr = new Label();
                    labelNDaysDescr.Text = timeHelp.GetString(74);
                    labelNDaysDescr.AutoSize = true;
                    Controls.Add(labelNDaysDescr);

                    radioButtonOmer = new System.Windows.Forms.RadioButton();
                    radioButtonOmer.Text = timeHelp.GetString(75);
                    radioButtonOmer.AutoSize = true;
                    radioButtonOmer.Click += new System.EventHandler(radioButtonClicked);
                    Controls.Add(radioButtonOmer);

                    textfieldOmer = new TextBox();
                    textfieldOmer.Font = obj.font;
                    textfieldOmer.ForeColor = obj.color;
                    Controls.Add(textfieldOmer);

                    labelOmerDescr = new Label();
                    labelOmerDescr.Text = timeHelp.GetString(76);
                    labelOmerDescr.AutoSize = true;
                    Controls.Add(labelOmerDescr);

                    radioButtonRoshHodesh = new System.Windows.Forms.RadioButton();
                    radioButtonRoshHodesh.Text = timeHelp.GetString(77);
                    radioButtonRoshHodesh.AutoSize = true;
                    radioButtonRoshHodesh.Click += new System.EventHandler(radioButtonClicked);
                    Controls.Add(radioButtonRoshHodesh);

                    textfieldRoshHodesh = new TextBox();
                    textfieldRoshHodesh.Font = obj.font;
                    textfieldRoshHodesh.ForeColor = obj.color;
                    Controls.Add(textfieldRoshHodesh);

                    labelRoshHodesh1 = new Label();
                    labelRoshHodesh1.Text = timeHelp.GetString(78);
                    labelRoshHodesh1.AutoSize = true;
                    Controls.Add(labelRoshHodesh1);

                    textfieldRoshHodesh1 = new TextBox();
                    textfieldRoshHodesh1.Font = obj.font;
                    textfieldRoshHodesh1.ForeColor = obj.color;
                    Controls.Add(textfieldRoshHodesh1);

                    labelRoshHodesh2 = new Label();
                    labelRoshHodesh2.Text = timeHelp.GetString(79);
                    labelRoshHodesh2.AutoSize = true;
                    Controls.Add(labelRoshHodesh2);

                    textfieldRoshHodesh2 = new TextBox();
                    textfieldRoshHodesh2.Font = obj.font;
                    textfieldRoshHodesh2.ForeColor = obj.color;
                    Controls.Add(textfieldRoshHodesh2);

                    // The starting mode follows the item. Type roshhodesh fills the three rosh
                    // hodesh boxes, a two-segment text fills the holiday and days-ahead boxes,
                    // text containing %O fills the omer box, and anything else fills the plain
                    // text box.
                    switch (obj.type) {
                        case "roshhodesh":
                            radioButtonRoshHodesh.Checked = true;
                            string[] texts = obj.text.Split('|');
                            textfieldRoshHodesh.Text = texts[0];
                            textfieldRoshHodesh1.Text = texts[1];
                            textfieldRoshHodesh2.Text = texts[2];
                            textfieldRoshHodesh.Select();
                            UpdateTextFieldVisiblity();
                            break;
                        default:
                            string[] parts = obj.text.Split('|');
                            if (parts.Length == 2) {
                                radioButtonHoliday.Checked = true;
                                UpdateTextFieldVisiblity();
                                textfieldHoliday.Text = parts[0];
                                textfieldNDays.Text = parts[1];
                                textfieldHoliday.Select();
                            }
                            else {
                                if (obj.text.Contains("%O")) {
                                    radioButtonOmer.Checked = true;
                                    UpdateTextFieldVisiblity();
                                    textfieldOmer.Text = obj.text;
                                    textfieldOmer.Select();
                                }
                                else {
                                    radioButtonText.Checked = true;
                                    UpdateTextFieldVisiblity();
                                    textfieldText.Text = obj.text;
                                    textfieldText.Select();
                                }
                            }
                            break;
                    }
                }
                else if (previewType == PreviewType.TemplateCandleLighting) {
                    radioButtonCandleLighting = new System.Windows.Forms.RadioButton();
                    radioButtonCandleLighting.Text = timeHelp.GetString(208);
                    radioButtonCandleLighting.AutoSize = true;
                    radioButtonCandleLighting.Click += new System.EventHandler(radioButtonClicked);
                    Controls.Add(radioButtonCandleLighting);
                    // A candlelighting item starts with its radio button checked, and any other
                    // item starts in plain-text mode with its text. The havdalah branch below
                    // works the same way.
                    switch (obj.type) {
                        case "candlelighting":
                            radioButtonCandleLighting.Checked = true;
                            break;
                        default:
                            radioButtonText.Checked = true;                            
                            textfieldText.Text = obj.text;
                            textfieldText.Select();
                            break;
                    }
                    UpdateTextFieldVisiblity();
                }
                else if (previewType == PreviewType.TemplateHavdalah) {
                    radioButtonHavdalah = new System.Windows.Forms.RadioButton();
                    radioButtonHavdalah.Text = timeHelp.GetString(209);
                    radioButtonHavdalah.AutoSize = true;
                    radioButtonHavdalah.Click += new System.EventHandler(radioButtonClicked);
                    Controls.Add(radioButtonHavdalah);
                    switch (obj.type) {
                        case "havdalah":
                            radioButtonHavdalah.Checked = true;
                            break;
                        default:
                            radioButtonText.Checked = true;                            
                            textfieldText.Text = obj.text;
                            textfieldText.Select();
                            break;
                    }
                    UpdateTextFieldVisiblity();
                }
                else {
                    textfieldText.Text = obj.text;
                    textfieldText.Select();
                }

                buttonOK = new Button();
                buttonOK.Text = timeHelp.GetString(3);
                buttonOK.Click += new System.EventHandler(buttonOKClicked);
                Controls.Add(buttonOK);

                buttonCancel = new Button();
                buttonCancel.Text = timeHelp.GetString(4);
                buttonCancel.Click += new System.EventHandler(buttonCancelClicked);
                Controls.Add(buttonCancel);

                AcceptButton = buttonOK;
                CancelButton = buttonCancel;

                ResizeForm();
            }

            private void radioButtonClicked(object sender, EventArgs e) 
            {
                UpdateTextFieldVisiblity();
            }

            /// <summary>
            /// Enables only the text boxes of the checked mode, so input goes where OK will read
            /// it.
            /// </summary>
            private void UpdateTextFieldVisiblity() 
            {
                if (previewType != PreviewType.Standard)
                    textfieldText.Enabled = radioButtonText.Checked;

                if (previewType == PreviewType.TemplateHolidays) {
                    textfieldHoliday.Enabled = radioButtonHoliday.Checked;
                    textfieldNDays.Enabled = radioButtonHoliday.Checked;
                    textfieldOmer.Enabled = radioButtonOmer.Checked;
                    textfieldRoshHodesh.Enabled = radioButtonRoshHodesh.Checked;
                    textfieldRoshHodesh1.Enabled = radioButtonRoshHodesh.Checked;
                    textfieldRoshHodesh2.Enabled = radioButtonRoshHodesh.Checked;
                }
            }

            /// <summary>
            /// Lays the controls out top-down, with temp as the running y. The main text box is 20
            /// times the width of "X" in its font, capped at two thirds of the screen width, and
            /// the font button follows it. area2, 10 pixels past that button, becomes the client
            /// width. The method runs again after the font changes.
            /// </summary>
            private void ResizeForm()
            {
                Font font = textfieldText.Font;
                Graphics g = this.CreateGraphics();
                int widthPoint = (int)g.MeasureString("X", font).Width;
                int heightPoint = (int)g.MeasureString("X", font).Height;
                g.Dispose();

                // Example: an "X" 12 pixels wide gives a 240-pixel box; on a 1920-pixel-wide
                // screen the cap is 1280, so it does not apply.
                int w = 20 * widthPoint;
                int w2 = Screen.FromControl(this).Bounds.Width * 2 / 3;
                if (w > w2)
                    w = w2;
                textfieldText.Size = new Size(w, heightPoint);
                if (previewType != PreviewType.Standard) {
                    radioButtonText.Location = new Point(3, 3 + textfieldText.Height / 2 - radioButtonText.Height / 2);
                    textfieldText.Location = new Point(radioButtonText.Location.X + radioButtonText.Width, 3);
                }
                else
                    textfieldText.Location = new Point(3, 3);

                buttonFont.Size = new Size(150, 30);
                buttonFont.Location = new Point(textfieldText.Location.X + textfieldText.Width + 10, 5);

                int temp = textfieldText.Location.Y + textfieldText.Height;
                if (buttonFont.Location.Y + buttonFont.Height > temp)
                    temp = buttonFont.Location.Y + buttonFont.Height;
                temp += 10;

                int area2 = buttonFont.Location.X + buttonFont.Width + 10;

                if (previewType == PreviewType.TemplateHolidays) {
                    int descriptionWidth1 = Math.Max(labelHolidayDescr.Width, labelNDaysDescr.Width);
              
                    radioButtonHoliday.Location = new Point(3, temp + textfieldHoliday.Height / 2 - radioButtonHoliday.Height / 2 - 3);
                    int temp0 = temp;
                    temp += heightPoint;
                    temp += 10;
                    labelNDays.Location = new Point(radioButtonHoliday.Location.X + 15, temp + textfieldNDays.Height / 2 - labelNDays.Height / 2);
                    int temp1 = temp;
                    temp += heightPoint;
                    temp += 10;

                    radioButtonOmer.Location = new Point(3, temp + heightPoint / 2 - radioButtonOmer.Height / 2);
                    int temp2 = temp;
                    temp += textfieldOmer.Height;
                    temp += 10;

                    radioButtonRoshHodesh.Location = new Point(3, temp + heightPoint / 2 - radioButtonRoshHodesh.Height / 2);
                    int temp4 = temp;
                    temp += heightPoint;
                    temp += 10;
                    labelRoshHodesh1.Location = new Point(radioButtonRoshHodesh.Location.X + 15, temp + textfieldRoshHodesh1.Height / 2 - labelRoshHodesh1.Height / 2);
                    int temp5 = temp;
                    temp += heightPoint;
                    temp += 10;
                    labelRoshHodesh2.Location = new Point(radioButtonRoshHodesh.Location.X + 15, temp + textfieldRoshHodesh2.Height / 2 - labelRoshHodesh2.Height / 2);
                    int temp6 = temp;
                    temp += heightPoint;
                    temp += 10;

                    int w1 = radioButtonHoliday.Location.X + radioButtonHoliday.Width;
                    int w2b = labelNDays.Location.X + labelNDays.Width;
                    int w3 = radioButtonOmer.Location.X + radioButtonOmer.Width;
                    int w5 = radioButtonRoshHodesh.Location.X + radioButtonRoshHodesh.Width;
                    int w5a = labelRoshHodesh1.Location.X + labelRoshHodesh1.Width;
                    int w5b = labelRoshHodesh2.Location.X + labelRoshHodesh2.Width;
                    // area1, the left edge of the holiday boxes, is 10 pixels right of the widest
                    // radio button or label on the left. area1b leaves room for the widest
                    // description label plus 10 pixels before area2, so each box spans from area1
                    // to area1b.
                    int area1 =  Math.Max(w1, Math.Max(w2b, Math.Max(w3, Math.Max(w5, Math.Max(w5a, w5b))))) + 10;
                    
                    int descriptionWidth2 = Math.Max(labelHolidayDescr.Width, Math.Max(labelNDaysDescr.Width, labelOmerDescr.Width));
                    int area1b = area2 - descriptionWidth2 - 10;                
                    
                    textfieldHoliday.Location = new Point(area1, temp0);
                    textfieldHoliday.Size = new Size(area1b - area1, heightPoint);
                    textfieldNDays.Location = new Point(area1, temp1);
                    textfieldNDays.Size = new Size(area1b - area1, heightPoint);

                    textfieldOmer.Location = new Point(area1, temp2);
                    textfieldOmer.Size = new Size(area1b - area1, heightPoint);

                    textfieldRoshHodesh.Location = new Point(area1, temp4);
                    textfieldRoshHodesh.Size = new Size(area1b - area1, heightPoint);
                    textfieldRoshHodesh1.Location = new Point(area1, temp5);
                    textfieldRoshHodesh1.Size = new Size(area1b - area1, heightPoint);
                    textfieldRoshHodesh2.Location = new Point(area1, temp6);
                    textfieldRoshHodesh2.Size = new Size(area1b - area1, heightPoint);

                    labelHolidayDescr.Location = new Point(textfieldHoliday.Location.X + textfieldHoliday.Width + 10, temp0 + textfieldHoliday.Height / 2 - labelHolidayDescr.Height / 2);
                    labelNDaysDescr.Location = new Point(textfieldNDays.Location.X + textfieldNDays.Width + 10, temp1 + textfieldNDays.Height / 2 - labelNDaysDescr.Height / 2);
                    labelOmerDescr.Location = new Point(textfieldOmer.Location.X + textfieldOmer.Width + 10, temp2 + textfieldOmer.Height / 2 - labelOmerDescr.Height / 2);
                }
                else if (previewType == PreviewType.TemplateCandleLighting) {
                    radioButtonCandleLighting.Location = new Point(3, temp);
                }
                else if (previewType == PreviewType.TemplateHavdalah) {
                    radioButtonHavdalah.Location = new Point(3, temp);
                }

                // OK and Cancel share the bottom row, right-aligned so Cancel ends 10 pixels
                // inside area2 with OK 10 pixels to its left. The client height ends 10 pixels
                // below them.
                buttonCancel.Size = new Size(100, 30);
                buttonCancel.Location = new Point(area2 - 10 - buttonCancel.Width, temp);
                buttonOK.Size = new Size(100, 30);
                buttonOK.Location = new Point(buttonCancel.Location.X - buttonOK.Width - 10, temp);

                ClientSize = new Size(area2, buttonOK.Location.Y + buttonOK.Height + 10);
            }

            /// <summary>
            /// One font and colour apply to every text box. The item takes them from the main text
            /// box only when OK is pressed.
            /// </summary>
            public void buttonFontClicked(object sender, EventArgs e)
            {
                FontDialog dlg = new FontDialog();
                dlg.ShowColor = true;
                dlg.Font = textfieldText.Font;
                dlg.Color = textfieldText.ForeColor;
                DialogResult r = dlg.ShowDialog();
                if (r == DialogResult.OK) {
                    textfieldText.Font = dlg.Font;
                    textfieldText.ForeColor = dlg.Color;

                    if (previewType == PreviewType.TemplateHolidays) {
                        textfieldHoliday.Font = dlg.Font;
                        textfieldHoliday.ForeColor = dlg.Color;
                        textfieldNDays.Font = dlg.Font;
                        textfieldNDays.ForeColor = dlg.Color;

                        textfieldOmer.Font = dlg.Font;
                        textfieldOmer.ForeColor = dlg.Color;

                        textfieldRoshHodesh.Font = dlg.Font;
                        textfieldRoshHodesh.ForeColor = dlg.Color;
                        textfieldRoshHodesh1.Font = dlg.Font;
                        textfieldRoshHodesh1.ForeColor = dlg.Color;
                        textfieldRoshHodesh2.Font = dlg.Font;
                        textfieldRoshHodesh2.ForeColor = dlg.Color;
                    } 

                    ResizeForm();
                }
            }

            /// <summary>
            /// Checks run in order, and the first failure shows a TimeHelp message and returns with
            /// the dialog still open. Each mode rejects empty input and any '|', because '|'
            /// separates segments in the stored text.
            /// </summary>
            public void buttonOKClicked(object sender, EventArgs e)
            {
                if (previewType != PreviewType.Standard) {
                    if (radioButtonText.Checked) {
                        if (textfieldText.Text == "") {
                            MessageBox.Show(timeHelp.GetString(69));
                            textfieldText.Focus();
                            return;
                        }
                        if (textfieldText.Text.Split('|').Length != 1) {
                            MessageBox.Show(timeHelp.GetString(80));
                            textfieldText.Focus();
                            return;
                        }
                        obj.text = textfieldText.Text;
                        obj.type = "";
                    }
                }

                if (previewType == PreviewType.TemplateHolidays) {
                    if (radioButtonHoliday.Checked) {
                        if (textfieldHoliday.Text == "") {
                            MessageBox.Show(timeHelp.GetString(69));
                            textfieldHoliday.Focus();
                            return;
                        }
                        if (textfieldHoliday.Text.Split('|').Length != 1) {
                            MessageBox.Show(timeHelp.GetString(80));
                            textfieldHoliday.Focus();
                            return;
                        }
                        // The holiday line must contain %H. The optional days-ahead line, if
                        // filled, must contain both %N and %H, the tokens ReplaceTextField(int,
                        // string, int) substitutes.
                        if (!textfieldHoliday.Text.Contains("%H")) {
                            MessageBox.Show(timeHelp.GetString(81));
                            textfieldHoliday.Focus();
                            return;
                        }
                        if (textfieldNDays.Text != "") {
                            if (textfieldNDays.Text != "" && textfieldNDays.Text.Split('|').Length != 1) {
                                MessageBox.Show(timeHelp.GetString(80));
                                textfieldNDays.Focus();
                                return;
                            }                       
                            if (textfieldNDays.Text != "" && (!textfieldNDays.Text.Contains("%N") || !textfieldNDays.Text.Contains("%H"))) {
                                MessageBox.Show(timeHelp.GetString(82));
                                textfieldNDays.Focus();
                                return;
                            }
                        }
                        // The text is stored as two segments even when the second is empty, as in
                        // "%H|", which keeps it in the two-segment form the Replace and Clear
                        // methods look for.
                        obj.text = textfieldHoliday.Text + "|" + textfieldNDays.Text;
                        obj.type = "";
                    }
                    if (radioButtonOmer.Checked) {
                        if (textfieldOmer.Text == "") {
                            MessageBox.Show(timeHelp.GetString(69));
                            textfieldOmer.Focus();
                            return;
                        }
                        if (textfieldOmer.Text.Split('|').Length != 1) {
                            MessageBox.Show(timeHelp.GetString(80));
                            textfieldOmer.Focus();
                            return;
                        }
                        if (!textfieldOmer.Text.Contains("%O")) {
                            MessageBox.Show(timeHelp.GetString(83));
                            textfieldOmer.Focus();
                            return;
                        }
                        obj.text = textfieldOmer.Text;
                        obj.type = "";
                    }
                    if (radioButtonRoshHodesh.Checked) {
                        if (textfieldRoshHodesh.Text == "") {
                            MessageBox.Show(timeHelp.GetString(69));
                            textfieldRoshHodesh.Focus();
                            return;
                        }
                        if (textfieldRoshHodesh.Text.Split('|').Length != 1) {
                            MessageBox.Show(timeHelp.GetString(80));
                            textfieldRoshHodesh.Focus();
                            return;
                        }
                        if (textfieldRoshHodesh1.Text == "") {
                            MessageBox.Show(timeHelp.GetString(69));
                            textfieldRoshHodesh1.Focus();
                            return;
                        }
                        if (textfieldRoshHodesh1.Text.Split('|').Length != 1) {
                            MessageBox.Show(timeHelp.GetString(80));
                            textfieldRoshHodesh1.Focus();
                            return;
                        }
                        if (textfieldRoshHodesh2.Text == "") {
                            MessageBox.Show(timeHelp.GetString(69));
                            textfieldRoshHodesh2.Focus();
                            return;
                        }
                        if (textfieldRoshHodesh2.Text.Split('|').Length != 1) {
                            MessageBox.Show(timeHelp.GetString(80));
                            textfieldRoshHodesh2.Focus();
                            return;
                        }
                        // Three segments tagged roshhodesh, matching what the constructor splits
                        // when the dialog reopens.
                        obj.text = textfieldRoshHodesh.Text + "|" + textfieldRoshHodesh1.Text + "|" + textfieldRoshHodesh2.Text;
                        obj.type = "roshhodesh";
                    }
                }
                else if (previewType == PreviewType.TemplateCandleLighting) {
                    // Candle lighting and havdalah keep no text; the empty text plus the type
                    // makes TextPreview draw its placeholder. If the plain-text button is checked
                    // instead, the block above has already written the text.
                    if (radioButtonCandleLighting.Checked) {
                        obj.type = "candlelighting";
                        obj.text = "";
                    }
                }
                else if (previewType == PreviewType.TemplateHavdalah) {
                    if (radioButtonHavdalah.Checked) {
                        obj.type = "havdalah";
                        obj.text = "";
                    }
                }
                else {
                    if (textfieldText.Text == "") {
                        MessageBox.Show(timeHelp.GetString(69));
                        return;
                    }
                    if (textfieldText.Text.Split('|').Length != 1) {
                        MessageBox.Show(timeHelp.GetString(80));
                        return;
                    }
                    obj.text = textfieldText.Text;
                }
                
                // Font and colour are written for every mode, and assigning DialogResult closes
                // the modal dialog.
                obj.font = textfieldText.Font;
                obj.color = textfieldText.ForeColor;
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }

            public void buttonCancelClicked(object sender, EventArgs e)
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }        
        }
    }

    /// <summary>
    /// Analog clock item inside a box that resizes as a square. It is fixed, so Delete leaves it in
    /// place.
    /// </summary>
    private class ClockPreview : ObjectPreview
    {
        private int width;
        private int height;

        private TimeHelp timeHelp;
        /// <summary>
        /// Drawing settings not kept in the stored string. They stay at their zero defaults until
        /// Init runs, which the Preview constructor does for every clock.
        /// </summary>
        private float prop;
        private Color color;
        private int fontSize;

        public ClockPreview(TimeHelp timeHelp, Dictionary<string, object> data)
        {
            this.timeHelp = timeHelp;
            Load(data);
        }

        /// <summary>
        /// Takes two opposite corners, top-left first; width and height are their differences.
        /// </summary>
        public ClockPreview(TimeHelp timeHelp, int x1, int y1, int x2, int y2)
        {
            this.timeHelp = timeHelp;
            this.x = x1;
            this.y = y1;
            this.width = x2 - x1;
            this.height = y2 - y1;
        }

        public override ResizableType GetResizableType()
        {
            return ResizableType.Quadratic;
        }

        /// <summary>
        /// Normalizes corners given in any order to a top-left position and a non-negative size,
        /// like ImagePreview.SetDimensions but with no bitmap to rebuild.
        /// </summary>
        public override void SetDimensions(int x1, int y1, int x2, int y2)
        {
            if (x1 <= x2) {
                x = x1;
                width = x2 - x1;
            }
            else {
                x = x2;
                width = x1 - x2;
            }
            if (y1 <= y2) {
                y = y1;
                height = y2 - y1;
            }
            else {
                y = y2;
                height = y1 - y2;
            }
        }

        public override Dictionary<string, object> Store()
        {
            Dictionary<string, object> data = base.Store();
            data["Width"] = width;
            data["Height"] = height;
            return data;
        }

        public override void Load(Dictionary<string, object> data)
        {
            base.Load(data);
            width = (int)data["Width"];
            height = (int)data["Height"];
        }

        public override bool IsBeforePreviewString()
        {
            return true;
        }

        public override int GetWidth(Graphics g)
        {
            return width;
        }

        public override int GetHeight(Graphics g)
        {
            return height;
        }

        public void Init(float prop, Color color, int fontSize) {
            this.prop = prop;
            this.color = color;
            this.fontSize = fontSize;
        }

        /// <summary>
        /// Draws the hour and minute from MyDateTime.Now, so the clock shows the time as of each
        /// repaint.
        /// </summary>
        public override void Paint(Graphics g, Dictionary<string, string> parameters, bool preview)
        {
            DateTime tmpTime = MyDateTime.Now;
            AnalogClock.Draw(g, tmpTime.Hour, tmpTime.Minute, x, y, x + width, y + height, color, fontSize, prop);
        }

        public override void Dispose()
        {
        }

        public override bool Edit()
        {
            return false;
        }

        public override bool IsFixed()
        {
            return true;
        }
    }

    #endregion
}
