/// <summary>
/// Maps fixed integer ids, numbered 1 to 78 with no gaps, to English interface texts for captions,
/// buttons, the location and daylight-saving dialogs, their list items and validation messages.
/// Callers hold a SunsetStrings instance and pass one of these constants to GetString, which
/// returns the matching text or an empty string for any other id.
/// </summary>
public class SunsetStrings {
	/// <summary>
	/// Captions for message boxes and dialogs.
	/// </summary>
	public const int CAPTION_ERROR = 1;
	public const int CAPTION_QUESTION = 2;
	public const int CAPTION_SETTINGS = 3;

	/// <summary>
	/// Button labels.
	/// </summary>
	public const int BUTTON_OK = 4;
	public const int BUTTON_CANCEL = 5;
	public const int BUTTON_ADD = 6;
	public const int BUTTON_EDIT = 7;
	public const int BUTTON_REMOVE = 8;

	/// <summary>
	/// Message for a location entry that already exists.
	/// </summary>
	public const int ERROR_LOCATION_EXISTS = 9;

	/// <summary>
	/// Locations tab title and the prompts shown when no location is selected or one is about to be
	/// removed.
	/// </summary>
	public const int TABPAGE_LOCATIONS = 10;
	public const int LOCATION_REQUIRED = 11;
	public const int REALLY_REMOVE_LOCATION = 12;

	/// <summary>
	/// Caption, field labels, unit words and hemisphere radio labels for entering one location;
	/// TEXT_MINUTES and TEXT_TIMEZONE_MINUTES are separate ids with the same text "minutes", so
	/// either can change on its own.
	/// </summary>
	public const int CAPTION_LOCATION = 13;
	public const int LABEL_NAME = 14;
	public const int LABEL_LATITUDE = 15;
	public const int LABEL_LONGITUDE = 16;
	public const int TEXT_DEGREES = 17;
	public const int TEXT_MINUTES = 18;
	public const int RADIO_LATITUDE_N = 19;
	public const int RADIO_LATITUDE_S = 20;
	public const int RADIO_LONGITUDE_E = 21;
	public const int RADIO_LONGITUDE_W = 22;
	public const int LABEL_TIMEZONE = 23;
	public const int TEXT_TIMEZONE_HOURS = 24;
	public const int TEXT_TIMEZONE_MINUTES = 25;
	public const int LABEL_ELEVATION = 26;
	public const int TEXT_ZERO_IF_UNKNOWN = 27;

	/// <summary>
	/// Validation messages for the location fields; the ranges they quote, such as latitude degrees
	/// 0 to 65 or time zone hours -12 to 12, are only text here and are not checked by this class.
	/// </summary>
	public const int ERROR_NAME_REQUIRED = 28;
	public const int ERROR_LATITUDE_DEGREES_INVALID = 29;
	public const int ERROR_LATITUDE_MINUTES_INVALID = 30;
	public const int ERROR_N_OR_S_REQUIRED = 31;
	public const int ERROR_LONGITUDE_DEGREES_INVALID = 32;
	public const int ERROR_LONGITUDE_MINUTES_INVALID = 33;
	public const int ERROR_E_OR_W_REQUIRED = 34;
	public const int ERROR_TIMEZONE_HOUR_INVALID = 35;
	public const int ERROR_TIMEZONE_MIN_INVALID = 36;
	public const int ERROR_ELEVATION_INVALID = 37;

	/// <summary>
	/// Daylight-saving tab title, the choice between no and used daylight saving, and the start and
	/// end labels.
	/// </summary>
	public const int TABPAGE_DST = 38;
	public const int RADIO_DST_NONE = 39;
	public const int RADIO_DST_USE = 40;
	public const int LABEL_START = 41;
	public const int LABEL_END = 42;

	/// <summary>
	/// Ordinal and first/last list items for the daylight-saving start and end rules.
	/// </summary>
	public const int ITEM_DST_NTH_1 = 43;
	public const int ITEM_DST_NTH_2 = 44;
	public const int ITEM_DST_NTH_3 = 45;
	public const int ITEM_DST_NTH_4 = 46;
	public const int ITEM_DST_LAST = 47;
	public const int ITEM_DST_FIRST = 48;

