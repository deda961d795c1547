/*
 * Holds display options and moves them between memory and the store reached through SettingsBase.
 * The options are text direction, caption and cell background colors, a language choice for Jewish
 * and for Gregorian text, the caption text, border color, time formatting, a font and color for
 * four kinds of text, and row and column counts. The constructor sets built-in defaults. Load
 * replaces every field by key, passing the same defaults as fallbacks, and Save writes every field
 * under those same keys, so a key or stored code changed on one side must change on the other.
 * Between those calls, callers read and replace values through getter and setter pairs, none of
 * which check their input.
 */
using System.Drawing;

namespace Yahrzeit
{
    public class Settings : SettingsBase
    {
        /// <summary>
        /// Default caption as an RTF document string with backslashes escaped for C#. It is the
        /// constructor default and Load's fallback, and it is written through the encoded-string
        /// helper rather than the plain one.
        /// </summary>
        private const string CAPTIONTEXT_DEFAULT = "{\\rtf1\\fbidis\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 Times New Roman;}{\\f1\\fnil\\fcharset2 Wingdings;}{\\f2\\fnil\\fcharset177 Times New Roman;}}\n{\\colortbl ;\\red0\\green0\\blue255;}\n\\viewkind4\\uc1\\pard\\ltrpar\\sa200\\sl276\\slmult1\\qc\\cf1\\lang1037\\f0\\fs96    \\lang1031 IN MEMORIAM  \\f1 Y\\f0   \\lang1037\\f2\\rtlch\\fs104\\'ec\\'e6\\'eb\\'f8 \\'f2\\'e5\\'ec\\'ed\\par\n}\n";

        /// <summary>
        /// Each field below gets a default in the constructor, a fallback in Load and a key in
        /// Save; a new field needs all three to survive a save and reload.
        /// </summary>
        private DisplayDirection displayDirection;
        private Color backgroundColorCaption;
        private Color backgroundColorCells;
        private LanguageCode jewishLanguage;
        private LanguageCode gregorianLanguage;
        private string captionText;
        private Color boxBorderColor;
        private bool timeFormatLeadingZeroesInHours;
        /// <summary>
        /// Text placed between hours and minutes, ":" by default; stored and saved as a plain
        /// string of any length, empty included.
        /// </summary>
        private string timeFormatHourMinuteSeparator;
        /// <summary>
        /// Stored as a plain int, 24 by default; setter, Load and Save pass any value through
        /// unchanged.
        /// </summary>
        private int timeFormat2412;
        private Font gregorianDateFont;
        private Color gregorianDateColor;
        private Font timeFont;
        private Color timeColor;
        private Font jewishDateEnglishFont;
        private Color jewishDateEnglishColor;
        private Font jewishDateHebrewFont;
        private Color jewishDateHebrewColor;
        private int countRows;
        private int countCols;

        /// <summary>
        /// The in-memory defaults are the same as Load's fallbacks.
        /// </summary>
        public Settings() : base("yahrzeit-settings")
        {
            // These values must stay in step with the fallbacks in Load, or a key missing from the
            // store would give a different result from a fresh object.
            displayDirection = DisplayDirection.LeftToRight;
            backgroundColorCaption = Color.FromArgb(146, 146, 146);
            backgroundColorCells = Color.Black;
            jewishLanguage = LanguageCode.English;
            gregorianLanguage = LanguageCode.English;
            captionText = CAPTIONTEXT_DEFAULT;
            boxBorderColor = Color.White;
            timeFormatLeadingZeroesInHours = true;
            timeFormatHourMinuteSeparator = ":";
            timeFormat2412 = 24;
            gregorianDateFont = new Font("Times New Roman", 16f);
            gregorianDateColor = Color.Black;
            timeFont = new Font("Times New Roman", 16f);
            timeColor = Color.Black;
            jewishDateEnglishFont = new Font("Times New Roman", 16f);
            jewishDateEnglishColor = Color.Black;
            jewishDateHebrewFont = new Font("Times New Roman", 16f);
            jewishDateHebrewColor = Color.Black;
            // Chained assignment: both counts start at 6, matching the CountRows and CountCols
            // fallbacks in Load.
            countRows = countCols = 6;
        }

        /// <summary>
        /// Always returns white; no field or setter affects it, and Load and Save do not touch it.
        /// </summary>
        public Color GetRectangleColor()
        {
            return Color.White;
        }

        /// <summary>
        /// Also a fixed white, separate from the per-text colors stored below.
        /// </summary>
        public Color GetTextColor()
        {
            return Color.White;
        }

        public DisplayDirection GetDisplayDirection()
        {
            return displayDirection;
        }

        public void SetDisplayDirection(DisplayDirection displayDirection)
        {
            this.displayDirection = displayDirection;
        }

