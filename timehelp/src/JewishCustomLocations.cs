using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Represents the list of custom locations for the Jewish Shabbat times.
/// </summary>
public class JewishCustomLocations
{
	/// <summary>
	/// Read hands out this same list, so callers' changes to it are kept and saved by the next
	/// Write.
	/// </summary>
	private ArrayList locList;

	/// <summary>
	/// Loads the list of locations from disk.
	/// </summary>
	public JewishCustomLocations()
	{
		locList = new ArrayList();

		// If the file is absent, the list stays empty. A line that fails to parse is skipped, so
		// the locations after it are kept, and the next Write drops only that line.
		StreamReader file = null;
		try
		{
			// Each line holds ten '^'-separated fields in this order: name, latitude degrees,
			// latitude minutes, N/S, longitude degrees, longitude minutes, E/W, time zone hours,
			// time zone minutes, elevation. This order must match the one Write uses.
			file = new StreamReader(FullFileName.Get("jewishshabbattimes-customlocations"), Encoding.UTF8);

			string strText = null;

			while ((strText = file.ReadLine()) != null)
			{
				try
				{
					string[] arrTokens = strText.Split('^');
					string name = arrTokens[0];
					string latitudeDegrees = arrTokens[1];
					string latitudeMinutes = arrTokens[2];
					string latitudeType = arrTokens[3];
					string longitudeDegrees = arrTokens[4];
					string longitudeMinutes = arrTokens[5];
					string longitudeType = arrTokens[6];
					string timeZoneHour = arrTokens[7];
					string timeZoneMin = arrTokens[8];
					string elevation = arrTokens[9];

					Location loc = new Location();

					loc.Name = name;
					loc.LatitudeDegrees = Convert.ToInt32(latitudeDegrees);
					loc.LatitudeMinutes = Convert.ToInt32(latitudeMinutes);
					// Any value other than "N" is read as South. Likewise any value other than "E"
					// below is read as West.
					loc.LatitudeType = (latitudeType == "N") ? LatitudeTypeEnum.North : LatitudeTypeEnum.South;
					loc.LongitudeDegrees = Convert.ToInt32(longitudeDegrees);
					loc.LongitudeMinutes = Convert.ToInt32(longitudeMinutes);
					loc.LongitudeType = (longitudeType == "E") ? LongitudeTypeEnum.East : LongitudeTypeEnum.West;
					loc.TimeZoneHour = Convert.ToInt32(timeZoneHour);
					loc.TimeZoneMin = Convert.ToInt32(timeZoneMin);
					loc.Elevation = Convert.ToInt32(elevation);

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
			if (file != null)
				file.Close();
		}
	}

	/// <summary>
	/// Read the list of custom locations in memory.
	/// </summary>
	/// <returns>a list of Locations</returns>
	public ArrayList Read()
	{
		return locList;
	}

	/// <summary>
	/// Write the current list of locations to disk.
	/// </summary>
	public void Write()
	{
		// Overwrites the whole file (append is false) with the in-memory list.
		StreamWriter file = new StreamWriter(FullFileName.Get("jewishshabbattimes-customlocations"), false, Encoding.UTF8);

		foreach (Location loc in locList)
		{
			// A name must not contain '^', since the loader splits each line on it.
			file.WriteLine(loc.Name + "^" + loc.LatitudeDegrees + "^" + loc.LatitudeMinutes + "^" + (loc.LatitudeType == LatitudeTypeEnum.North ? "N" : "S") + "^" +
				loc.LongitudeDegrees + "^" + loc.LongitudeMinutes + "^" + (loc.LongitudeType == LongitudeTypeEnum.East ? "E" : "W") + "^" +
				loc.TimeZoneHour + "^" + loc.TimeZoneMin + "^" + loc.Elevation);
		}

		file.Close();
	}

	/// <summary>
	/// Add a new location to the list of locations.
	/// Make sure the location name is unique.
	/// This function does NOT write the list to disk. You need to call Write() for that.
	/// </summary>
	/// <param name="loc">new location to add</param>
	public void Add(Location loc)
	{
		locList.Add(loc);
	}

	/// <summary>
	/// Modifies an existing location. This is done by replacing
	/// the old location with the new one.
	/// 
	/// Warning: this function does not do any searching. It
	/// assumes that the new location has already been validated,
	/// passing all the "forbidden names" check. This was done
	/// at the user interface level.
	/// 
	/// This function does NOT write the list to disk. You need to call Write() for that.
	/// </summary>
	/// <param name="locOld">the old location; used for lookup</param>
	/// <param name="locNew">the new location; to replace the old one</param>
	public void Modify(Location locOld, Location locNew)
	{
		bool found = false;

		for (int i = 0; i < locList.Count; i++)
		{
			Location loc = (Location) locList[i];

			// Matching is by name only, and only the first match is replaced.
			if (loc.Name == locOld.Name)
			{
				locList[i] = locNew;
				found = true;
				break;
			}
		}

		// This should never happen. But just in case...
		if (!found)
			locList.Add(locNew);
	}

	/// <summary>
	/// Delete a custom location from the list, given the location name.
	/// This function does NOT write the list to disk. You need to call Write() for that.
	/// </summary>
	public void Remove(string locName)
	{
		for (int i = 0; i < locList.Count; i++)
		{
			Location loc = (Location) locList[i];

			if (loc.Name == locName)
			{
				// Only the first location with this name is removed. An unknown name leaves the
				// list unchanged.
				locList.RemoveAt(i);
				return;
			}
		}
	}
}
