/*
 * Shows upcoming yahrzeit dates in a full-screen Windows Forms window. Main reads the command line
 * and opens MainScreen, which stacks a CaptionControl (Gregorian date, time and Jewish date) above
 * a YahrzeitScreen grid of records. A half-second timer in MainScreen repaints the caption each
 * minute and repaints the grid once a day after sunset. YahrzeitScreen sorts records by their next
 * yahrzeit date, lays them out cell by cell, and maps letter keys and mouse clicks to settings,
 * direction, freeze and HTML-viewer actions. SettingsBase stores typed values as key=value lines
 * in a text file, and each save rewrites the whole file.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Yahrzeit;

/// <summary>
/// Holds only the entry point. The window opens only when the literal argument yahrzeit is passed;
/// otherwise Main returns without showing anything.
/// </summary>
public class yahrzeit
{
   /// <summary>
   /// Windows Forms, and the WebBrowser control used by HTMLViewer, need a single-threaded
   /// apartment on the UI thread.
   /// </summary>
   [STAThread]

   public static void Main(string[] args)
   {
      string loading = "";

      // Every argument is read before any window opens, so a datetime= argument takes effect
      // wherever it stands among the arguments.
      foreach(string s in args)
      {
         if(s=="yahrzeit")
            loading = "yahrzeit";

         if(s.IndexOf("datetime=")==0)
         {
            // The text after datetime= goes to MyDateTime.Init. A false result shows the expected
            // format and ends the program before any window is built.
            if(!MyDateTime.Init(s.Substring("datetime=".Length)))
            {
               MessageBox.Show("Format: datetime=DD.MM.YYYY,hh:mm:ss");
               return;
            }
         }
      }

      if(loading=="yahrzeit")
      {
         // Application.Run blocks here until MainScreen closes.
         MainScreen mainScreen = new MainScreen();
         Application.Run(mainScreen);
      }
   }
}

//////////////////////////////////////////////////////////////////////////

public class MainScreen : Form
{
   Settings settings;
   CaptionControl captionControl;
   YahrzeitScreen yahrzeitScreen;

   Timer  timer;
   /// <summary>
   /// Read by YahrzeitScreen through GetFreeze. While true, the mouse cursor is hidden and clicks
   /// on the grid open no popup menu.
   /// </summary>
   bool   freeze;

   /// <summary>
   /// Time of the previous timer tick. It starts as the default DateTime (year 1), so the first
   /// tick always sees a new day and loads the sunset.
   /// </summary>
   DateTime dtTodayOld;
   /// <summary>
   /// Sunset of the current civil day, fetched once per day change.
   /// </summary>
   DateTime dtSunsetCurrent;
   /// <summary>
   /// Set once the grid has been repainted after today's sunset, so that repaint happens only once
   /// per day.
   /// </summary>
   bool bRefreshDone = false;

   /// <summary>
   /// Settings are loaded first because both child constructors read colors and fonts from this one
   /// Settings instance. The children are added before Size is set, because setting Size raises
   /// OnResize, which measures and places them. The form then covers the primary screen without a
   /// border.
   /// </summary>
   public MainScreen()
   {
      freeze = false;
      
      settings = new Settings();
      settings.Load();

      yahrzeitScreen = new YahrzeitScreen(settings);
      captionControl = new CaptionControl(yahrzeitScreen, settings);

      Controls.Add(captionControl);
      Controls.Add(yahrzeitScreen);

      captionControl.BackColor = settings.GetBackgroundColorCaption();

      Location = new Point(0, 0);
      Size     = Screen.PrimaryScreen.Bounds.Size;
      
      FormBorderStyle = FormBorderStyle.None;

      // The handler decides on each tick what needs repainting. The 500 ms interval only bounds
      // how late a minute change or sunset shows on screen.
      timer = new Timer();
      timer.Tick+= new EventHandler(TimerEventHandler);
      timer.Interval = 500;
      timer.Start();
   }

   //////////////////////////////////////////////////////////////////////////

   protected override void OnResize(EventArgs e)
   {
      base.OnResize(e);

      ResizeControls();
   }

   //////////////////////////////////////////////////////////////////////////

   public void ResizeControls()
   {
      // The caption takes the height it asks for, which follows its fonts and caption text. The
      // grid gets the rest of the client area below it; for example, a 1080-pixel client with a
      // 90-pixel caption leaves a 990-pixel grid starting at y=90.
      int captionHeight = captionControl.GetPreferredHeight();

      captionControl.Location = new Point(0, 0);
      captionControl.Size     = new Size(this.ClientSize.Width, captionHeight);

      yahrzeitScreen.Location = new Point(0, captionHeight);
      yahrzeitScreen.Size     = new Size(this.ClientSize.Width, this.ClientSize.Height-captionHeight);
   }

   //////////////////////////////////////////////////////////////////////////

   protected override void OnClosing(System.ComponentModel.CancelEventArgs e) 
   {
      base.OnClosing(e);
      // Settings are written back when the window closes, after the base handler has run.
      settings.Save();
   }

   //////////////////////////////////////////////////////////////////////////

   protected override void OnKeyPress(KeyPressEventArgs e) 
   {
      base.OnKeyPress(e);
      // The form, the caption and the grid each forward keys to YahrzeitScreen, so the grid's
      // shortcuts work whichever of them receives the key.
      yahrzeitScreen.HandleKeyPress(e.KeyChar);
   }

   //////////////////////////////////////////////////////////////////////////

   protected override void OnKeyUp(KeyEventArgs e) 
   {
      base.OnKeyUp(e);
      yahrzeitScreen.HandleKeyUp(e);
   }

   //////////////////////////////////////////////////////////////////////////

   public void UpdateBackgroundColor() 
   {
      // Called by YahrzeitScreen after the settings dialog, so the caption picks up a changed
      // caption background color.
      this.captionControl.BackColor = settings.GetBackgroundColorCaption();
   }

   //////////////////////////////////////////////////////////////////////////

   private void TimerEventHandler(object sender, EventArgs e)
   {
      // Each tick compares the current time with the time stored on the previous tick.
      DateTime dtTodayNew = MyDateTime.Now;

      // Refresh clock every minute
      if(dtTodayNew.Minute != dtTodayOld.Minute)
         captionControl.Refresh();

      // Load new sunset time after midnight
      if(dtTodayNew.Day != dtTodayOld.Day || dtTodayNew.Month != dtTodayOld.Month || dtTodayNew.Year != dtTodayOld.Year)
      {
         // A change of day, month or year fetches that day's sunset and re-arms the one-time
         // after-sunset repaint.
         dtSunsetCurrent = AfterSunset.GetSunset(dtTodayNew);
         bRefreshDone = false;
      }

      // Stored before the sunset check so the next tick compares against this one.
      dtTodayOld = dtTodayNew;

      // Refresh after sunset has taken place
      if(dtTodayNew.CompareTo(dtSunsetCurrent)>=0 && !bRefreshDone)
      {
         // Repaints the grid once when the time reaches today's sunset. The grid takes its dates
         // from AfterSunset.GetToday, so its order and today's highlight can differ after sunset.
         // bRefreshDone blocks further repaints until the next day change resets it.
         yahrzeitScreen.Refresh();
         bRefreshDone = true;
      }
   }

   //////////////////////////////////////////////////////////////////////////

   public bool GetFreeze()
   {
      return freeze;
   }

   //////////////////////////////////////////////////////////////////////////

   public void SetFreeze(bool freeze)
   {
      this.freeze = freeze;
   }
}

//////////////////////////////////////////////////////////////////////////

public class CaptionControl : Control
{
   YahrzeitScreen yahrzeitScreen;
   Settings settings;

   /// <summary>
   /// Double buffering keeps the once-a-minute repaint from flickering.
   /// </summary>
   public CaptionControl(YahrzeitScreen yahrzeitScreen, Settings settings)
   {
      DoubleBuffered = true;
      this.yahrzeitScreen = yahrzeitScreen;
      this.settings       = settings;
   }

   //////////////////////////////////////////////////////////////////////////

   protected override void OnKeyPress(KeyPressEventArgs e) 
   {
      base.OnKeyPress(e);
      yahrzeitScreen.HandleKeyPress(e.KeyChar);
   }

   //////////////////////////////////////////////////////////////////////////

   protected override void OnKeyUp(KeyEventArgs e) 
   {
      base.OnKeyUp(e);
      yahrzeitScreen.HandleKeyUp(e);
   }

   //////////////////////////////////////////////////////////////////////////

   protected override void OnPaint(PaintEventArgs e) 
   {
      base.OnPaint(e);

      // The time is read once, so the date and time drawn in one paint agree with each other.
      DateTime dtNow = MyDateTime.Now;

      LanguageEnglish    langEnglish = new LanguageEnglish(settings);
      LanguageHebrew     langHebrew  = new LanguageHebrew();
      HebrewCalendar     hcal        = new HebrewCalendar();

      // Gregorian Date
      string gregorianDate = dtNow.Day + " " + langEnglish.GetGregorianMonthName(dtNow.Month) + " " + dtNow.Year;

      // Jewish Date
      PersonalEventDate jewishDate = AfterSunset.GetToday(dtNow);
      int jewishday   = jewishDate.day;
      int jewishmonth = jewishDate.month;
      int jewishyear  = jewishDate.year;

      // The month name lookup takes the year as well, because the Hebrew calendar's month set
      // depends on whether the year is a leap year.
      string jewishDateEnglish = jewishday + " " + langEnglish.GetJewishMonthName(jewishmonth, jewishyear, hcal) + " " + jewishyear;
      // The Hebrew line is built by FormatiereDatum from the day, the Hebrew month name and the
      // year.
      string jewishDateHebrew  = langHebrew.FormatiereDatum(jewishday, langHebrew.GetJewishMonthName(jewishmonth, jewishyear, hcal), jewishyear);

      // Time
      int hour   = dtNow.Hour;
      int minute = dtNow.Minute;

      // Minutes always get two digits, so 5 becomes 05. Hours get a leading zero only when the
      // setting asks for it.
      string minuteStr = (minute<10?"0":"")+minute;
      string hms       = settings.GetTimeFormatHourMinuteSeparator();
      string time;
      string hourLeading0;
      string hourInAmPm;
      string AmPm;

      // In 24-hour mode no AM/PM suffix is added. For example, 9:05 with leading zeroes on becomes
      // 09, then the separator from settings, then 05.
      if(settings.GetTimeFormat2412()==24)
      {
         time        = "";
         AmPm        = "";
         hourInAmPm  = Convert.ToString(hour);
         hourLeading0= (hour<10 && settings.GetTimeFormatLeadingZeroesInHours()
                        ? "0"
                        : "");
      }
      else
      {
         // Midnight and noon map to 12 rather than 0: hour 0 gives 12 AM, hour 12 gives 12 PM and
         // hour 13 gives 1 PM.
         int hourIn12H = ((hour%12)==0 ? 12 : (hour%12));
         hourInAmPm  = Convert.ToString(hourIn12H);
         hourLeading0= (hourIn12H<10 && settings.GetTimeFormatLeadingZeroesInHours() ? "0" : "");
         time        = "";
         AmPm        = (hour>=12 ? "PM" : "AM");
      }

      // time is empty in both branches, so this builds the whole string, with the suffix joined
      // directly: for example 1, the separator, 05, then PM.
      time += hourLeading0 + hourInAmPm + hms + minuteStr + AmPm;

      // Brushes and fonts
      Brush gregorianDateBrush = new SolidBrush(settings.GetGregorianDateColor());
      // Brushes are created on each paint and disposed after drawing. The fonts come from settings
      // and are not disposed in this method.
      Brush timeBrush          = new SolidBrush(settings.GetTimeColor());
      Brush jewishDateEnglishBrush= new SolidBrush(settings.GetJewishDateEnglishColor());
      Brush jewishDateHebrewBrush = new SolidBrush(settings.GetJewishDateHebrewColor());

      Font gregorianDateFont = settings.GetGregorianDateFont();
      Font timeFont          = settings.GetTimeFont();
      Font jewishDateEnglishFont= settings.GetJewishDateEnglishFont();
      Font jewishDateHebrewFont = settings.GetJewishDateHebrewFont();

      // Measure fonts
      int gregorianDateWidth  = (int) e.Graphics.MeasureString(gregorianDate, gregorianDateFont).Width;
      // Line heights are measured on a single X, so each height depends only on the font.
      // GetPreferredHeight uses the same measure, which keeps the two in step.
      int gregorianDateHeight = (int) e.Graphics.MeasureString("X", gregorianDateFont).Height;

      int timeWidth   = (int) e.Graphics.MeasureString(time, timeFont).Width;
      int timeHeight  = (int) e.Graphics.MeasureString("X", timeFont).Height;

      int jewishDateEnglishWidth  = (int) e.Graphics.MeasureString(jewishDateEnglish, jewishDateEnglishFont).Width;
      int jewishDateEnglishHeight = (int) e.Graphics.MeasureString("X", jewishDateEnglishFont).Height;

      int jewishDateHebrewWidth  = (int) e.Graphics.MeasureString(jewishDateHebrew, jewishDateHebrewFont).Width;
      int jewishDateHebrewHeight = (int) e.Graphics.MeasureString("X", jewishDateHebrewFont).Height;

      // Calculate desired height
      int gregorianDateAndTimeHeight = gregorianDateHeight+timeHeight;
      // The two left lines are centered vertically as one block. With Height 100 and line heights
      // 30 and 20, the block starts at y = 50 - 25 = 25.
      int yGregorianDateAndTime = this.Height/2-gregorianDateAndTimeHeight/2;

      // Draw Gregorian date and time in upper left corner
      e.Graphics.DrawString(gregorianDate, gregorianDateFont, gregorianDateBrush, 0,             yGregorianDateAndTime);
      e.Graphics.DrawString(time,          timeFont,          timeBrush,          0, yGregorianDateAndTime+gregorianDateHeight);

      // Draw Jewish date in upper right corner
      StringFormat sf = new StringFormat();
      // With a point origin and far alignment, each Jewish-date line ends at x = ClientSize.Width,
      // flush with the right edge.
      sf.Alignment = StringAlignment.Far; // right align!

      int jewishDateAndTimeHeight = jewishDateEnglishHeight+jewishDateHebrewHeight;
      int yJewishDateAndTime = this.Height/2-jewishDateAndTimeHeight/2;

      e.Graphics.DrawString(jewishDateEnglish, jewishDateEnglishFont, jewishDateEnglishBrush, ClientSize.Width, yJewishDateAndTime,                        sf);
      e.Graphics.DrawString(jewishDateHebrew , jewishDateHebrewFont , jewishDateHebrewBrush , ClientSize.Width, yJewishDateAndTime+jewishDateEnglishHeight, sf);
      gregorianDateBrush.Dispose();
      timeBrush.Dispose();
      jewishDateEnglishBrush.Dispose();
      jewishDateHebrewBrush.Dispose();
      sf.Dispose();

      // Widths of the left and right blocks. The caption text is drawn in the gap between them.
      int space1 = Math.Max(gregorianDateWidth, timeWidth                        );
      int space2 = Math.Max(jewishDateEnglishWidth , jewishDateHebrewWidth);

      // Draw caption text
      string captionText = settings.GetCaptionText();

      // When the caption text is null or empty, nothing is drawn in the middle.
      if(captionText != null && captionText != "")
      {
         int captionHeight = RtfNativeUtils.GetHeightOfTextSingle(e.Graphics, captionText);
         int captionLocationY = Height/2 - captionHeight/2;
         // The rectangle spans from the left block's right edge to the right block's left edge,
         // and from the centered top to the bottom. With width 1000, space1 200 and space2 250, it
         // starts at x=200 and is 550 wide.
         RtfNativeUtils.DrawTextSingle(e.Graphics, captionText, new Rectangle(space1, captionLocationY, ClientSize.Width-space1-space2, ClientSize.Height-captionLocationY), settings.GetBackgroundColorCaption());
      }
   }

   //////////////////////////////////////////////////////////////////////////

   public int GetPreferredHeight()
   {
      // Returns the tallest of the left block, the right block and the caption text, so none of
      // them is clipped.
      Font gregorianDateFont = settings.GetGregorianDateFont();
      Font timeFont          = settings.GetTimeFont();
      Font jewishDateEnglishFont= settings.GetJewishDateEnglishFont();
      Font jewishDateHebrewFont = settings.GetJewishDateHebrewFont();

      // CreateGraphics needs the control's handle. The Graphics is disposed as soon as measuring
      // is done.
      Graphics formGraphics = CreateGraphics();

      int gregorianDateHeight = (int) formGraphics.MeasureString("X", gregorianDateFont).Height;
      int timeHeight          = (int) formGraphics.MeasureString("X", timeFont).Height;
      int left                = gregorianDateHeight+timeHeight;

      int jewishDateEnglishHeight = (int) formGraphics.MeasureString("X", jewishDateEnglishFont).Height;
      int jewishDateHebrewHeight  = (int) formGraphics.MeasureString("X", jewishDateHebrewFont).Height;
      int right = jewishDateEnglishHeight+jewishDateHebrewHeight;

      // The caption text height is measured against the full primary-screen width, not against the
      // gap left between the date blocks.
      int captionTextHeight = RtfNativeUtils.GetHeightOfText(formGraphics, settings.GetCaptionText(), Screen.PrimaryScreen.Bounds.Size.Width);

      formGraphics.Dispose();

      return Math.Max(left, Math.Max(right, captionTextHeight));
   }
}

//////////////////////////////////////////////////////////////////////////

public class YahrzeitScreen : Control
{
   /// <summary>
   /// Parameterless action bound to a letter in keyActions.
   /// </summary>
   delegate void KeyActionHandler();

   /// <summary>
   /// Pairs a lower-case letter with its action. PerformKeyPressAction matches it in either case.
   /// </summary>
   private struct KeyAction
   {
      public KeyAction(char keyChar, KeyActionHandler handler)
      {
         this.keyChar = keyChar;
         this.handler = handler;
      }

      public char             keyChar;
      public KeyActionHandler handler;
   }

   Settings           settings;
   /// <summary>
   /// Source of the records. It is reloaded after the settings dialog closes.
   /// </summary>
   YahrzeitFile       yahrzeitFile;
   HebrewCalendar     hcal;
   /// <summary>
   /// Draws filled and empty cells. The same instance is handed to the settings dialog.
   /// </summary>
   Drawer             drawer;
   /// <summary>
   /// KeyAction entries, searched in insertion order.
   /// </summary>
   ArrayList          keyActions;
   /// <summary>
   /// Record under the last click that opened a popup menu. The menu item handlers read it, so it
   /// is set before the menu is shown.
   /// </summary>
   YahrzeitData       yahrzeitData;
   /// <summary>
   /// Only the most recent popup menu is kept here.
   /// </summary>
   ContextMenuStrip   menuStrip;

   public YahrzeitScreen(Settings settings)
   {
      DoubleBuffered = true;

      this.settings  = settings;
      this.drawer    = new Drawer(this.settings);
      BackColor      = settings.GetBackgroundColorCells();
      yahrzeitFile   = new YahrzeitFile();
      hcal           = new HebrewCalendar();
      keyActions     = new ArrayList();

      // Letter shortcuts: s opens the settings dialog, r flips the display direction and f toggles
      // freeze. They fire from HandleKeyUp, not from key-press events.
      keyActions.Add(new KeyAction('s', new KeyActionHandler(this.DisplaySettings)));
      keyActions.Add(new KeyAction('r', new KeyActionHandler(this.ToggleDisplayDirection)));
      keyActions.Add(new KeyAction('f', new KeyActionHandler(this.ToggleFreeze)));
   }

   //////////////////////////////////////////////////////////////////////////

   private void ToggleFreeze()
   {
      // Assumes the parent is the MainScreen. Freezing hides the cursor and unfreezing shows it
      // again, before the new flag is stored.
      MainScreen mainScreen = (MainScreen) Parent;

      bool freeze = !mainScreen.GetFreeze();

      if(freeze)
         Cursor.Hide();
      else
         Cursor.Show();

      mainScreen.SetFreeze(freeze);
   }

   //////////////////////////////////////////////////////////////////////////
   
   private void DebugDateTimeNow()
   {
      Console.WriteLine(MyDateTime.Now);
   }

   //////////////////////////////////////////////////////////////////////////

   private void HandleDebugKeys(char ch)
   {
      // Key-press debug keys, in either case: d prints the current MyDateTime to the console, and
      // t opens MyDateTime's dialog.
      if(ch=='D' || ch=='d')
      {
         DebugDateTimeNow();
      }
      else
      if(ch=='T' || ch=='t')
      {
         MyDateTime.Dialog();
      }
   }

   //////////////////////////////////////////////////////////////////////////

   public void PerformKeyPressAction(char ch)
   {
      // Compares both the upper- and lower-case form of ch with each entry, so the 'S' produced by
      // HandleKeyUp matches the 's' entry. Only the first matching entry runs.
      foreach(KeyAction ka in keyActions)
      {
         if(ka.keyChar == Char.ToUpper(ch)
         || ka.keyChar == Char.ToLower(ch))
         {
            ka.handler();
            break;
         }
      }
   }

   //////////////////////////////////////////////////////////////////////////

   protected override void OnKeyPress(KeyPressEventArgs e) 
   {
      base.OnKeyPress(e);
      HandleKeyPress(e.KeyChar);
   }

   //////////////////////////////////////////////////////////////////////////

   protected override void OnKeyUp(KeyEventArgs e) 
   {
      base.OnKeyUp(e);
      HandleKeyUp(e);
   }

   //////////////////////////////////////////////////////////////////////////

   public void HandleKeyPress(char ch) 
   {
      HandleDebugKeys(ch);
   }

   //////////////////////////////////////////////////////////////////////////

   public void HandleKeyUp(KeyEventArgs e) 
   {
      // F1 hands help.html, resolved by FullFileName, to Process.Start when it exists. Otherwise
      // it reports the full path in an error box.
      if(e.KeyCode == Keys.F1)
      {
         string filename = FullFileName.Get("help.html");

         if(File.Exists(filename))
            Process.Start(filename);

         else
         {
            MessageBox.Show(filename + " could not be found", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
         }
      }

      if(e.KeyCode>= Keys.A && e.KeyCode <= Keys.Z)
      {
         // Letter key codes are consecutive, so the offset from Keys.A gives the upper-case
         // letter; for example, Keys.F gives 'A' + 5 = 'F'.
         PerformKeyPressAction(Convert.ToChar('A'+(((int) e.KeyCode) - ((int) Keys.A))));
      }
   }

   //////////////////////////////////////////////////////////////////////////

   private void DisplaySettings()
   {
      bool firstRow,lastRow,firstCol,lastCol;

      // All cells share one size, so the first cell's size is the cell size of the current grid.
      // That size is passed to the settings dialog.
      Rectangle rect = GetCellDimensions(0, out firstRow, out lastRow, out firstCol, out lastCol);

      Size cellDimensions = new Size(rect.Width, rect.Height);

      EventsForm form = new EventsForm(yahrzeitFile, cellDimensions, drawer, settings);

      MainScreen mainScreen = (MainScreen) this.Parent;

      // While frozen the cursor is hidden, so it is shown for the modal dialog and hidden again
      // afterwards.
      if(mainScreen.GetFreeze())
         Cursor.Show();

      form.ShowDialog();

      if(mainScreen.GetFreeze())
         Cursor.Hide();

      // The dialog may have changed the records, colors, fonts or caption text. So the file is
      // reloaded, colors and layout are reapplied and everything is repainted. Focus then returns
      // key input to the grid.
      yahrzeitFile.Reload();

      BackColor = settings.GetBackgroundColorCells();

      ((MainScreen) Parent).UpdateBackgroundColor();
      ((MainScreen) Parent).ResizeControls();

      Parent.Refresh();
      Focus();
   }

   //////////////////////////////////////////////////////////////////////////

   private void ToggleDisplayDirection()
   {
      if(settings.GetDisplayDirection() == DisplayDirection.LeftToRight)
            settings.SetDisplayDirection(DisplayDirection.RightToLeft);
         else
            settings.SetDisplayDirection(DisplayDirection.LeftToRight);

      // Repaints so the cells are laid out again in the new direction.
      Refresh();
   }

   //////////////////////////////////////////////////////////////////////////

   private ArrayList GetYahrzeitListSorted()
   {
      // Each record's next yahrzeit date is computed from today's Jewish date. Sort then orders
      // the pairs through YahrzeitDataSort.CompareTo, soonest date first.
      PersonalEventDate dateToday = AfterSunset.GetToday();

      ArrayList yahrzeitListSorted = new ArrayList();

      ArrayList yahrzeitList = yahrzeitFile.GetYahrzeitList();

      foreach(YahrzeitData yahrzeitData in yahrzeitList)
      {
         PersonalEventDate date = GetNextYahrzeitDate(yahrzeitData, dateToday);

         yahrzeitListSorted.Add(new YahrzeitDataSort(yahrzeitData, date));
      }

      yahrzeitListSorted.Sort();

      return yahrzeitListSorted;
   }

   //////////////////////////////////////////////////////////////////////////

   private int GetCountRows()
   {
      return settings.GetCountRows();
   }

   //////////////////////////////////////////////////////////////////////////

   private int GetCountCols()
   {
      return settings.GetCountCols();
   }

   //////////////////////////////////////////////////////////////////////////

   private Rectangle GetCellDimensions(int index, out bool firstRow, out bool lastRow, out bool firstCol, out bool lastCol)
   {
      int countRows = GetCountRows();
      int countCols = GetCountCols();

      // An index beyond the grid gives an empty rectangle with all flags false. Callers stop when
      // rect.IsEmpty is true.
      if(index >= countRows * countCols)
      {
         firstRow = firstCol = lastRow = lastCol = false;
         return new Rectangle(0,0,0,0);
      }

      // One pixel is held back on each axis, so the grid's far edges end inside the control.
      int pixelsX = Width -1;
      int pixelsY = Height-1;

      // Cells share one size. The usable area is divided evenly, and the leftover pixels are split
      // on both sides to center the grid.
      int cellWidth  = pixelsX/countCols;
      int cellHeight = pixelsY/countRows;

      int size   = cellWidth * countCols;
      int height = cellHeight* countRows;

      // For example, Width 1027 with 4 columns gives pixelsX 1026, cellWidth 256, size 1024 and x
      // = 513 - 512 = 1.
      int x      = pixelsX/2-size/2;
      int y      = pixelsY/2-height/2;

      // Indexes fill row by row: with 4 columns, index 5 is row 1, column 1.
      int row    = index/countCols;
      int col    = index%countCols;

      firstRow   = (row==0);
      lastRow    = (row==countRows-1);

      // In right-to-left mode, column 0 is drawn rightmost. The flags therefore describe the
      // cell's position on screen: the last logical column is the left edge and gets firstCol.
      if(settings.GetDisplayDirection() == DisplayDirection.LeftToRight)
      {
         firstCol   = (col==0);
         lastCol    = (col==countCols-1);
      }
      else
      {
         firstCol   = (col==countCols-1);
         lastCol    = (col==0);
      }

      int xCell;

      // Right-to-left mirrors the column. With x 1, cellWidth 256 and 4 columns, column 1 starts
      // at 257 left-to-right but at 1 + 2*256 = 513 right-to-left.
      if(settings.GetDisplayDirection() == DisplayDirection.LeftToRight)
         xCell = x + col*cellWidth;
      else
         xCell = x + (countCols-1-col)*cellWidth;

      Rectangle rect = new Rectangle(new Point(xCell, y + row*cellHeight), new Size(cellWidth,cellHeight));

      return rect;
   }

   //////////////////////////////////////////////////////////////////////////

   protected override void OnPaint(PaintEventArgs e) 
   {
      base.OnPaint(e);

      // Today's date is read once here for highlighting. GetYahrzeitListSorted reads today again
      // on its own.
      PersonalEventDate dateToday = AfterSunset.GetToday();

      ArrayList yahrzeitListSorted = GetYahrzeitListSorted();

      // Print cells containing yahrzeit
      int i;
      // Records fill the cells in sorted order. When there are more records than cells, the loop
      // breaks and the rest are not drawn.
      for(i=0; i<yahrzeitListSorted.Count; i++)
      {
         bool firstRow,lastRow,firstCol,lastCol;

         Rectangle rect = GetCellDimensions(i, out firstRow, out lastRow, out firstCol, out lastCol);

         if(rect.IsEmpty)
            break;

         YahrzeitDataSort yds = (YahrzeitDataSort) yahrzeitListSorted[i];

         // A record is highlighted when its next yahrzeit falls on today. GetNextYahrzeitDate
         // keeps today's date instead of moving it to next year, so such a record can be
         // highlighted.
         bool highlight = yds.date.Equals(dateToday);

         drawer.DrawRecord(e.Graphics, rect, yds.yahrzeitData, highlight, firstRow, lastRow, firstCol, lastCol, settings.GetBackgroundColorCells());
      }

      // Print remaining empty cells
      for(i=yahrzeitListSorted.Count; i<GetCountRows()*GetCountCols(); i++)
      {
         bool firstRow,lastRow,firstCol,lastCol;

         // Cells left over get only a border. The loop starts at the record count, so it does not
         // run when the records fill the grid.
         Rectangle rect = GetCellDimensions(i, out firstRow, out lastRow, out firstCol, out lastCol);
         if(rect.IsEmpty)
            return;

         drawer.DrawRecordBorder(e.Graphics, rect, firstRow, lastRow, firstCol, lastCol);
      }
   }

   //////////////////////////////////////////////////////////////////////////

   protected override void OnMouseClick(MouseEventArgs e)
   {
      base.OnMouseClick(e);

      // Only allow showing popup menu if freeze is not active!
      if(((MainScreen) Parent).GetFreeze())
         return;

      // The sorted list is rebuilt so its indexes match the cells as painted.
      ArrayList yahrzeitListSorted = GetYahrzeitListSorted();

      for(int i=0; i<yahrzeitListSorted.Count; i++)
      {
         bool firstRow,lastRow,firstCol,lastCol;

         Rectangle rect = GetCellDimensions(i, out firstRow, out lastRow, out firstCol, out lastCol);
         if(rect.IsEmpty)
            return;

         // Only a record with at least one non-empty HTML path gets a menu, and each path adds its
         // own item.
         if(rect.Contains(e.Location))
         {
            // Stored in the field because the menu item handlers run later and read the record
            // from there.
            yahrzeitData = ((YahrzeitDataSort) yahrzeitListSorted[i]).yahrzeitData;

            bool hasHtmlPerson   = (yahrzeitData.htmlPerson   != null && yahrzeitData.htmlPerson   != "");
            bool hasHtmlRelatives= (yahrzeitData.htmlRelatives!= null && yahrzeitData.htmlRelatives!= "");

            if(hasHtmlPerson || hasHtmlRelatives)
            {
               // The menu of the click before is closed by now; only the newest one is kept.
               if(menuStrip != null)
                  menuStrip.Dispose();
               menuStrip = new ContextMenuStrip();

               if(hasHtmlPerson)
                  menuStrip.Items.Add(new ToolStripMenuItem("More info about person...", null, new EventHandler(menuItemPersonClicked)));

               if(hasHtmlRelatives)
                  menuStrip.Items.Add(new ToolStripMenuItem("More info about relatives...", null, new EventHandler(menuItemRelativesClicked)));

               // The menu opens at the click point and extends down and to the right.
               menuStrip.Show(this, e.Location, ToolStripDropDownDirection.BelowRight);
            }
         }
      }
   }

   //////////////////////////////////////////////////////////////////////////

   private void menuItemPersonClicked(object sender, EventArgs e)
   {
      ViewHTML(yahrzeitData.htmlPerson);
   }

   //////////////////////////////////////////////////////////////////////////

   private void menuItemRelativesClicked(object sender, EventArgs e)
   {
      ViewHTML(yahrzeitData.htmlRelatives);
   }

   //////////////////////////////////////////////////////////////////////////

   private void ViewHTML(string html)
   {
      // The viewer is modal. It is disposed explicitly because a form shown with ShowDialog is not
      // disposed when it closes.
      HTMLViewer viewer = new HTMLViewer(html);
      viewer.ShowDialog();
      viewer.Dispose();
   }

   //////////////////////////////////////////////////////////////////////////

   private PersonalEventDate GetNextYahrzeitDate(YahrzeitData yahrzeitData, PersonalEventDate dateToday)
   {
      // dateYahrzeit starts zeroed so its fields can be filled through out parameters.
      PersonalEventDate dateYahrzeit = default(PersonalEventDate);

      AfterSunset.ConvertYahrzeitData(yahrzeitData, out dateYahrzeit.day, out dateYahrzeit.month, out dateYahrzeit.year);
      
      // The yahrzeit is first computed for today's Jewish year; if that date is before today, next
      // year's date is used. A date equal to today is kept, so it still counts as upcoming.
      PersonalEventDate thisYear = PersonalEvents.Calculate(dateYahrzeit, PersonalEventType.Yahrzeit, dateToday.year);
      
      if(thisYear.CompareTo(dateToday)<0)
         return PersonalEvents.Calculate(dateYahrzeit, PersonalEventType.Yahrzeit, dateToday.year+1);
      else
         return thisYear;
   }
}

//////////////////////////////////////////////////////////////////////////

public struct YahrzeitDataSort : IComparable
{
   /// <summary>
   /// Pairs a record with its next yahrzeit date so the pairs can be sorted by date.
   /// </summary>
   public YahrzeitDataSort(YahrzeitData yahrzeitData, PersonalEventDate date)
   {
      this.yahrzeitData = yahrzeitData;
      this.date         = date;
   }

   public YahrzeitData    yahrzeitData;
   public PersonalEventDate date;

   //////////////////////////////////////////////////////////////////////////

   public int CompareTo(object o) 
   {
      // The argument is cast without a check, so comparing with anything other than a
      // YahrzeitDataSort throws.
      YahrzeitDataSort yds = (YahrzeitDataSort) o;

      HebrewCalendar hcal      = new HebrewCalendar();
      // Both dates become DateTime values through HebrewCalendar. The comparison therefore rests
      // on the actual day each one denotes.
      DateTime       dtThis    = new DateTime(date   .year, date   .month, date   .day, hcal);
      DateTime       dtOther   = new DateTime(yds.date.year, yds.date.month, yds.date.day, hcal);

      return dtThis.CompareTo(dtOther);
   }
}

//////////////////////////////////////////////////////////////////////////

public class HTMLViewer : Form
{
   WebBrowser webBrowser;
   Button     buttonClose;

   /// <summary>
   /// filename must form an absolute URI, such as a full file path, or the Uri constructor throws.
   /// The form is borderless and sized to the primary screen.
   /// </summary>
   public HTMLViewer(string filename)
   {
      FormBorderStyle = FormBorderStyle.None;

      webBrowser = new WebBrowser();
      webBrowser.Url = new Uri(filename);
      this.Controls.Add(webBrowser);

      buttonClose = new Button();
      buttonClose.Text = "Close";
      buttonClose.Font = new Font("Arial", 16.0f);
      buttonClose.Click += new EventHandler(ButtonCloseHandler);
      buttonClose.AutoSize = true;
      this.Controls.Add(buttonClose);

      Size = Screen.PrimaryScreen.Bounds.Size;
   }

   protected override void OnResize(EventArgs e)
   {
      base.OnResize(e);

      // The Close button is pinned to the top-right corner, and the browser fills the area below
      // the button's height.
      buttonClose.Location = new Point(ClientSize.Width-buttonClose.Width,0);
      webBrowser.Location  = new Point(0,                    buttonClose.Height);
      webBrowser.Size      = new Size(ClientSize.Width, ClientSize.Height - buttonClose.Height);
   }

   private void ButtonCloseHandler(Object sender, EventArgs e)
   {
      // Setting DialogResult closes the form when it is shown modally.
      this.DialogResult = DialogResult.OK;
   }
}

//////////////////////////////////////////////////////////////////////////

public abstract class SettingsBase
{
   /// <summary>
   /// Name of the settings file. FullFileName resolves it to a full path on each read and write.
   /// </summary>
   private string      filename;

   protected SettingsBase(string filename)
   {
      this.filename = filename;
   }

   /// <summary>
   /// Reads the whole file, replaces the value of every line whose key equals id, appends id=value
   /// if no line matched, and writes all lines back. For example, a file holding a=1 and b=2
   /// becomes a=1 and b=3 after SaveString("b","3"); SaveString("c","4") appends c=4.
   /// </summary>
   protected void SaveString(string id, string value)
   {
      ArrayList lines = new ArrayList();

      bool found = false;

      // A missing or unreadable file leaves lines empty, so the write creates the file with only
      // this setting. Failures while writing are caught and nothing is reported.
      try
      {
         StreamReader sr = new StreamReader(FullFileName.Get(filename), System.Text.Encoding.UTF8);

         string line;
         while((line = sr.ReadLine())!=null)
         {
            // The key is the text before the first '='. A line without '=' has the whole line as
            // its key.
            string[] items = line.Split(new Char[1]{'='});

            if(items[0]==id)
            {
               lines.Add(id + "=" + value);
               found = true;
            }
            else
               lines.Add(line);
         }

         sr.Close();
      }
      catch
      {
      }

      if(!found)
         lines.Add(id + "=" + value);

      try
      {
         StreamWriter sw = new StreamWriter(FullFileName.Get(filename), false, System.Text.Encoding.UTF8);

         foreach(object o in lines)
         {
            string line = (string) o;

            sw.WriteLine(line);
         }

         sw.Close();
      }
      catch
      {
      }
   }


   /// <summary>
   /// Returns the value of the first line whose key matches id. It returns defaultValue when the
   /// file is missing or no line matches.
   /// </summary>
   protected string LoadString(string id, string defaultValue)
   {
      try
      {
         StreamReader sr = new StreamReader(FullFileName.Get(filename));

         string line;
         while((line = sr.ReadLine())!=null)
         {
            // Splitting into at most two parts keeps any further '=' in the value, so caption=a=b
            // yields a=b.
            string[] items = line.Split(new Char[1]{'='}, 2);

            if(items[0]==id)
            {
               sr.Close();
               // A matching line without '=' has no items[1]. The exception is caught and
               // defaultValue is returned.
               return items[1];
            }
         }

         sr.Close();
      }
      catch
      {
      }

      return defaultValue;
   }

   /// <summary>
   /// The value is escaped first so it stays on one line of the file; see encode.
   /// </summary>
   protected void SaveEncodedString(string id, string value)
   {
      SaveString(id, encode(value));
   }

   protected string LoadEncodedString(string id, string defaultValue)
   {
      // The default is encoded first, so decoding gives it back unchanged when the key is absent.
      return decode(LoadString(id, encode(defaultValue)));
   }

   protected void SaveColor(string id, Color color)
   {
      SaveString(id, ColorToString(color));
   }

   protected Color LoadColor(string id, Color defaultValue)
   {
      // The default goes through ColorToString, so an absent key is parsed on the same path as a
      // stored value.
      return StringToColor(LoadString(id, ColorToString(defaultValue)));
   }

   private string ColorToString(Color color)
   {
      // Stored as R/G/B/A; for example, opaque red is 255/0/0/255.
      return color.R + "/" + color.G + "/" + color.B + "/" + color.A;
   }

   private Color StringToColor(string str)
   {
      string[] parts = str.Split(new Char[1]{'/'});
      // Reorders the parts for Color.FromArgb, which takes alpha first: 255/0/0/255 becomes
      // FromArgb(255, 255, 0, 0).
      return Color.FromArgb(Convert.ToInt32(parts[3]), Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2]));
   }

   protected void SaveFont(string id, Font font)
   {
      // Stored as semicolon-separated name:value pairs, for example
      // name:Arial;size:12;bold:Y;italic:N;underline:N;strikeout:N. The size is written in the
      // current culture's number format.
      SaveString(id, "name:" + font.Name + ";"
                   + "size:" + font.SizeInPoints + ";"
                   + "bold:" + ((font.Style & FontStyle.Bold     )!=0 ? "Y" : "N") + ";"
                   + "italic:" + ((font.Style & FontStyle.Italic   )!=0 ? "Y" : "N") + ";"
                   + "underline:" + ((font.Style & FontStyle.Underline)!=0 ? "Y" : "N") + ";"
                   + "strikeout:" + ((font.Style & FontStyle.Strikeout)!=0 ? "Y" : "N"));
   }

   protected Font LoadFont(string id, Font defaultValue)
   {
      // An absent key yields the empty string, and defaultValue is returned unchanged. Otherwise a
      // new Font is built from the pairs: unknown keys are skipped and a missing size stays 0.
      string s  = LoadString(id, "");
      if(s != "")
      {
         string name = "";
         float  size = 0;
         FontStyle style = FontStyle.Regular;

         string[] fontCharacteristics = s.Split(new char[] {';'});
         foreach(string fontCharacteristic in fontCharacteristics)
         {
            // Each pair is split at ':'. A style flag is added only when its value is exactly Y.
            string[] split = fontCharacteristic.Split(new char[] {':'});
            if(split[0]=="name")
            {
               name = split[1];
            }
            else
            if(split[0]=="size")
            {
               // Convert.ToSingle reads with the current culture, the same format SaveFont used to
               // write the number.
               size = Convert.ToSingle(split[1]);
            }
            else
            if(split[0]=="bold")
            {
               if(split[1]=="Y")
                  style |= FontStyle.Bold;
            }
            else
            if(split[0]=="italic")
            {
               if(split[1]=="Y")
                  style |= FontStyle.Italic;
            }
            else
            if(split[0]=="underline")
            {
               if(split[1]=="Y")
                  style |= FontStyle.Underline;
            }
            else
            if(split[0]=="strikeout")
            {
               if(split[1]=="Y")
                  style |= FontStyle.Strikeout;
            }
         }

         return new Font(name, size, style);
      }

      return defaultValue;
   }

   protected void SaveInt(string id, int value)
   {
      SaveString(id, Convert.ToString(value));
   }

   protected int LoadInt(string id, int defaultValue)
   {
      try
      {
         // A stored value that is not a valid Int32 falls back to defaultValue through the catch.
         return Convert.ToInt32(LoadString(id, Convert.ToString(defaultValue)));
      }
      catch
      {
         return defaultValue;
      }
   }

   protected void SaveBool(string id, bool value)
   {
      SaveString(id, value ? "Y" : "N");
   }

   protected bool LoadBool(string id, bool defaultValue)
   {
      string defaultValueStr;

      // An absent key yields the default as Y or N. Only the exact string Y reads as true, so N, y
      // or anything else reads as false.
      if(defaultValue)
         defaultValueStr = "Y";
      else
         defaultValueStr = "N";

      try
      {
         string s = LoadString(id, defaultValueStr);
         if(s=="Y")
            return true;

         return false;
      }
      catch
      {
         return defaultValue;
      }
   }

   /// <summary>
   /// Escapes %, CR, LF and ';' as % followed by two hex digits of the character code. For example,
   /// a;b becomes a%3Bb and a CR LF line break becomes %0D%0A. Escaping % itself keeps decoding
   /// unambiguous.
   /// </summary>
   private string encode(string text)
   {
      StringBuilder sb = new StringBuilder();

      for(int i = 0; i < text.Length; i++)
      {
         // All four escaped characters are below 0x100, so two hex digits always suffice.
         if(text[i] == '%'
         || text[i] == '\r'
         || text[i] == '\n'
         || text[i] == ';')
            sb.Append("%" + ((int) text[i]).ToString("X2"));
         else
            sb.Append(text[i]);
      }

      return sb.ToString();
   }

   private string decode(string text)
   {
      StringBuilder sb = new StringBuilder();

      for(int i = 0; i < text.Length; i++)
      {
         // Each % takes the next two characters as a hex code. i is advanced by 2 so that the
         // loop's own increment moves past them.
         if(text[i] == '%')
         {
            sb.Append((char) Convert.ToInt32(text.Substring(i+1,2), 16));
            i+=2;
         }
         else
            sb.Append(text[i]);
      }

      return sb.ToString();
   }
}
