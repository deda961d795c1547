/// <summary>
/// Holds the user's Shabbat-times preferences: a location name, candle-lighting minutes, a havdalah
/// mode and an optional daylight-saving rule, each with a plain getter and setter. The constructor
/// sets defaults and then overlays values read from a UTF-8 key=value settings file. Store writes
/// the current state back to the same file in the same format, so the two must agree on key names
/// and codes. GetLocation resolves the stored name against the custom locations and then the
/// built-in '^'-delimited file, and GetDaylightSavingsTime turns the DST fields into a
/// DaylightSavingsRule.
/// </summary>
public class JewishShabbatTimesSettings {
    private string locationName;
    private int candleLightingMin;
    /// <summary>
    /// Chooses which extra havdalah fields are persisted: havdalahDeg is read and written only in
    /// the DegreesAndMinutes mode.
    /// </summary>
    private HavdalahType havdalahType;
    private int havdalahMin;
    /// <summary>
    /// Kept as text rather than a number, and nothing here checks its content; it stays null until
    /// it is set or loaded.
    /// </summary>
    private string havdalahDeg;

    /// <summary>
    /// When false, Store and GetDaylightSavingsTime ignore every dst field below, and the
    /// constructor reads none of them from the file.
    /// </summary>
    private bool considerDST;
    private DSTType dstStartType;
    private int dstStartWeekNo;
    private System.DayOfWeek dstStartWeekday;
    /// <summary>
    /// Used only by the Israel start rule; stays 0 unless it is loaded or set.
    /// </summary>
    private int dstStartDay;
    private int dstStartMonth;
    /// <summary>
    /// With the Israel end rule only dstEndWeekday is loaded, stored and passed on, so dstEndWeekNo
    /// and dstEndMonth keep their earlier values.
    /// </summary>
    private DSTType dstEndType;
    private int dstEndWeekNo;
    private System.DayOfWeek dstEndWeekday;
    private int dstEndMonth;

