using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

public class SunsetSettings
{
	#region Init

    private string locationName;

	private bool considerDST;
	public	enum DSTType {Common=0, Israel=1};
	private DSTType dstStartType;
    private int dstStartWeekNo;
	private DayOfWeek dstStartWeekday;
	private int dstStartDay;
	private int dstStartMonth;

	private DSTType dstEndType;
	private int dstEndWeekNo;
	private DayOfWeek dstEndWeekday;
	private int dstEndMonth;

	/**
	 * Constructs the class and reads values from file.
	 * Values default to a common system of DST for the Northern hemisphere.
	 * Default location is NY, NY.
	 */
    public SunsetSettings()
    {
        locationName = "New York, NY";

		considerDST = true;

		dstStartType = DSTType.Common;
        // Week numbers are whole numbers; the default -1 is passed unchanged into the rule built
        // in GetDaylightSavingsTime.
        dstStartWeekNo = DaylightSavingsRule.Last;
		dstStartWeekday = DayOfWeek.Sunday;
		dstStartMonth =  3;

		dstEndType = DSTType.Common;
        dstEndWeekNo = DaylightSavingsRule.Last;
		dstEndWeekday = DayOfWeek.Sunday;
		dstEndMonth =  10;

        dstEndType = DSTType.Common;

		// A missing key or bad value throws partway through, so fields read before the failure
		// keep their loaded values and the rest keep the defaults above.
		try
		{
			Dictionary<String, String> dict = new Dictionary<String, String>();

			// Data is stored in the file in the form variable=value
			StreamReader sr = new StreamReader(FullFileName.Get("sunsettimes-settings"), Encoding.UTF8);

			String line;
			while ((line = sr.ReadLine()) != null)
			{
				// A line with no "=" gives p = -1, so Substring throws and the rest of the file is
				// ignored; a repeated variable keeps its last value.
				int p = line.IndexOf("=");
					// Index of the first "=" sign
				String variable = line.Substring(0, p);
				String value = line.Substring(p+1);
				dict[variable] = value;
			}
			sr.Close();

			locationName = dict["LocationName"];

            if (dict["ConsiderDST"] == "Y")
            {
                considerDST = true;

                // An unknown type code leaves the default rule for that side in place instead of
                // failing.
                switch (dict["DSTStartType"])
                {
                    case "C":
                        dstStartType = DSTType.Common;
                        dstStartWeekNo = Convert.ToInt32(dict["DSTStartWeekNo"]);
                        dstStartWeekday = DayOfWeekLoad(dict["DSTStartWeekday"]);
                        dstStartMonth = Convert.ToInt32(dict["DSTStartMonth"]);
                        break;
                    case "I":
                        dstStartType = DSTType.Israel;
                        dstStartWeekNo = Convert.ToInt32(dict["DSTStartWeekNo"]);
                        dstStartWeekday = DayOfWeekLoad(dict["DSTStartWeekday"]);
                        // Only the Israel start rule carries a day of month; the Common rule
                        // leaves dstStartDay unchanged.
                        dstStartDay = Convert.ToInt32(dict["DSTStartDay"]);
                        dstStartMonth = Convert.ToInt32(dict["DSTStartMonth"]);
                        break;
                }

                switch (dict["DSTEndType"])
                {
                    case "C":
                        dstEndType = DSTType.Common;
                        dstEndWeekNo = Convert.ToInt32(dict["DSTEndWeekNo"]);
                        dstEndWeekday = DayOfWeekLoad(dict["DSTEndWeekday"]);
                        dstEndMonth = Convert.ToInt32(dict["DSTEndMonth"]);
                        break;
                    case "I":
                        dstEndType = DSTType.Israel;
                        // The Israel end rule stores only a weekday; week number and month are
                        // neither read nor written for it.
                        dstEndWeekday = DayOfWeekLoad(dict["DSTEndWeekday"]);
                        break;
                }
            }
			else
				considerDST = false;
        }
        catch
        {
            // Nothing to do - stick with defaults
		}
    }
	#endregion
	#region Store

