/*
 * Maps a personal Hebrew-calendar date, either a birthday or anniversary or a yahrzeit, onto the
 * same occasion in another Hebrew year, using System.Globalization.HebrewCalendar to check leap
 * years and month lengths. PersonalEventDate holds day, month and year as HebrewCalendar numbers,
 * so month 7 is Adar II in a 13-month year but Nisan in a 12-month one, and the rules here shift
 * months around that split. Calculate is the only public entry point and picks one of two private
 * rule sets. Each rule set tests special days in a fixed order and returns at the first match.
 * Otherwise it falls back to shifting months after Adar by one when the two years differ in leap
 * status.
 */
using System;
using System.Globalization;

namespace Yahrzeit
{
    /// <summary>
    /// Value type with public mutable fields; the calculators below fill the fields one by one on
    /// an uninitialised local instead of calling the constructor.
    /// </summary>
    public struct PersonalEventDate : IComparable
    {
        public int day;
        public int month;
        public int year;        

        // day - value between 1 to 30
        // month - the month number of HebrewCalendar: on normal years, a value between 1 to 12 (1=Tishrei, 2=Cheshvan, 3=Kislev and so forth)
        //         On leap years, a value between 1 to 13 (1=Tishrei, 2=Cheshvan, ... 6=Adar1, 7=Adar2, 8=Nisan and so forth)
        // year - the hebrew year of this event
        public PersonalEventDate(int day, int month, int year)
        {
            this.day = day;   
            this.month = month;
            this.year = year;
        }
        /// <summary>
        /// Orders dates by converting both to DateTime through HebrewCalendar, so the order follows
        /// real time rather than the leap-dependent month numbers; o must be a boxed
        /// PersonalEventDate or the cast throws InvalidCastException, and a day or month that does
        /// not exist in its year makes the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public int CompareTo(object o)
        {
            HebrewCalendar hebrewCalendar = new HebrewCalendar();
            DateTime dt = new DateTime(year, month, day, hebrewCalendar);
            PersonalEventDate otherPe = (PersonalEventDate)o;
            DateTime dtOther = new DateTime(otherPe.year, otherPe.month, otherPe.day, hebrewCalendar);
            return dt.CompareTo(dtOther);
        }
    }

    public class PersonalEvents
    {        
        /// <summary>
        /// Every type other than BirthdayOrAnniversary goes through the yahrzeit rules. In both
        /// paths the returned year is always yearToCalculate; only day and month are adapted.
        /// </summary>
        public static PersonalEventDate Calculate(PersonalEventDate personalEvent, PersonalEventType type, int yearToCalculate)
        {
            if (type == PersonalEventType.BirthdayOrAnniversary)
                return CalculateBirthday(personalEvent, yearToCalculate);
            else
                return CalculateYahrzeit(personalEvent, yearToCalculate);
           
        }
        

