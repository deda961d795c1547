/*
 * Paints one record box: a one-pixel border in the settings' border colour, an optional candle
 * picture at the right edge, and the record's rich text centred vertically in the space left over.
 * DrawRecord calls DrawRecordBorder, which returns a rectangle equal to the one passed in. It then
 * calls DrawRecordInterior, which takes off the candle's width before measuring and drawing the
 * text through RtfNativeUtils.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Yahrzeit;

public class Drawer {
	System.Globalization.HebrewCalendar hcal;

	LanguageEnglish languageEnglish;
	LanguageHebrew languageHebrew;

	Settings settings;

	Color CANDLE_TRANSPARENTCOLOR = Color.Blue;

	public Drawer(Settings settings) {
		this.settings = settings;
		hcal = new System.Globalization.HebrewCalendar();
		languageEnglish = new LanguageEnglish(settings);
		languageHebrew = new LanguageHebrew();
	}

	public Rectangle DrawRecordBorder(Graphics g, Rectangle rect, bool firstRow, bool lastRow, bool firstCol, bool lastCol) {
		int left = rect.Left;
		int top = rect.Top;
		int right = rect.Right;
		int bottom = rect.Bottom;

		Pen p = new Pen(settings.GetBoxBorderColor(), 1.0f);
		g.DrawRectangle(p, left, top, right - left, bottom - top);
		p.Dispose();
		return new Rectangle(left, top, right - left, bottom - top);
	}

	public void DrawRecord(Graphics g, Rectangle rect, YahrzeitData item, bool withCandle, bool firstRow, bool lastRow, bool firstCol, bool lastCol, Color bkcolor) {
		Rectangle interiorRect = DrawRecordBorder(g, rect, firstRow, lastRow, firstCol, lastCol);
		DrawRecordInterior(g, interiorRect, item, withCandle, bkcolor);
	}

	/// Returns width of candle in pixels, or -1 in case of problems.
	private int DrawCandle(Graphics g, Rectangle rect) {
		Image im;
		try {
			im = Image.FromFile(FullFileName.Get("candle.png"));
		}
		catch {
			return -1;
		}
        int cw = im.Width;
        int ch = im.Height;
		Bitmap imageBmp = new Bitmap(cw, ch);
		Graphics gp = Graphics.FromImage(imageBmp);
		gp.DrawImage(im, 0, 0);
		gp.Dispose();
		im.Dispose();
		// The candle is scaled to the box height less 20 pixels, keeping its proportions: a 40×100
		// image in a 70-pixel box becomes 20 wide and 50 high, flush with the right and bottom
		// edges.
		int candleOuterHeight = rect.Height - 20;
		double zoomRate = (double)candleOuterHeight / (double)ch;
		int candleWidth = (int)(cw * zoomRate);
		int left = rect.X + rect.Width - candleWidth;
		int yOffset = rect.Y + rect.Height - candleOuterHeight;
		g.DrawImage(imageBmp, left, yOffset, candleWidth, candleOuterHeight);
		imageBmp.Dispose();

		return candleWidth;
	}

	private void DrawRecordInterior(Graphics g, Rectangle rect, YahrzeitData item, bool withCandle, Color bkcolor) {
		int candleWidth = 0;
		if (withCandle)
			candleWidth = DrawCandle(g, rect);
		Rectangle textRect = new Rectangle(rect.Left, rect.Top, rect.Width - candleWidth, rect.Height);
		int height = RtfNativeUtils.GetHeightOfText(g, item.text, textRect.Width);
		int verticalCenter = textRect.Top + textRect.Height / 2 - height / 2;
		int bottom = textRect.Bottom;
		// Text taller than the box puts verticalCenter above the top: a box 40 high at top 0 with
		// 60-pixel text gives -10, so the clip starts at 0 and the first lines are cut off.
		int clipTop = verticalCenter < textRect.Top ? textRect.Top : verticalCenter;

		Rectangle rectClip = new Rectangle(textRect.Left, clipTop, textRect.Width, bottom - clipTop);
		rectClip.Inflate(-1, -1);
		Rectangle newRect = new Rectangle(textRect.Left, verticalCenter, textRect.Width, bottom - verticalCenter);
		newRect.Inflate(-1, -1);
		// Restoring the saved state removes this clip, so later drawing is not confined to this
		// record.
		System.Drawing.Drawing2D.GraphicsState gs = g.Save();
		g.SetClip(rectClip);
		RtfNativeUtils.DrawText(g, item.text, newRect, bkcolor);
		g.Restore(gs);
	}
}
