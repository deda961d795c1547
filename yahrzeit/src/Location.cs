/*
 * Holds a named place's coordinates, time-zone offset and elevation; it is displayed and sorted by
 * name.
 */
using System;

public class Location: IComparable
{
	public string Name;
	public int LatitudeDegrees;
	public int LatitudeMinutes;
	public LatitudeTypeEnum LatitudeType;
	public int LongitudeDegrees;
	public int LongitudeMinutes;
	public LongitudeTypeEnum LongitudeType;
	public int TimeZoneHour;
	public int TimeZoneMin;
	public int Elevation;

	public override string ToString()
	{
		return Name;
	}

	/// <summary>
	/// Casts o to Location, so any other type throws.
	/// </summary>
	public int CompareTo(Object o)
	{
		return Name.CompareTo(((Location)o).Name);
	}
}