        /// <summary>
        /// Birthday rule: a day missing in the target year moves forward to the first day of the
        /// following month, and Adar dates follow the leap status of the target year.
        /// </summary>
        private static PersonalEventDate CalculateBirthday(PersonalEventDate personalEvent, int yearToCalculate)
        {
            HebrewCalendar hebrewCalendar = new HebrewCalendar();

            // Was the original event a leap year?         
            bool leapYearPersonalEvent = false;
            // A year with 13 months is a leap year; the flags for the event year and the target
            // year decide the Adar cases and the default month shift below.
            if (hebrewCalendar.GetMonthsInYear(personalEvent.year) == 13)
                leapYearPersonalEvent = true;

            // Is the year to calculate leap year?         
            bool leapYearYearToCalculate = false;
            if (hebrewCalendar.GetMonthsInYear(yearToCalculate) == 13)
                leapYearYearToCalculate = true;

            #region 30 Cheshvan
            if (personalEvent.day == 30 && personalEvent.month == 2)
            {
                // Cheshvan has 29 or 30 days depending on the year, so the 30th is kept only when
                // the target year has it; otherwise the result is the next day, 1 of month 3,
                // Kislev.
                if (hebrewCalendar.GetDaysInMonth(yearToCalculate, 2) == 30) // year to calculate has 30 Cheshvan
                {
                    PersonalEventDate pe;
                    pe.day = 30;
                    pe.month = 2;
                    pe.year = yearToCalculate;
                    return pe;
                }
                else // no 30 Cheshvan - 1 Kislev
                {
                    PersonalEventDate pe;
                    pe.day = 1;
                    pe.month = 3;
                    pe.year = yearToCalculate;
                    return pe;
                }
            }
            #endregion

            #region 30 Kislev
            // The same rule applies to Kislev: when the target year has no 30th, the result is 1
            // of month 4.
            if (personalEvent.day == 30 && personalEvent.month == 3)
            {
                if (hebrewCalendar.GetDaysInMonth(yearToCalculate, 3) == 30)
                {
                    PersonalEventDate pe;
                    pe.day = 30;
                    pe.month = 3;
                    pe.year = yearToCalculate;
                    return pe;
                }
                else
                {
                    PersonalEventDate pe;
                    pe.day = 1;
                    pe.month = 4;
                    pe.year = yearToCalculate;
                    return pe;
                }
            }
            #endregion

            #region leap year 30 Adar 1
            // In a leap event year, month 6 is Adar I, which has 30 days. A 12-month year has no
            // such day, so the result is 1 of month 7, which in that year is Nisan. Into another
            // leap year this block does not apply, and the default keeps 30 Adar I.
            if (personalEvent.day == 30 && personalEvent.month == 6 && leapYearPersonalEvent == true && leapYearYearToCalculate == false)
            {
                PersonalEventDate pe;
                pe.day = 1;
                pe.month = 7;
                pe.year = yearToCalculate;
                return pe;
            }
            #endregion

            #region special case 
            // Adar II, month 7 of a leap event year, keeps its day and becomes month 7 in a leap
            // target year. In a 12-month target year it becomes month 6, the only Adar.
            if (personalEvent.month == 7 && leapYearPersonalEvent == true)
            {
                PersonalEventDate pe;
                pe.day = personalEvent.day;
                if (leapYearYearToCalculate == true)
                    pe.month = 7;
                else
                    pe.month = 6;
                pe.year = yearToCalculate;
                return pe;
            }
            #endregion

            #region special case 
            if (personalEvent.month == 6 && leapYearPersonalEvent == false && leapYearYearToCalculate == true)
            {
                PersonalEventDate pe;
                pe.day = personalEvent.day;
                pe.month = 7;
                pe.year = yearToCalculate;
                return pe;
            }
            #endregion
            // Default - any other case
            PersonalEventDate peDefault;
            peDefault.day = personalEvent.day;
            peDefault.month = personalEvent.month;

            if (peDefault.month > 6)
            {
                if (leapYearPersonalEvent == true && leapYearYearToCalculate == false)
                    peDefault.month = peDefault.month - 1;

                if (leapYearPersonalEvent == false && leapYearYearToCalculate == true)
                    peDefault.month = peDefault.month + 1;
            }

            peDefault.year = yearToCalculate;
            return peDefault;
        }

        // Yahrzeit calculation - like the birthday calculation, but a missing 30th of Cheshvan/Kislev
        // depends on the year after the event, and 30 Adar 1 falls on 30 Shevat in a normal year