	/// <summary>
	/// Relative words used with the rule choices, including one tied to Yom Kippur.
	/// </summary>
	public const int TEXT_BEFORE = 49;
	public const int TEXT_BEFORE_YOM_KIPPUR = 50;
	public const int TEXT_AFTER = 51;
	public const int TEXT_DST_OF = 52;

	/// <summary>
	/// Weekday ids run consecutively from Sunday 53 to Saturday 59, so ITEM_SUNDAY plus a
	/// Sunday-based day index 0 to 6 gives the id, e.g. 3 gives 56, Wednesday.
	/// </summary>
	public const int ITEM_SUNDAY = 53;
	public const int ITEM_MONDAY = 54;
	public const int ITEM_TUESDAY = 55;
	public const int ITEM_WEDNESDAY = 56;
	public const int ITEM_THURSDAY = 57;
	public const int ITEM_FRIDAY = 58;
	public const int ITEM_SATURDAY = 59;

	/// <summary>
	/// Month ids run from January 60 to December 71, so ITEM_JANUARY + month - 1 gives the id, e.g.
	/// March (3) gives 62.
	/// </summary>
	public const int ITEM_JANUARY = 60;
	public const int ITEM_FEBRUARY = 61;
	public const int ITEM_MARCH = 62;
	public const int ITEM_APRIL = 63;
	public const int ITEM_MAY = 64;
	public const int ITEM_JUNE = 65;
	public const int ITEM_JULY = 66;
	public const int ITEM_AUGUST = 67;
	public const int ITEM_SEPTEMBER = 68;
	public const int ITEM_OCTOBER = 69;
	public const int ITEM_NOVEMBER = 70;
	public const int ITEM_DECEMBER = 71;

	/// <summary>
	/// Validation messages for incomplete or impossible daylight-saving rule choices.
	/// </summary>
	public const int ERROR_NTH_REQUIRED = 72;
	public const int ERROR_WEEKDAY_REQUIRED = 73;
	public const int ERROR_MONTH_REQUIRED = 74;
	public const int ERROR_FIRST_OR_LAST_REQUIRED = 75;
	public const int ERROR_DAY_REQUIRED = 76;
	public const int ERROR_DAY_INVALID = 77;

	/// <summary>
	/// Generic message for a radio group with nothing selected.
	/// </summary>
	public const int ERROR_RADIO_REQUIRED = 78;
	