        public Color GetBackgroundColorCaption()
        {
            return backgroundColorCaption;
        }

        public void SetBackgroundColorCaption(Color backgroundColorCaption)
        {
            this.backgroundColorCaption = backgroundColorCaption;
        }

        public Color GetBackgroundColorCells()
        {
            return backgroundColorCells;
        }

        public void SetBackgroundColorCells(Color backgroundColorCells)
        {
            this.backgroundColorCells = backgroundColorCells;
        }

        public LanguageCode GetJewishLanguage()
        {
            return jewishLanguage;
        }

        public void SetJewishLanguage(LanguageCode jewishLanguage)
        {
            this.jewishLanguage = jewishLanguage;
        }

        public LanguageCode GetGregorianLanguage()
        {
            return gregorianLanguage;
        }

        public void SetGregorianLanguage(LanguageCode gregorianLanguage)
        {
            this.gregorianLanguage = gregorianLanguage;
        }

        public string GetCaptionText()
        {
            return captionText;
        }

        /// <summary>
        /// The caption is RTF markup rather than plain text; Save writes it with SaveEncodedString.
        /// </summary>
        public void SetCaptionText(string captionText)
        {
            this.captionText = captionText;
        }

        public Color GetBoxBorderColor()
        {
            return boxBorderColor;
        }

        public void SetBoxBorderColor(Color boxBorderColor)
        {
            this.boxBorderColor = boxBorderColor;
        }

        public bool GetTimeFormatLeadingZeroesInHours()
        {
            return timeFormatLeadingZeroesInHours;
        }

        public void SetTimeFormatLeadingZeroesInHours(bool timeFormatLeadingZeroesInHours)
        {
            this.timeFormatLeadingZeroesInHours = timeFormatLeadingZeroesInHours;
        }

        public string GetTimeFormatHourMinuteSeparator()
        {
            return timeFormatHourMinuteSeparator;
        }

        public void SetTimeFormatHourMinuteSeparator(string timeFormatHourMinuteSeparator)
        {
            this.timeFormatHourMinuteSeparator = timeFormatHourMinuteSeparator;
        }

        public int GetTimeFormat2412()
        {
            return timeFormat2412;
        }

        public void SetTimeFormat2412(int timeFormat2412)
        {
            this.timeFormat2412 = timeFormat2412;
        }

        public Font GetGregorianDateFont()
        {
            return gregorianDateFont;
        }

        public void SetGregorianDateFont(Font gregorianDateFont)
        {
            this.gregorianDateFont = gregorianDateFont;
        }

        public Color GetGregorianDateColor()
        {
            return gregorianDateColor;
        }

        public void SetGregorianDateColor(Color gregorianDateColor)
        {
            this.gregorianDateColor = gregorianDateColor;
        }

        public Font GetTimeFont()
        {
            return timeFont;
        }

        public void SetTimeFont(Font timeFont)
        {
            this.timeFont = timeFont;
        }

        public Color GetTimeColor()
        {
            return timeColor;
        }

        public void SetTimeColor(Color timeColor)
        {
            this.timeColor = timeColor;
        }

        public Font GetJewishDateEnglishFont()
        {
            return jewishDateEnglishFont;
        }

        public void SetJewishDateEnglishFont(Font jewishDateEnglishFont)
        {
            this.jewishDateEnglishFont = jewishDateEnglishFont;
        }

        public Color GetJewishDateEnglishColor()
        {
            return jewishDateEnglishColor;
        }

        public void SetJewishDateEnglishColor(Color jewishDateEnglishColor)
        {
            this.jewishDateEnglishColor = jewishDateEnglishColor;
        }

        public Font GetJewishDateHebrewFont()
        {
            return jewishDateHebrewFont;
        }

        public void SetJewishDateHebrewFont(Font jewishDateHebrewFont)
        {
            this.jewishDateHebrewFont = jewishDateHebrewFont;
        }

        public Color GetJewishDateHebrewColor()
        {
            return jewishDateHebrewColor;
        }

        public void SetJewishDateHebrewColor(Color jewishDateHebrewColor)
        {
            this.jewishDateHebrewColor = jewishDateHebrewColor;
        }

        public int GetCountRows()
        {
            return countRows;
        }

        public int GetCountCols()
        {
            return countCols;
        }

        /// <summary>
        /// Rows and columns can only be set together. There is no range check, so zero or negative
        /// counts are kept and saved as given.
        /// </summary>
        public void SetCountRowsCols(int countRows, int countCols)
        {
            this.countRows = countRows;
            this.countCols = countCols;
        }

