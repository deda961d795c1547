/// <summary>
/// Enumerations for daylight-saving rule, text direction, language, coordinate hemispheres, sunrise
/// or sunset, and personal event kind.
/// </summary>
public enum DaylightSavingsMethod { Common, Israel };
public enum DisplayDirection { LeftToRight, RightToLeft };
public enum LanguageCode { English, Userdefined };
public enum LatitudeTypeEnum { North, South };
public enum LongitudeTypeEnum { East, West };
enum Occurrence { Sunrise, Sunset };

public enum PersonalEventType { BirthdayOrAnniversary, Yahrzeit };