	/**
	 * Store settings to file.
	 * See class constructor for format details.
	 */
	public void Store()
	{
		Dictionary<String, String> dict = new Dictionary<String, String>();

		dict["LocationName"] = locationName;

		if (considerDST)
		{
			dict["ConsiderDST"] = "Y";

			switch (dstStartType)
			{
				case DSTType.Common:
					dict["DSTStartType"] = "C";
					dict["DSTStartWeekNo"] = Convert.ToString(dstStartWeekNo);
					dict["DSTStartWeekday"] = DayOfWeekStore(dstStartWeekday);
					dict["DSTStartMonth"] = Convert.ToString(dstStartMonth);
					break;
				case DSTType.Israel:
					dict["DSTStartType"] = "I";
					dict["DSTStartWeekNo"] = Convert.ToString(dstStartWeekNo);
					dict["DSTStartWeekday"] = DayOfWeekStore(dstStartWeekday);
					dict["DSTStartDay"] = Convert.ToString(dstStartDay);
					dict["DSTStartMonth"] = Convert.ToString(dstStartMonth);
					break;
			}

			switch (dstEndType)
			{
				case DSTType.Common:
					dict["DSTEndType"] = "C";
					dict["DSTEndWeekNo"] = Convert.ToString(dstEndWeekNo);
					dict["DSTEndWeekday"] = DayOfWeekStore(dstEndWeekday);
					dict["DSTEndMonth"] = Convert.ToString(dstEndMonth);
					break;
				case DSTType.Israel:
					dict["DSTEndType"] = "I";
					dict["DSTEndWeekday"] = DayOfWeekStore(dstEndWeekday);
					break;
			}
		}
		else
			dict["ConsiderDST"] = "N";

		// The file is overwritten, not appended to, so keys left out for the current DST types
		// disappear from it.
		StreamWriter sw = new StreamWriter(FullFileName.Get("sunsettimes-settings"), false, Encoding.UTF8);
		// The written order follows the dictionary, and the constructor does not depend on key
		// order.
		foreach (KeyValuePair<String, String> kvp in dict)
		{
			sw.WriteLine(kvp.Key + "=" + kvp.Value);
		}
		sw.Close();
	}
	#endregion
	#region Location name
	public String GetLocationName() { return locationName; }
	public void SetLocationName(String locationName) { this.locationName = locationName; }
	#endregion
	#region DST settings
	/**
	 * Determine whether to consider DST.
	 */
	public Boolean IsDSTConsidered() { return considerDST; }
	/**
	 * Control whether to consider DST.
	 */
	public void SetDSTConsidered(Boolean considerDST) { this.considerDST = considerDST; }

	/**
	 * Get method for determining the day in which DST begins.
	 */
	public DSTType GetDSTStartType() { return dstStartType; }
	/**
	 * Set method for determining the day in which DST begins.
	 */
    public void SetDSTStartType(DSTType dstStartType) { this.dstStartType = dstStartType; }

    public int GetDSTStartWeekNo() { return dstStartWeekNo; }
    public void SetDSTStartWeekNo(int dstStartWeekNo) { this.dstStartWeekNo = dstStartWeekNo; }
    public DayOfWeek GetDSTStartWeekday() { return dstStartWeekday; }
    public void SetDSTStartWeekday(DayOfWeek dstStartWeekday) { this.dstStartWeekday = dstStartWeekday; }
    public int GetDSTStartDay() { return dstStartDay; }
    public void SetDSTStartDay(int dstStartDay) { this.dstStartDay = dstStartDay; }
    public int GetDSTStartMonth() { return dstStartMonth; }
    public void SetDSTStartMonth(int dstStartMonth) { this.dstStartMonth = dstStartMonth; }

	/**
	 * Get method for determining the day in which DST ends.
	 */
    public DSTType GetDSTEndType() { return dstEndType; }
	/**
	 * Set method for determining the day in which DST ends.
	 */
	public void SetDSTEndType(DSTType dstEndType) { this.dstEndType = dstEndType; }