        private static PersonalEventDate CalculateYahrzeit(PersonalEventDate personalEvent, int yearToCalculate)
        {
            HebrewCalendar hebrewCalendar = new HebrewCalendar();

            // Was the original event a leap year?         
            bool leapYearPersonalEvent = false;
            if (hebrewCalendar.GetMonthsInYear(personalEvent.year) == 13)
                leapYearPersonalEvent = true;

            // Is the year to calculate leap year?         
            bool leapYearYearToCalculate = false;
            if (hebrewCalendar.GetMonthsInYear(yearToCalculate) == 13)
                leapYearYearToCalculate = true;
            
            if (personalEvent.day == 30 && personalEvent.month == 2)
            {
                if (hebrewCalendar.GetDaysInMonth(yearToCalculate, 2) == 30) // year to calculate has 30 Cheshvan
                {
                    PersonalEventDate pe;
                    pe.day = 30;
                    pe.month = 2;
                    pe.year = yearToCalculate;
                    return pe;
                }
                else // no 30 Cheshvan this year
                {
                    // The choice uses the Cheshvan length of the year after the event, not of the
                    // target year. If that Cheshvan has 30 days, the result is 1 Kislev; if it has
                    // 29, the result is 29 Cheshvan. For example, with 29 days there, every target
                    // year without a 30th Cheshvan gives 29/2.
                    int dayCountInYearAfterToCalculate = hebrewCalendar.GetDaysInMonth(personalEvent.year + 1, 2);
                    if (dayCountInYearAfterToCalculate == 30)
                    {
                        PersonalEventDate pe;
                        pe.day = 1;
                        pe.month = 3;
                        pe.year = yearToCalculate;
                        return pe;
                    }
                    else
                    {
                        PersonalEventDate pe;
                        pe.day = 29;
                        pe.month = 2;
                        pe.year = yearToCalculate;
                        return pe;
                    }
                }
            }

            if (personalEvent.day == 30 && personalEvent.month == 3)
            {
                if (hebrewCalendar.GetDaysInMonth(yearToCalculate, 3) == 30)
                {
                    PersonalEventDate pe;
                    pe.day = 30;
                    pe.month = 3;
                    pe.year = yearToCalculate;
                    return pe;
                }
                else
                {
                    // Kislev follows the same choice, again using the month length in the year
                    // after the event: 30 days gives 1 of month 4, and 29 days gives 29 Kislev.
                    int dayCountInYearAfterToCalculate = hebrewCalendar.GetDaysInMonth(personalEvent.year + 1, 3);
                    if (dayCountInYearAfterToCalculate == 30)
                    {
                        PersonalEventDate pe;
                        pe.day = 1;
                        pe.month = 4;
                        pe.year = yearToCalculate;
                        return pe;
                    }
                    else
                    {
                        PersonalEventDate pe;
                        pe.day = 29;
                        pe.month = 3;
                        pe.year = yearToCalculate;
                        return pe;
                    }
                }
            }

            if (personalEvent.day == 30 && personalEvent.month == 6 && leapYearPersonalEvent == true)
            {
                if (leapYearYearToCalculate == false) // current year is not leap year
                {
                    PersonalEventDate pe;
                    pe.day = 30;
                    pe.month = 5;
                    pe.year = yearToCalculate;
                    return pe;
                }                
            }

            // Adar II is handled as in the birthday rule: month 7 in a leap target year, month 6
            // otherwise, with the day unchanged.
            if (personalEvent.month == 7 && leapYearPersonalEvent == true)
            {
                PersonalEventDate pe;
                pe.day = personalEvent.day;
                if (leapYearYearToCalculate == true)
                    pe.month = 7;
                else
                    pe.month = 6;
                pe.year = yearToCalculate;
                return pe;
            }

            // Default - any other case
            PersonalEventDate peDefault;
            peDefault.day = personalEvent.day;
            peDefault.month = personalEvent.month;

            if (peDefault.month > 6)
            {
                if (leapYearPersonalEvent == true && leapYearYearToCalculate == false)
                    peDefault.month = peDefault.month - 1;

                if (leapYearPersonalEvent == false && leapYearYearToCalculate == true)
                    peDefault.month = peDefault.month + 1;
            }

            peDefault.year = yearToCalculate;
            return peDefault;

        }
    }    
}
