using System;
using System.Collections;
using System.IO;
using System.Text;

public class SunsetCustomLocations
{
	// list of custom locations
	private ArrayList locList;

	// constructor
	public SunsetCustomLocations()
	{
		// we create the locations lists from settings
		locList=new ArrayList();
		// A missing file leaves the list empty. A line that fails to parse (short line, non-numeric
		// field) is skipped, so the locations after it are kept, and the next Write drops only it.
		StreamReader sr=null;
		try
		{
			sr=new StreamReader(FullFileName.Get("sunsettimes-customlocations"),Encoding.UTF8);
			string line;
			while ((line=sr.ReadLine())!=null)
			{
				try
				{
					string s=line;
					// Fields are separated by '^' in a fixed order of ten, matching Write; a name
					// containing '^' would shift every later field on reload.
					string[] values=s.Split('^');
					string name=values[0];
					string latdeg=values[1];
					string latmin=values[2];
					string lattype=values[3];
					string londeg=values[4];
					string lonmin=values[5];
					string lontype=values[6];
					string tzhour=values[7];
					string tzmin=values[8];
					string elevation=values[9];

					Location loc=new Location();
					loc.Name=name;
					loc.LatitudeDegrees=Convert.ToInt32(latdeg);
					loc.LatitudeMinutes=Convert.ToInt32(latmin);
					// Anything other than "N" reads as South, and anything other than "E" reads as
					// West.
					if (lattype=="N")
						loc.LatitudeType=LatitudeTypeEnum.North;
					else
						loc.LatitudeType=LatitudeTypeEnum.South;
					loc.LongitudeDegrees=Convert.ToInt32(londeg);
					loc.LongitudeMinutes=Convert.ToInt32(lonmin);
					if (lontype=="E")
						loc.LongitudeType=LongitudeTypeEnum.East;
					else
						loc.LongitudeType=LongitudeTypeEnum.West;
					loc.TimeZoneHour=Convert.ToInt32(tzhour);
					loc.TimeZoneMin=Convert.ToInt32(tzmin);
					loc.Elevation=Convert.ToInt32(elevation);
					locList.Add(loc);
				}
				catch
				{
				}
			}
		}
		catch
		{
		}
		finally
		{
			if (sr!=null)
				sr.Close();
		}
	}

	// returns list of custom locations
	public ArrayList Read()
	{
		return locList;
	}

	// saves list of custom locations
	public void Write()
	{
		// The file is overwritten, not appended, so it always mirrors the current list.
		StreamWriter sw=new StreamWriter(FullFileName.Get("sunsettimes-customlocations"),false,Encoding.UTF8);
		foreach (Location loc in locList)
		{
			sw.WriteLine(loc.Name+"^"+loc.LatitudeDegrees+"^"+loc.LatitudeMinutes+"^"+(loc.LatitudeType==LatitudeTypeEnum.North?"N":"S")+"^"+loc.LongitudeDegrees+"^"+loc.LongitudeMinutes+"^"+(loc.LongitudeType==LongitudeTypeEnum.East?"E":"W")+"^"+loc.TimeZoneHour+"^"+loc.TimeZoneMin+"^"+loc.Elevation);
		}
		sw.Close();
	}

	// adds a new location
	public void Add(Location loc)
	{
		locList.Add(loc);
	}

	// modify a location
	public void Modify(Location locOld, Location locNew)
	{
		// find the old location and then replace it
		bool found=false;
		// Names act as the key; only the first match is replaced, and an unmatched old name
		// appends the new location instead.
		for (int n=0;n<locList.Count;n++)
		{
			Location loc=(Location)locList[n];
			if (loc.Name==locOld.Name)
			{
				// replace this location
				locList[n]=locNew;
				found=true;
				break;
			}
		}
		if (!found)
			locList.Add(locNew);
	}

	// remove a location
	public void Remove(string locName)
	{
		// Only the first location with this name is removed; a missing name is ignored.
		for (int n=0;n<locList.Count;n++)
		{
			Location loc=(Location)locList[n];
			if (loc.Name==locName)
			{
				// remove this location
				locList.RemoveAt(n);
				return;
			}
		}
	}

}