        /// <summary>
        /// Overwrites every field from the store, so setter changes not yet saved are discarded;
        /// each helper receives the constructor's default as its fallback.
        /// </summary>
        public void Load()
        {
            // Exactly "LR" gives LeftToRight, and every other stored value gives RightToLeft,
            // including "RL" or an unexpected string.
            string value = LoadString("DisplayDirection", "LR");
            if (value == "LR")
                displayDirection = DisplayDirection.LeftToRight;
            else
                displayDirection = DisplayDirection.RightToLeft;

            backgroundColorCaption = LoadColor("BackgroundColorCaption", Color.FromArgb(146, 146, 146));
            backgroundColorCells = LoadColor("BackgroundColorCells", Color.Black);

            // Only the exact string "USER" selects Userdefined, and any other value falls back to
            // English; the Gregorian language below follows the same rule.
            value = LoadString("JewishLanguage", "EN");
            if (value == "USER")
                jewishLanguage = LanguageCode.Userdefined;
            else
                jewishLanguage = LanguageCode.English;

            value = LoadString("GregorianLanguage", "EN");
            if (value == "USER")
                gregorianLanguage = LanguageCode.Userdefined;
            else
                gregorianLanguage = LanguageCode.English;

            // Read with LoadEncodedString to pair with SaveEncodedString in Save, since the
            // caption is written through that helper and not through SaveString.
            captionText = LoadEncodedString("CaptionText", CAPTIONTEXT_DEFAULT);
            boxBorderColor = LoadColor("BoxBorderColor", Color.White);
            timeFormatLeadingZeroesInHours = LoadBool("TimeFormatLeadingZeroesInHours", true);
            timeFormatHourMinuteSeparator = LoadString("TimeFormatHourMinuteSeparator", ":");
            timeFormat2412 = LoadInt("TimeFormat2412", 24);
            // Each font fallback is a new Times New Roman 16-point Font, created on every Load
            // call whether or not the key is present.
            gregorianDateFont = LoadFont("GregorianDateFont", new Font("Times New Roman", 16f));
            gregorianDateColor = LoadColor("GregorianDateColor", Color.Black);
            timeFont = LoadFont("TimeFont", new Font("Times New Roman", 16f));
            timeColor = LoadColor("TimeColor", Color.Black);
            jewishDateEnglishFont = LoadFont("JewishDateEnglishFont", new Font("Times New Roman", 16f));
            jewishDateEnglishColor = LoadColor("JewishDateEnglishColor", Color.Black);
            jewishDateHebrewFont = LoadFont("JewishDateHebrewFont", new Font("Times New Roman", 16f));
            jewishDateHebrewColor = LoadColor("JewishDateHebrewColor", Color.Black);
            // Columns are read before rows, mirroring Save; the two keys are independent, so the
            // order does not change the result.
            countCols = LoadInt("CountCols", 6);
            countRows = LoadInt("CountRows", 6);
        }

        /// <summary>
        /// Writes every field under the key that Load reads. Enums are reduced to the same short
        /// codes Load parses, so direction and language come back unchanged after a round trip.
        /// </summary>
        public void Save()
        {
            SaveString("DisplayDirection", displayDirection == DisplayDirection.LeftToRight ? "LR" : "RL");
            SaveColor("BackgroundColorCaption", backgroundColorCaption);
            SaveColor("BackgroundColorCells", backgroundColorCells);

            // Userdefined becomes "USER" and every other language value becomes "EN", which Load
            // maps back to English; value is reset to "EN" before the Gregorian language is
            // encoded.
            string value = "EN";
            if (jewishLanguage == LanguageCode.Userdefined)
                value = "USER";
            SaveString("JewishLanguage", value);

            value = "EN";
            if (gregorianLanguage == LanguageCode.Userdefined)
                value = "USER";
            SaveString("GregorianLanguage", value);

            SaveEncodedString("CaptionText", captionText);
            SaveColor("BoxBorderColor", boxBorderColor);
            SaveBool("TimeFormatLeadingZeroesInHours", timeFormatLeadingZeroesInHours);
            SaveString("TimeFormatHourMinuteSeparator", timeFormatHourMinuteSeparator);
            SaveInt("TimeFormat2412", timeFormat2412);
            SaveFont("GregorianDateFont", gregorianDateFont);
            SaveColor("GregorianDateColor", gregorianDateColor);
            SaveFont("TimeFont", timeFont);
            SaveColor("TimeColor", timeColor);
            SaveFont("JewishDateEnglishFont", jewishDateEnglishFont);
            SaveColor("JewishDateEnglishColor", jewishDateEnglishColor);
            SaveFont("JewishDateHebrewFont", jewishDateHebrewFont);
            SaveColor("JewishDateHebrewColor", jewishDateHebrewColor);
            // Counts are saved as given, so whatever SetCountRowsCols received, including zero or
            // negative values, is restored by the next Load.
            SaveInt("CountCols", countCols);
            SaveInt("CountRows", countRows);
        }
    }
}