    public int GetDSTEndWeekNo() { return dstEndWeekNo; }
	public void SetDSTEndWeekNo(int dstEndWeekNo) { this.dstEndWeekNo = dstEndWeekNo; }
    public DayOfWeek GetDSTEndWeekday() { return dstEndWeekday; }
	public void SetDSTEndWeekday(DayOfWeek dstEndWeekday) { this.dstEndWeekday = dstEndWeekday; }
    public int GetDSTEndMonth() { return dstEndMonth; }
	public void SetDSTEndMonth(int dstEndMonth) { this.dstEndMonth = dstEndMonth; }

	#endregion
    #region dayOfWeek
	/// <summary>
	/// Two-letter codes must match DayOfWeekStore exactly, since the file round-trips through both.
	/// </summary>
	private DayOfWeek DayOfWeekLoad(String str)
	{
		switch (str)
		{
			case "SU": return DayOfWeek.Sunday;
			case "MO": return DayOfWeek.Monday;
			case "TU": return DayOfWeek.Tuesday;
			case "WE": return DayOfWeek.Wednesday;
			case "TH": return DayOfWeek.Thursday;
			case "FR": return DayOfWeek.Friday;
			case "SA": return DayOfWeek.Saturday;
			default: throw new ArgumentException("Invalid day of week: " + str);
		}
	}

	private String DayOfWeekStore(DayOfWeek dow)
	{
		switch (dow)
		{
			case DayOfWeek.Sunday: return "SU";
			case DayOfWeek.Monday: return "MO";
			case DayOfWeek.Tuesday: return "TU";
			case DayOfWeek.Wednesday: return "WE";
			case DayOfWeek.Thursday: return "TH";
			case DayOfWeek.Friday: return "FR";
			case DayOfWeek.Saturday: return "SA";
		}
		// Reached only for a value outside the seven named days; the empty string then fails
		// DayOfWeekLoad on the next load.
		return "";
	}
	#endregion
	#region Get Location object

	/**
		* Returns a <CODE>Location</CODE> object.
		*/
	public Location GetLocation()
	{
		SunsetCustomLocations sunsetCustomLocations = new SunsetCustomLocations();
		ArrayList locationArrayList = sunsetCustomLocations.Read();
		Location location;
		foreach (object locationObj in locationArrayList)
		{
			location = (Location) locationObj;
			if (location.Name == locationName)
				return location;
		}

		locationArrayList = ReadBuiltinLocations();
		foreach (object locationObj in locationArrayList)
		{
			location = (Location) locationObj;
			if (location.Name == locationName)
				return location;
		}
		return null;
	}

