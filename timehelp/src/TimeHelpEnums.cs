/// <summary>
/// What the layout editor designs: a screen of the schedule, or one of the templates that the
/// holiday and Shabbat generators fill in.
/// </summary>
public enum PreviewType { Standard, TemplateHolidays, TemplateCandleLighting, TemplateHavdalah };
public enum HavdalahTypeEnum { Minutes, DegreesBelowHorizon };
public enum JewishDiasporaOrIsrael { Diaspora, Israel };

public enum JewishHolidayEnum {
	ErevRoshHaShana, RoshHaShanaI, RoshHaShanaII, TzomGedaliah, ErevYomKippur, YomKippur,
	ErevSuccoth, Succoth, SuccothI, SuccothII, HolHamoed, HoschanaRaba, SheminiAtzeret, SimhathTorah,
	ChanukkaI, ChanukkaII, ChanukkaIII, ChanukkaIV, ChanukkaV, ChanukkaVI, ChanukkaVII, ChanukkaVIII,
	FastofTebeth, TuBiShevat, FastenEsther, Purim, ShushanPurim, PurimKatan, ShushanPurimKatan,
	ShabbatHagadol, ErevPessach, PessachI, PessachII, PessachVII, PessachVIII,
	YomHashoah, YomHazicaron, YomHaatzmaut, PessachSheni, YomYerushalayim, LagBaomer,
	ErevShavuoth, Shavuoth, ShavuothI, ShavuothII, TzomTammuz, FastofAv, TuBeav,
	RoshHodesh, RoshHodesh1, RoshHodesh2
};