    /// <summary>
    /// These defaults stand whenever the file is missing or unreadable: both DST rules use the
    /// Common form with week number DaylightSavingsRule.Last and Sunday, starting in month 3 and
    /// ending in month 10.
    /// </summary>
    public JewishShabbatTimesSettings() {
        locationName = "New York, NY";
        candleLightingMin = 18;
        havdalahType = HavdalahType.Minutes;
        havdalahMin = 45;

        considerDST = true;
        dstStartType = DSTType.Common;
        dstStartWeekNo = DaylightSavingsRule.Last;
        dstStartWeekday = System.DayOfWeek.Sunday;
        dstStartMonth = 3;
        dstEndType = DSTType.Common;
        dstEndWeekNo = DaylightSavingsRule.Last;
        dstEndWeekday = System.DayOfWeek.Sunday;
        dstEndMonth = 10;

        dstEndType = DSTType.Common;

        // If the settings file exists and is valid, read it.
        try {
            // Any exception in this block (missing file, missing key, non-numeric value, unknown
            // weekday code) lands in the empty catch, so the object keeps whatever was assigned
            // before the failure: if LocationName loads but CandleLightingMin is "abc", the file's
            // location is kept and every later field stays at its default.
            System.Collections.Generic.Dictionary<string, string> settings =
                new System.Collections.Generic.Dictionary<string, string>();
            System.IO.StreamReader readFile = new System.IO.StreamReader(
                FullFileName.Get("jewishshabbattimes-settings"),
                System.Text.Encoding.UTF8);
            string line;
            while ((line = readFile.ReadLine()) != null) {
                // Splits at the first '=', so "LocationName=A=B" gives key LocationName and value
                // "A=B"; a line with no '=' makes IndexOf return -1, Substring throws and loading
                // stops there.
                int epos = line.IndexOf("=");
                string parm = line.Substring(0, epos);
                string parmVal = line.Substring(epos + 1);
                // A repeated key keeps its last value.
                settings[parm] = parmVal;
            }
            readFile.Close();
            locationName = settings["LocationName"];
            candleLightingMin = System.Convert.ToInt32(settings["CandleLightingMin"]);

            // An unrecognised code matches no case, leaving the Minutes default with 45 minutes.
            switch (settings["HavdalahType"]) {
                case "M":
                    havdalahType = HavdalahType.Minutes;
                    havdalahMin = System.Convert.ToInt32(settings["HavdalahMin"]);
                    break;
                case "DM":
                    havdalahType = HavdalahType.DegreesAndMinutes;
                    havdalahDeg = settings["HavdalahDeg"];
                    havdalahMin = System.Convert.ToInt32(settings["HavdalahMin"]);
                    break;
            }
						
            // Any value other than exactly "Y" turns DST off, and then no DST key needs to be in
            // the file.
            if (settings["ConsiderDST"] == "Y") {
                considerDST = true;

                // An unknown start type code matches no case and leaves the Common defaults in
                // place.
                switch (settings["DSTStartType"]) {
                    case "C":
                        dstStartType = DSTType.Common;
                        dstStartWeekNo = System.Convert.ToInt32(settings["DSTStartWeekNo"]);
                        dstStartWeekday = DayOfWeekLoad(settings["DSTStartWeekday"]);
                        dstStartMonth = System.Convert.ToInt32(settings["DSTStartMonth"]);
                        break;
                    case "I":
                        dstStartType = DSTType.Israel;
                        dstStartWeekNo = System.Convert.ToInt32(settings["DSTStartWeekNo"]);
                        dstStartWeekday = DayOfWeekLoad(settings["DSTStartWeekday"]);
                        dstStartDay = System.Convert.ToInt32(settings["DSTStartDay"]);
                        dstStartMonth = System.Convert.ToInt32(settings["DSTStartMonth"]);
                        break;
                }

                switch (settings["DSTEndType"]) {
                    case "C":
                        dstEndType = DSTType.Common;
                        dstEndWeekNo = System.Convert.ToInt32(settings["DSTEndWeekNo"]);
                        dstEndWeekday = DayOfWeekLoad(settings["DSTEndWeekday"]);
                        dstEndMonth = System.Convert.ToInt32(settings["DSTEndMonth"]);
                        break;
                    // The Israel end rule reads only the weekday; DSTEndWeekNo and DSTEndMonth are
                    // not looked up for it.
                    case "I":
                        dstEndType = DSTType.Israel;
                        dstEndWeekday = DayOfWeekLoad(settings["DSTEndWeekday"]);
                        break;
                }
            }
            else
                considerDST = false;
        }
        catch {
        }
    }