	/**
		* Read built-in locations from file. The built-ins are available to all users and can't
		* be deleted by the users (though they can hide the locations using the hide option).
		*/
	public ArrayList ReadBuiltinLocations()
	{
        ArrayList locationArrayList = new ArrayList();
		StreamReader sr = new StreamReader(FullFileName.Get("locations-predefined"), Encoding.UTF8);
		String line;
		while ((line = sr.ReadLine()) != null)
		{
            String line2 = line;
            String[] fields = line2.Split('^');
            String name = fields[0];
            String lat_deg = fields[1];
            String lat_min = fields[2];
            String lat_typ = fields[3];
            String lon_deg = fields[4];
            String lon_min = fields[5];
            String lon_typ = fields[6];
            String timeZone = fields[7];

            Location locationRec = new Location();

            locationRec.Name = name;
            locationRec.LatitudeDegrees = Convert.ToInt32(lat_deg);
            locationRec.LatitudeMinutes = Convert.ToInt32(lat_min);
            // Any latitude letter other than "N" counts as south, and any longitude letter other
            // than "E" as west.
            locationRec.LatitudeType = lat_typ == "N" ? LatitudeTypeEnum.North : LatitudeTypeEnum.South;
            locationRec.LongitudeDegrees = Convert.ToInt32(lon_deg);
            locationRec.LongitudeMinutes = Convert.ToInt32(lon_min);
            locationRec.LongitudeType = lon_typ == "E" ? LongitudeTypeEnum.East : LongitudeTypeEnum.West;

            locationRec.TimeZoneHour = Convert.ToInt32(timeZone);
            // Built-in places carry whole-hour zones and no elevation, so both are set to zero.
            locationRec.TimeZoneMin = 0;
            locationRec.Elevation = 0;
            locationArrayList.Add(locationRec);
        }
		sr.Close();
        return locationArrayList;
    }
	#endregion
	#region Get DaylightSavingsTime object
	/**
	 * Create and return a <CODE>DaylightSavingsTime</CODE> object based on
	 * the settings we have.
	 */
	public DaylightSavingsTime GetDaylightSavingsTime()
	{
		// With DST off, the parameterless DaylightSavingsTime is returned and no rule is built.
		if (considerDST)
		{
			DaylightSavingsRule rule = new DaylightSavingsRule();
			switch (dstStartType)
			{
				case DSTType.Common:
					rule.beginMethod = DaylightSavingsMethod.Common;
					rule.StartWeekno = dstStartWeekNo;
					rule.StartWeekday = dstStartWeekday;
					rule.StartMonth = dstStartMonth;
					break;
				case DSTType.Israel:
					rule.beginMethod = DaylightSavingsMethod.Israel;
					rule.StartWeekno = dstStartWeekNo;
					rule.StartWeekday = dstStartWeekday;
					rule.StartDay = dstStartDay;
					rule.StartMonth = dstStartMonth;
					break;
			}
			switch (dstEndType)
			{
				case DSTType.Common:
					rule.endMethod = DaylightSavingsMethod.Common;
					rule.EndWeekno = dstEndWeekNo;
					rule.EndWeekday = dstEndWeekday;
					rule.EndMonth = dstEndMonth;
					break;
				case DSTType.Israel:
					rule.endMethod = DaylightSavingsMethod.Israel;
					// As in the stored file, the Israel end rule gets only a weekday.
					rule.EndWeekday = dstEndWeekday;
					break;
			}
			return new DaylightSavingsTime(rule);
		}
		else
			return new DaylightSavingsTime();
	}
	#endregion
	#region checkNumber

	/** 
	 * Check that a field has a valid number in it. The field must have
	 * at least one digit.
	 */
	public static Boolean checkFloatNumber(TextBox textBox)
	{
		if (textBox.Text == "")
			return false;
		else
		{
			try
			{
				double d = SunsetTimes.StringToDouble(textBox.Text);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}

	/** 
	 * Check that a field has a valid number in it. The field
	 * must have at least one digit and its value has to be equal to or
	 * greater than <CODE>minvalue</CODE>.
	 */
	public static Boolean checkNumber(TextBox textBox, int minValue)
	{
		// Using int.MaxValue as the upper bound means only the lower bound can reject a value.
		return checkNumber(textBox, minValue, int.MaxValue);
    }

	/** 
		* Check that a field has a valid number in it. The field
		* must have at least one digit and its value has to be equal to or
		* greater than <CODE>minValue</CODE> and less than or equal to <CODE>maxValue</CODE>.
		*/
	public static Boolean checkNumber(TextBox textBox, int minValue, int maxValue)
	{
		if (textBox.Text == "")
			return false;
		else
		{
			try
			{
				// Text outside the int range or non-numeric throws and is reported as invalid
				// rather than clamped.
				int value = Convert.ToInt32(textBox.Text);
				// Both bounds are inclusive, e.g. with minValue 1 and maxValue 12, "1" and "12"
				// pass but "0" and "13" fail.
				if (value < minValue)
					return false;
				if (value > maxValue)
					return false;
				return true;
			}
			catch
			{
				return false;
			}
		}
    }
	#endregion
}
