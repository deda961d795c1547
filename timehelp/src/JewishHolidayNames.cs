/*
 * Turns a holiday enum value into a display name read from a per-language UTF-8 text file, where
 * line n holds the name for the holiday mapped to n. GetJewishHolidayName picks the line number
 * with a fixed switch. GetJewishHolidayByLine then opens the file, reads down to that line and
 * closes it again. This happens on every call, so no file content is kept between lookups, and
 * each lookup costs a read from the file's start.
 */
using System.IO;
using System.Text;

public class JewishHolidayNames
{
	/// <summary>
	/// This is the suffix appended to "jewishholidays-" to choose the file. It is set once by the
	/// constructor and never changed.
	/// </summary>
	private string language;

	public JewishHolidayNames(string language)
	{
		this.language = language;
	}
	
	/// <summary>
	/// Reads lineNo lines from the start and returns the last one read, so line numbers are
	/// 1-based. A lineNo of 0 or below returns "error" without reading anything. If the file has
	/// fewer lines than lineNo, ReadLine yields null at the end and that null is returned.
	/// </summary>
	private string GetJewishHolidayByLine(int lineNo)
	{
		string str = "error";
	
		// The file name passes through FullFileName.Get on every call, and the StreamReader
		// constructor throws if no such file exists.
		StreamReader sr = new StreamReader(FullFileName.Get("jewishholidays-"+language), Encoding.UTF8);
		for (int i=0; i<lineNo; i++)
			str = sr.ReadLine();
		
		sr.Close();
		return str;
	}

	public string GetJewishHolidayName(JewishHolidayEnum holiday)
	{

		switch (holiday)
		{
			case JewishHolidayEnum.ErevRoshHaShana:
				return GetJewishHolidayByLine(1);
			case JewishHolidayEnum.RoshHaShanaI:
				return GetJewishHolidayByLine(2);
			case JewishHolidayEnum.RoshHaShanaII:
				return GetJewishHolidayByLine(3);
	
			case JewishHolidayEnum.TzomGedaliah:
				return GetJewishHolidayByLine(4);
	
			case JewishHolidayEnum.ErevYomKippur:
				return GetJewishHolidayByLine(5);
			case JewishHolidayEnum.YomKippur:
				return GetJewishHolidayByLine(6);

			case JewishHolidayEnum.ErevSuccoth:
				return GetJewishHolidayByLine(7);
			case JewishHolidayEnum.Succoth:
				return GetJewishHolidayByLine(8);
			case JewishHolidayEnum.SuccothI:
				return GetJewishHolidayByLine(9);
			case JewishHolidayEnum.SuccothII:
				return GetJewishHolidayByLine(10);
			case JewishHolidayEnum.HolHamoed:
				return GetJewishHolidayByLine(11);
			case JewishHolidayEnum.HoschanaRaba:
				return GetJewishHolidayByLine(12);
			case JewishHolidayEnum.SheminiAtzeret:
				return GetJewishHolidayByLine(13);
			case JewishHolidayEnum.SimhathTorah:
				return GetJewishHolidayByLine(14);
	
			case JewishHolidayEnum.ChanukkaI:
				return GetJewishHolidayByLine(15);
			case JewishHolidayEnum.ChanukkaII:
				return GetJewishHolidayByLine(16);
			case JewishHolidayEnum.ChanukkaIII:
				return GetJewishHolidayByLine(17);
			case JewishHolidayEnum.ChanukkaIV:
				return GetJewishHolidayByLine(18);
			case JewishHolidayEnum.ChanukkaV:
				return GetJewishHolidayByLine(19);
			case JewishHolidayEnum.ChanukkaVI:
				return GetJewishHolidayByLine(20);
			case JewishHolidayEnum.ChanukkaVII:
				return GetJewishHolidayByLine(21);
			case JewishHolidayEnum.ChanukkaVIII:
				return GetJewishHolidayByLine(22);
	
			case JewishHolidayEnum.FastofTebeth:
				return GetJewishHolidayByLine(23);
	
			case JewishHolidayEnum.TuBiShevat:
				return GetJewishHolidayByLine(24);
	
			case JewishHolidayEnum.FastenEsther:
				return GetJewishHolidayByLine(25);
			case JewishHolidayEnum.Purim:
				return GetJewishHolidayByLine(26);
			case JewishHolidayEnum.ShushanPurim:
				return GetJewishHolidayByLine(27);
			case JewishHolidayEnum.PurimKatan:
				return GetJewishHolidayByLine(28);
			case JewishHolidayEnum.ShushanPurimKatan:
				return GetJewishHolidayByLine(29);
	
			case JewishHolidayEnum.ShabbatHagadol:
				return GetJewishHolidayByLine(30);
			case JewishHolidayEnum.ErevPessach:
				return GetJewishHolidayByLine(31);
			case JewishHolidayEnum.PessachI:
				return GetJewishHolidayByLine(32);
			case JewishHolidayEnum.PessachII:
				return GetJewishHolidayByLine(33);
			case JewishHolidayEnum.PessachVII:
				return GetJewishHolidayByLine(34);
			case JewishHolidayEnum.PessachVIII:
				return GetJewishHolidayByLine(35);

	
			case JewishHolidayEnum.YomHashoah:
				return GetJewishHolidayByLine(36);
			case JewishHolidayEnum.YomHazicaron:
				return GetJewishHolidayByLine(37);
			case JewishHolidayEnum.YomHaatzmaut:
				return GetJewishHolidayByLine(38);
	
			case JewishHolidayEnum.PessachSheni:
				return GetJewishHolidayByLine(39);
			case JewishHolidayEnum.YomYerushalayim:
				return GetJewishHolidayByLine(40);
			case JewishHolidayEnum.LagBaomer:
				return GetJewishHolidayByLine(41);
	
			case JewishHolidayEnum.ErevShavuoth:
				return GetJewishHolidayByLine(42);
			case JewishHolidayEnum.Shavuoth:
				return GetJewishHolidayByLine(43);
			case JewishHolidayEnum.ShavuothI:
				return GetJewishHolidayByLine(44);
			case JewishHolidayEnum.ShavuothII:
				return GetJewishHolidayByLine(45);
	
			case JewishHolidayEnum.TzomTammuz:
				return GetJewishHolidayByLine(46);
	
			case JewishHolidayEnum.FastofAv:
				return GetJewishHolidayByLine(47);
			case JewishHolidayEnum.TuBeav:
				return GetJewishHolidayByLine(48);
	
			case JewishHolidayEnum.RoshHodesh:
				return GetJewishHolidayByLine(49);
			// Any value without a case gets an empty string. This includes RoshHodesh1 and
			// RoshHodesh2, which GetHolidaysForDate can return.
			default:
				return "";
		}
	}
}
