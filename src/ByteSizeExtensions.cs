/*
 * Formats a byte count in a chosen binary unit with two decimals and a trailing "s", so 1536 in KB
 * becomes "1.50KBs".
 */
using System;

public static class ByteSizeExtensions
{
    public enum SizeUnits
    {
        Byte, KB, MB, GB, TB, PB, EB, ZB, YB
    }

    public static string ToSize(this long value, SizeUnits unit)
    {
        return (value / Math.Pow(1024, (long)unit)).ToString(STRING_FORMAT) + unit + "s";
    }

    public static string ToSize(this ulong value, SizeUnits unit)
    {
        return ToSize((long)value, unit);
    }

    private const string STRING_FORMAT = "0.00";
}
