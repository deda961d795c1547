/*
 * Measures and draws plain or RTF text with a RichTextBox that is created per call and never
 * shown, driving it through the Win32 EM_FORMATRANGE message sent with SendMessage. Text whose
 * first character is "{" is loaded as RTF; any other text is centred and given a 10-point Times
 * New Roman white default font through EM_SETCHARFORMAT. GetHeightOfText formats into a box of the
 * given width and reads back the height the control used. DrawText renders into an off-screen
 * bitmap of the target size and then copies it onto the caller's Graphics. Both convert pixels to
 * twips with the Graphics' horizontal DPI.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

public class RtfNativeUtils {
   [DllImport("USER32.dll")]
   private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

   [StructLayout(LayoutKind.Sequential)]
   private struct CHARRANGE {
      public int cpMin;
      public int cpMax;
   }

   [StructLayout(LayoutKind.Sequential)]
   private struct FORMATRANGE {
      public IntPtr hdc;
      public IntPtr hdcTarget;
      public RECT rc;
      public RECT rcPage;
      public CHARRANGE chrg;
   }

   [StructLayout(LayoutKind.Sequential)]
   private struct RECT {
      public int left;
      public int top;
      public int right;
      public int bottom;
   }

   /// <summary>
   /// Measuring width in pixels used by GetHeightOfTextSingle; text wraps there only past 10000
   /// pixels.
   /// </summary>
   private const int MAX_PIXEL = 10000;
   private const int WM_USER = 0x0400;
   /// <summary>
   /// 0x0400 + 57 = 0x0439.
   /// </summary>
   private const int EM_FORMATRANGE = WM_USER + 57;

   public static int GetHeightOfTextSingle(Graphics g, string text) {
	return GetHeightOfText(g, text, MAX_PIXEL);
   }

   /// <summary>
   /// Draws at rect's position and width, but with the height measured at MAX_PIXEL width instead
   /// of rect.Height; when measuring yields 0, nothing is drawn.
   /// </summary>
   public static void DrawTextSingle(Graphics g, string text, Rectangle rect, Color backColor) {
	int height = GetHeightOfTextSingle(g, text);
	if (height > 0)
		DrawText(g, text, new Rectangle(rect.Left, rect.Top, rect.Width, height), backColor);
   }

   public static int GetHeightOfText(Graphics g, string text, int width) {
	RichTextBox rtb = new RichTextBox();
	if (text.StartsWith("{")) // a RTF
		rtb.Rtf = text;
	else { // a plain text
		rtb.Text = text;
		rtb.SelectionAlignment = HorizontalAlignment.Center;
		SetDefaultFont(rtb, "Times New Roman", 10, Color.White);
	}

	FORMATRANGE formatRange = new FORMATRANGE();
	formatRange.rc.left = 0;
	formatRange.rc.top = 0;
	formatRange.rc.right = PixelToTWIPS(g, width);
	// The layout box is as tall as the screen; after formatting, the control lowers rc.bottom to
	// the height the text actually took, which is read back below.
	formatRange.rc.bottom = PixelToTWIPS(g, Screen.PrimaryScreen.Bounds.Size.Height);
	formatRange.rcPage.left = 0;
	formatRange.rcPage.top = 0;
	formatRange.rcPage.right = PixelToTWIPS(g, Screen.PrimaryScreen.Bounds.Size.Width);
	formatRange.rcPage.bottom = PixelToTWIPS(g, Screen.PrimaryScreen.Bounds.Size.Height);
	formatRange.chrg.cpMin = 0;
	// cpMin 0 with cpMax -1 selects all the text.
	formatRange.chrg.cpMax = -1;

	// One device context serves as both render and layout target; wParam 0 in the send below asks
	// only for layout, so nothing is drawn.
	IntPtr hdcRtb = g.GetHdc();
	formatRange.hdc = hdcRtb;
	formatRange.hdcTarget = hdcRtb;

	// The struct is copied to unmanaged memory for the message and copied back afterwards, because
	// the control writes the used height into that memory.
	IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(formatRange));
	Marshal.StructureToPtr(formatRange, lParam, false);

	// res is the index of the first character that did not fit; it is 0 for empty text, which
	// makes the method return 0.
	int res = SendMessage(rtb.Handle, EM_FORMATRANGE, 0, lParam);
	formatRange = (FORMATRANGE) Marshal.PtrToStructure(lParam, typeof(FORMATRANGE));
	Marshal.FreeCoTaskMem(lParam);

	int height = formatRange.rc.bottom;
	// A null lParam tells the control to free the formatting data it cached.
	SendMessage(rtb.Handle, EM_FORMATRANGE, 0, IntPtr.Zero);
	g.ReleaseHdc(hdcRtb);
	rtb.Dispose();

	// At 96 DPI, a used height of 1440 twips gives 96 pixels.
	int retvalue = TWIPSToPixel(g, height);
	if (res > 0) {
		return retvalue;
	} else {
		return 0;
	}
   }

   public static void DrawText(Graphics g, string text, Rectangle rect, Color backColor) {
	// A Bitmap cannot have a zero width or height, so such a rectangle draws nothing.
	if (rect.Width == 0 || rect.Height == 0)
		return;

	// Rendering into a bitmap of rect's size confines the output to rect.
	Bitmap bitmap = new Bitmap(rect.Width, rect.Height);
	Graphics gRtb = Graphics.FromImage(bitmap);

	RichTextBox rtb = new RichTextBox();
	rtb.BackColor = backColor;

	if (text.StartsWith("{")) // a RTF
		rtb.Rtf = text;
	else { // a plain text
		rtb.Text = text;
		rtb.SelectionAlignment = HorizontalAlignment.Center;
		SetDefaultFont(rtb, "Times New Roman", 10, Color.White);
	}

	FORMATRANGE formatRange = new FORMATRANGE();
	formatRange.rc.left = 0;
	formatRange.rc.top = 0;
	formatRange.rc.right = PixelToTWIPS(g, rect.Width);
	formatRange.rc.bottom = PixelToTWIPS(g, rect.Height);
	formatRange.rcPage.left = 0;
	formatRange.rcPage.top = 0;
	formatRange.rcPage.right = PixelToTWIPS(g, Screen.PrimaryScreen.Bounds.Size.Width);
	formatRange.rcPage.bottom = PixelToTWIPS(g, Screen.PrimaryScreen.Bounds.Size.Height);
	formatRange.chrg.cpMin = 0;
	formatRange.chrg.cpMax = -1;

	// The bitmap's device context receives the drawing, while the caller's context is the target
	// used for layout.
	IntPtr hdcBmp = gRtb.GetHdc();
	formatRange.hdc = hdcBmp;

	IntPtr hdceram = g.GetHdc();
	formatRange.hdcTarget = hdceram;

	IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(formatRange));
	Marshal.StructureToPtr(formatRange, lParam, false);

	// wParam 1 makes the control draw the formatted text, not just measure it.
	SendMessage(rtb.Handle, EM_FORMATRANGE, 1, lParam);
	Marshal.FreeCoTaskMem(lParam);

	SendMessage(rtb.Handle, EM_FORMATRANGE, 0, IntPtr.Zero);

	gRtb.ReleaseHdc(hdcBmp);
	g.ReleaseHdc(hdceram);
	gRtb.Dispose();
	rtb.Dispose();

	g.DrawImage(bitmap, rect.Left, rect.Top);
	bitmap.Dispose();
   }

   private static int PixelToTWIPS(Graphics g, int pixel) {
	// At 96 DPI one pixel is 15 twips, so 100 pixels become 1500 twips; the horizontal DPI is used
	// for heights as well.
	return (int) (((double) pixel) * (1440.0 / g.DpiX)); // Pixel to TWIPS == [(1440.0 TWIPS/Inch)/(g.DpiX Pixel/Inch)] Twips/Pixel
   }

   private static int TWIPSToPixel(Graphics g, int twips) {
	return (int) (((double) twips) * g.DpiX / 1440.0); // TWIPS to Pixel == [(twips TWIPS)*(g.DpiX Pixel/Inch)]/(1440.0 TWIPS/Inch)
   }

   [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
   private struct CHARFORMAT {
      public int cbSize;
      public uint dwMask;
      public uint dwEffects;
      public int yHeight;
      public int yOffset;
      public int crTextColor;
      public byte bCharSet;
      public byte bPitchAndFamily;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string szFaceName;
   }

   private const int EM_SETCHARFORMAT = WM_USER+68;
   private const int SCF_DEFAULT = 0x0000;
   private const uint CFM_FACE = 0x20000000;
   private const uint CFM_SIZE = 0x80000000;
   private const uint CFM_COLOR = 0x40000000;

   public static void SetDefaultFont(RichTextBox rtb, string fontName, int fontSize, Color color) {
	CHARFORMAT cf = new CHARFORMAT();
	// The control checks cbSize, so it must be the marshaled size of the struct.
	cf.cbSize = Marshal.SizeOf(cf);
	// Only face, size and colour are applied; the dwEffects styles stay untouched because their
	// mask bits are not set.
	cf.dwMask = CFM_FACE | CFM_SIZE | CFM_COLOR;
	cf.szFaceName = fontName;
	// yHeight is in twips, 20 per point: 10 points become 200.
	cf.yHeight = fontSize * 20;
	cf.crTextColor = RGB(color.R, color.G, color.B);

	IntPtr wParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(cf));
	Marshal.StructureToPtr(cf, wParam, false);
	// wParam 0 (SCF_DEFAULT) sets the control's default character format rather than the
	// selection's.
	SendMessage(rtb.Handle, EM_SETCHARFORMAT, 0, wParam);
	Marshal.FreeCoTaskMem(wParam);
   }

   private static int RGB(int r, int g, int b) {
	// Packs a COLORREF with red in the low byte: R 0x12, G 0x34, B 0x56 give 0x563412; white gives
	// 0xFFFFFF.
	return (r | (g << 8) | (b << 16));
   }
}