    /// <summary>
    /// Builds the same keys the constructor reads, writing only those for the selected havdalah
    /// mode and DST types, then replaces the file contents rather than appending.
    /// </summary>
    public void Store() {
        System.Collections.Generic.Dictionary<string, string> settings =
            new System.Collections.Generic.Dictionary<string, string>();
        settings["LocationName"] = locationName;
        settings["CandleLightingMin"] = System.Convert.ToString(candleLightingMin);
        switch (havdalahType) {
            case HavdalahType.Minutes:
                settings["HavdalahType"] = "M";
                settings["HavdalahMin"] = System.Convert.ToString(havdalahMin);
                break;
            case HavdalahType.DegreesAndMinutes:
                settings["HavdalahType"] = "DM";
                // A null havdalahDeg is written as an empty value, because concatenating null with
                // a string gives just the string, so it reloads as "" rather than null.
                settings["HavdalahDeg"] = havdalahDeg;
                settings["HavdalahMin"] = System.Convert.ToString(havdalahMin);
                break;
        }

        if (considerDST) {
            settings["ConsiderDST"] = "Y";
            switch (dstStartType) {
                case DSTType.Common:
                    settings["DSTStartType"] = "C";
                    settings["DSTStartWeekNo"] = System.Convert.ToString(dstStartWeekNo);
                    settings["DSTStartWeekday"] = DayOfWeekStore(dstStartWeekday);
                    settings["DSTStartMonth"] = System.Convert.ToString(dstStartMonth);
                    break;
                case DSTType.Israel:
                    settings["DSTStartType"] = "I";
                    settings["DSTStartWeekNo"] = System.Convert.ToString(dstStartWeekNo);
                    settings["DSTStartWeekday"] = DayOfWeekStore(dstStartWeekday);
                    settings["DSTStartDay"] = System.Convert.ToString(dstStartDay);
                    settings["DSTStartMonth"] = System.Convert.ToString(dstStartMonth);
                    break;
            }
            switch (dstEndType) {
                case DSTType.Common:
                    settings["DSTEndType"] = "C";
                    settings["DSTEndWeekNo"] = System.Convert.ToString(dstEndWeekNo);
                    settings["DSTEndWeekday"] = DayOfWeekStore(dstEndWeekday);
                    settings["DSTEndMonth"] = System.Convert.ToString(dstEndMonth);
                    break;
                case DSTType.Israel:
                    settings["DSTEndType"] = "I";
                    // As in the constructor, the Israel end rule keeps only the weekday.
                    settings["DSTEndWeekday"] = DayOfWeekStore(dstEndWeekday);
                    break;
            }
        }
        else
            settings["ConsiderDST"] = "N";

        // Exceptions from opening or writing the file are not caught here and reach the caller.
        System.IO.StreamWriter writeFile = new System.IO.StreamWriter(
            FullFileName.Get("jewishshabbattimes-settings"), false, System.Text.Encoding.UTF8);
        foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in settings) {
            // Each entry becomes one key=value line, the format the constructor splits at the
            // first '='.
            writeFile.WriteLine(kvp.Key + "=" + kvp.Value);
        }
        writeFile.Close();
    }

    public string GetLocationName() {
        return locationName;
    }

    public void SetLocationName(string locationName) {
        this.locationName = locationName;
    }

    public int GetCandleLightingMin() {
        return candleLightingMin;
    }

    public void SetCandleLightingMin(int candleLightingMin) {
        this.candleLightingMin = candleLightingMin;
    }

    public HavdalahType GetHavdalahType() {
        return havdalahType;
    }

    public void SetHavdalahType(HavdalahType havdalahType) {
        this.havdalahType = havdalahType;
    }

    public int GetHavdalahMin() {
        return havdalahMin;
    }

    public void SetHavdalahMin(int havdalahMin) {
        this.havdalahMin = havdalahMin;
    }

    public string GetHavdalahDeg() {
        return havdalahDeg;
    }

    public void SetHavdalahDeg(string havdalahDeg) {
        this.havdalahDeg = havdalahDeg;
    }

    public bool IsDSTConsidered() {
        return considerDST;
    }

    public void SetDSTConsidered(bool considerDST) {
        this.considerDST = considerDST;
    }

    public DSTType GetDSTStartType() {
        return dstStartType;
    }

    public void SetDSTStartType(DSTType dstStartType) {
        this.dstStartType = dstStartType;
    }

    public int GetDSTStartWeekNo() {
        return dstStartWeekNo;
    }

    public void SetDSTStartWeekNo(int dstStartWeekNo) {
        this.dstStartWeekNo = dstStartWeekNo;
    }

    public System.DayOfWeek GetDSTStartWeekday() {
        return dstStartWeekday;
    }

    public void SetDSTStartWeekday(System.DayOfWeek dstStartWeekday) {
        this.dstStartWeekday = dstStartWeekday;
    }

    public int GetDSTStartDay() {
        return dstStartDay;
    }

    public void SetDSTStartDay(int dstStartDay) {
        this.dstStartDay = dstStartDay;
    }

    public int GetDSTStartMonth() {
        return dstStartMonth;
    }

    public void SetDSTStartMonth(int dstStartMonth) {
        this.dstStartMonth = dstStartMonth;
    }

    public DSTType GetDSTEndType() {
        return dstEndType;
    }

    public void SetDSTEndType(DSTType dstEndType) {
        this.dstEndType = dstEndType;
    }

    public int GetDSTEndWeekNo() {
        return dstEndWeekNo;
    }

    public void SetDSTEndWeekNo(int dstEndWeekNo) {
        this.dstEndWeekNo = dstEndWeekNo;
    }

    public System.DayOfWeek GetDSTEndWeekday() {
        return dstEndWeekday;
    }

    public void SetDSTEndWeekday(System.DayOfWeek dstEndWeekday) {
        this.dstEndWeekday = dstEndWeekday;
    }

    public int GetDSTEndMonth() {
        return dstEndMonth;
    }

    public void SetDSTEndMonth(int dstEndMonth) {
        this.dstEndMonth = dstEndMonth;
    }

    /// <summary>
    /// Inverse of DayOfWeekStore: only the seven upper-case two-letter codes are accepted, and any
    /// other text throws ArgumentException, which the constructor's catch absorbs.
    /// </summary>
    private System.DayOfWeek DayOfWeekLoad(string str) {
        switch (str) {
            case "SU": return System.DayOfWeek.Sunday;
            case "MO": return System.DayOfWeek.Monday;
            case "TU": return System.DayOfWeek.Tuesday;
            case "WE": return System.DayOfWeek.Wednesday;
            case "TH": return System.DayOfWeek.Thursday;
            case "FR": return System.DayOfWeek.Friday;
            case "SA": return System.DayOfWeek.Saturday;
            default: throw new System.ArgumentException("Invalid day of week: " + str);
        }
    }

    /// <summary>
    /// Every defined DayOfWeek has a code; an out-of-range value yields an empty string, which
    /// DayOfWeekLoad would reject on the next load.
    /// </summary>
    private string DayOfWeekStore(System.DayOfWeek dow) {
        switch (dow) {
            case System.DayOfWeek.Sunday: return "SU";
            case System.DayOfWeek.Monday: return "MO";
            case System.DayOfWeek.Tuesday: return "TU";
            case System.DayOfWeek.Wednesday: return "WE";
            case System.DayOfWeek.Thursday: return "TH";
            case System.DayOfWeek.Friday: return "FR";
            case System.DayOfWeek.Saturday: return "SA";
            default: return "";
        }
    }

    /// <summary>
    /// Custom locations are searched before built-in ones, so a custom entry shadows a built-in
    /// entry of the same name. The comparison is exact and case-sensitive, the first match wins,
    /// and null means neither list has the name. This method catches no exceptions from either
    /// read.
    /// </summary>
    public Location GetLocation() {
        // Search the custom locations file
        JewishCustomLocations jewishCustomLocations = new JewishCustomLocations();
        System.Collections.ArrayList customLocations = jewishCustomLocations.Read();
        foreach (object obj in customLocations) {
            Location location = (Location)obj;
            if (location.Name == locationName) return location;
        }

        // Search the builtin locations file
        System.Collections.ArrayList builtinLocations = ReadBuiltinLocations();
        foreach (object obj in builtinLocations) {
            Location location = (Location)obj;
            if (location.Name == locationName) return location;
        }

        return null;
    }

    /// <summary>
    /// Each line must hold at least eight '^'-separated fields: name, latitude degrees, minutes,
    /// N/S, longitude degrees, minutes, E/W and time-zone hours. Fewer fields or a non-integer
    /// number throws, and extra fields are ignored. For example "A^10^30^S^20^15^W^-3" gives 10°30'
    /// South, 20°15' West and TimeZoneHour -3.
    /// </summary>
    public System.Collections.ArrayList ReadBuiltinLocations() {
        System.Collections.ArrayList builtinLocations = new System.Collections.ArrayList();
        System.IO.StreamReader readFile = new System.IO.StreamReader(
            FullFileName.Get("locations-predefined"), System.Text.Encoding.UTF8);
        string line;
        while ((line = readFile.ReadLine()) != null) {
            string[] fields = line.Split(new char[] { '^' });
            string name = fields[0];
            string latitudeDegrees = fields[1];
            string latitudeMinutes = fields[2];
            string latitudeType = fields[3];
            string longitudeDegrees = fields[4];
            string longitudeMinutes = fields[5];
            string longitudeType = fields[6];
            string timeZoneHour = fields[7];

            Location location = new Location();
            location.Name = name;
            location.LatitudeDegrees = System.Convert.ToInt32(latitudeDegrees);
            location.LatitudeMinutes = System.Convert.ToInt32(latitudeMinutes);
            // Any latitude code other than "N" counts as South, and any longitude code other than
            // "E" counts as West.
            location.LatitudeType = latitudeType == "N"
                ? LatitudeTypeEnum.North
                : LatitudeTypeEnum.South;
            location.LongitudeDegrees = System.Convert.ToInt32(longitudeDegrees);
            location.LongitudeMinutes = System.Convert.ToInt32(longitudeMinutes);
            location.LongitudeType = longitudeType == "E"
                ? LongitudeTypeEnum.East
                : LongitudeTypeEnum.West;
            location.TimeZoneHour = System.Convert.ToInt32(timeZoneHour);
            // The built-in file carries no minute offset or elevation, so both are set to zero.
            location.TimeZoneMin = 0;
            location.Elevation = 0;
            builtinLocations.Add(location);
        }
        readFile.Close();
        return builtinLocations;
    }

    /// <summary>
    /// Copies the DST fields into a DaylightSavingsRule, making the same type choices as Store.
    /// Rule members not assigned here, such as the end week number and month for the Israel end
    /// rule, keep what the rule's constructor gives them. With DST off, the parameterless
    /// DaylightSavingsTime is returned instead.
    /// </summary>
    public DaylightSavingsTime GetDaylightSavingsTime() {
        if (considerDST) {
            DaylightSavingsRule dstr = new DaylightSavingsRule();
            switch (dstStartType) {
                case DSTType.Common:
                    dstr.beginMethod = DaylightSavingsMethod.Common;
                    dstr.StartWeekno = dstStartWeekNo;
                    dstr.StartWeekday = dstStartWeekday;
                    dstr.StartMonth = dstStartMonth;
                    break;
                case DSTType.Israel:
                    dstr.beginMethod = DaylightSavingsMethod.Israel;
                    dstr.StartWeekno = dstStartWeekNo;
                    dstr.StartWeekday = dstStartWeekday;
                    dstr.StartDay = dstStartDay;
                    dstr.StartMonth = dstStartMonth;
                    break;
            }
            switch (dstEndType) {
                case DSTType.Common:
                    dstr.endMethod = DaylightSavingsMethod.Common;
                    dstr.EndWeekno = dstEndWeekNo;
                    dstr.EndWeekday = dstEndWeekday;
                    dstr.EndMonth = dstEndMonth;
                    break;
                case DSTType.Israel:
                    dstr.endMethod = DaylightSavingsMethod.Israel;
                    dstr.EndWeekday = dstEndWeekday;
                    break;
            }
            return new DaylightSavingsTime(dstr);
        }
        else
            return new DaylightSavingsTime();
    }

    /// <summary>
    /// Returns false for empty text or for any exception from ShabbatTimes.StringToDouble. The
    /// parsed value is discarded, so this only tests that parsing succeeds. Text made only of
    /// spaces is not empty and goes to the parser.
    /// </summary>
    public static bool checkFloatNumber(System.Windows.Forms.TextBox textBox) {
        if (textBox.Text == "")
            return false;
        try {
            double d = ShabbatTimes.StringToDouble(textBox.Text);
            return true;
        }
        catch {
            return false;
        }
    }

    /// <summary>
    /// Passing int.MaxValue as the upper bound leaves only the lower bound in effect.
    /// </summary>
    public static bool checkNumber(System.Windows.Forms.TextBox textBox, int minValue) {
        return checkNumber(textBox, minValue, int.MaxValue);
    }

    /// <summary>
    /// Both bounds are inclusive: with minValue 0 and maxValue 60, "60" passes and "61" fails. Text
    /// that Convert.ToInt32 cannot parse, or that overflows an int, throws and yields false.
    /// </summary>
    public static bool checkNumber(System.Windows.Forms.TextBox textBox, int minValue, int maxValue) {
        if (textBox.Text == "")
            return false;
        try {
            int n = System.Convert.ToInt32(textBox.Text);
            if (n < minValue)
                return false;
            if (n > maxValue)
                return false;
            return true;
        }
        catch {
            return false;
        }
    }

    /// <summary>
    /// Persisted as "M" and "DM", so the constructor and Store must keep these codes in step.
    /// </summary>
    public enum HavdalahType {
        Minutes,
        DegreesAndMinutes
    }

    /// <summary>
    /// Persisted as "C" and "I". Common uses week number, weekday and month; the Israel start also
    /// uses a day, and the Israel end uses only the weekday.
    /// </summary>
    public enum DSTType {
        Common,
        Israel
    }
}