	/// <summary>
	/// A switch over the constants above; ids outside 1 to 78, such as 0 or 79, fall to the default
	/// and yield an empty string rather than an error. The method reads no instance state.
	/// </summary>
	public string GetString(int id) {
		switch (id) {
		case CAPTION_ERROR:			return "Error";
		case CAPTION_QUESTION:			return "Question";
		case CAPTION_SETTINGS:			return "Settings";
		case BUTTON_OK:				return "OK";
		case BUTTON_CANCEL:			return "Cancel";
		case BUTTON_ADD:			return "Add...";
		case BUTTON_EDIT:			return "Edit...";
		case BUTTON_REMOVE:			return "Remove...";
		case ERROR_LOCATION_EXISTS:		return "Location already exists";
		case TABPAGE_LOCATIONS:			return "Locations";
		case LOCATION_REQUIRED:			return "A location must be selected";
		case REALLY_REMOVE_LOCATION:		return "Do you really want to remove the location?";
		case CAPTION_LOCATION:			return "Location";
		case LABEL_NAME:			return "Name:";
		case LABEL_LATITUDE:			return "Latitude:";
		case LABEL_LONGITUDE:			return "Longitude:";
		case TEXT_DEGREES:			return "degrees";
		case TEXT_MINUTES:			return "minutes";
		case RADIO_LATITUDE_N:			return "N";
		case RADIO_LATITUDE_S:			return "S";
		case RADIO_LONGITUDE_E:			return "E";
		case RADIO_LONGITUDE_W:			return "W";
		case LABEL_TIMEZONE:			return "Time zone:";
		case TEXT_TIMEZONE_HOURS:		return "hours";
		case TEXT_TIMEZONE_MINUTES:		return "minutes";
		case LABEL_ELEVATION:			return "Elevation:";
		case TEXT_ZERO_IF_UNKNOWN:		return "(0 if not known)";
		case ERROR_NAME_REQUIRED:		return "Name must not be empty";
		case ERROR_LATITUDE_DEGREES_INVALID:	return "Latitude degrees must be a number and between 0 and 65";
		case ERROR_LATITUDE_MINUTES_INVALID:	return "Latitude minutes must be a number and between 0 and 59";
		case ERROR_N_OR_S_REQUIRED:		return "N or S must be selected";
		case ERROR_LONGITUDE_DEGREES_INVALID:	return "Longitude degrees must be a number and between 0 and 180";
		case ERROR_LONGITUDE_MINUTES_INVALID:	return "Longitude minutes must be a number and between 0 and 59";
		case ERROR_E_OR_W_REQUIRED:		return "E or W must be selected";
		case ERROR_TIMEZONE_HOUR_INVALID:	return "Time zone hour must be a number and between -12 and 12";
		case ERROR_TIMEZONE_MIN_INVALID:	return "Time zone minutes must be a number and between 0 and 59";
		case ERROR_ELEVATION_INVALID:		return "Elevation must be a number and equal or greater than 0";
		case TABPAGE_DST:			return "Daylight Savings Time";
		case RADIO_DST_NONE:			return "None";
		case RADIO_DST_USE:			return "Use";
		case LABEL_START:			return "Start:";
		case LABEL_END:				return "End:";
		case ITEM_DST_NTH_1:			return "1st";
		case ITEM_DST_NTH_2:			return "2nd";
		case ITEM_DST_NTH_3:			return "3rd";
		case ITEM_DST_NTH_4:			return "4th";
		case ITEM_DST_LAST:			return "Last";
		case ITEM_DST_FIRST:			return "First";
		case TEXT_BEFORE:			return "before";
		case TEXT_BEFORE_YOM_KIPPUR:		return "before Yom Kippur";
		case TEXT_AFTER:			return "after";
		case TEXT_DST_OF:			return "of";
		case ITEM_SUNDAY:			return "Sunday";
		case ITEM_MONDAY:			return "Monday";
		case ITEM_TUESDAY:			return "Tuesday";
		case ITEM_WEDNESDAY:			return "Wednesday";
		case ITEM_THURSDAY:			return "Thursday";
		case ITEM_FRIDAY:			return "Friday";
		case ITEM_SATURDAY:			return "Saturday";
		case ITEM_JANUARY:			return "January";
		case ITEM_FEBRUARY:			return "February";
		case ITEM_MARCH:			return "March";
		case ITEM_APRIL:			return "April";
		case ITEM_MAY:				return "May";
		case ITEM_JUNE:				return "June";
		case ITEM_JULY:				return "July";
		case ITEM_AUGUST:			return "August";
		case ITEM_SEPTEMBER:			return "September";
		case ITEM_OCTOBER:			return "October";
		case ITEM_NOVEMBER:			return "November";
		case ITEM_DECEMBER:			return "December";
		case ERROR_NTH_REQUIRED:		return "1st, 2nd, 3rd, 4th or Last must be selected";
		case ERROR_WEEKDAY_REQUIRED:		return "A weekday must be selected";
		case ERROR_MONTH_REQUIRED:		return "A month must be selected";
		case ERROR_FIRST_OR_LAST_REQUIRED:	return "First or Last must be selected";
		case ERROR_DAY_REQUIRED:		return "A day must be selected";
		case ERROR_DAY_INVALID:			return "Selected day is invalid";
		case ERROR_RADIO_REQUIRED:		return "A radio button must be selected";
		default:				return "";
		}
	}
}
