/*
 * Wraps a DateTime as a year-month value for the game calendar; AddMonths returns a new YM rather
 * than changing this one. Comparisons use only year and month, through the "yyyyMM" text turned
 * into a number by ToInt. Subtraction gives the gap in whole months.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;
using Bitverse.View;

[Serializable]
public class YM
{
    public YM()
    {
    }

    public YM (string ym)
    {
        // DateTime.Parse follows the current culture when reading the text.
        CurrentTime = DateTime.Parse(ym);
    }

    public YM (DateTime datetime)
    {
        CurrentTime = datetime;
    }

    public DateTime CurrentTime { get; set; }

    [XmlIgnore]
    public int Year { get { return CurrentTime.Year; } }
    [XmlIgnore]
    public int Month { get { return CurrentTime.Month; } }

    public YM AddMonths(int months)
    {
        return new YM (CurrentTime.AddMonths (months));
    }

    public override string ToString ()
    {
        // In a custom format, "/" stands for the culture's date separator, so the text can differ
        // between cultures.
        return CurrentTime.ToString ("yyyy/MM");
    }

    public string ToString (string format)
    {
        return CurrentTime.ToString (format);
    }

    public static bool operator == (YM ym1, YM ym2)
    {
        if (ReferenceEquals (ym1, ym2)) {
            return true;
        }

        if ((object)ym1 == null || (object)ym2 == null) {
            return false;
        }

        // Only year and month count, so two values in the same month but on different days are
        // equal.
        return ym1.ToString ("yyyyMM").ToInt () == ym2.ToString ("yyyyMM").ToInt ();
    }

    public static bool operator != (YM ym1, YM ym2)
    {
        if (ReferenceEquals (ym1, ym2)) {
            return false;
        }

        if ((object)ym1 == null || (object)ym2 == null) {
            return true;
        }

        return !(ym1.ToString("yyyyMM").ToInt() == ym2.ToString("yyyyMM").ToInt());
    }

    public static bool operator > (YM ym1, YM ym2)
    {
        return ym1.ToString ("yyyyMM").ToInt () > ym2.ToString ("yyyyMM").ToInt ();
    }

    public static bool operator < (YM ym1, YM ym2)
    {
        return ym1.ToString ("yyyyMM").ToInt () < ym2.ToString ("yyyyMM").ToInt ();
    }

    public static bool operator >= (YM ym1, YM ym2)
    {
        return ym1.ToString ("yyyyMM").ToInt () >= ym2.ToString ("yyyyMM").ToInt ();
    }

    public static bool operator <= (YM ym1, YM ym2)
    {
        return ym1.ToString ("yyyyMM").ToInt () <= ym2.ToString ("yyyyMM").ToInt ();
    }

    /// <summary>
    /// Borrows a year when ym1's month is the smaller one: month 3 of year Y minus month 11 of year
    /// Y-1 gives diffMonth 12 + 3 - 11 = 4 and diffYear 0, for a result of 4.
    /// </summary>
    public static int operator - (YM ym1, YM ym2)
    {
        int ym1y = ym1.Year;
        int ym1m = ym1.Month;
        int ym2y = ym2.Year;
        int ym2m = ym2.Month;

        int diffYear;
        int diffMonth;

        if (ym1m < ym2m) {
            diffMonth = 12 + ym1m - ym2m;
            diffYear = ym1y - 1 - ym2y;
        } else {
            diffMonth = ym1m - ym2m;
            diffYear = ym1y - ym2y;
        }

        return ((diffYear * 12) + diffMonth);
    }
}
