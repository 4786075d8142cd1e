/*
 * Provides small helpers: padding or capping a string list, converting between DateTime and
 * strings, and turning possibly-null objects into strings. Every date conversion goes through
 * BuildDateTimeFormatString. A string written by dateToString with a given set of flags and
 * delimiters therefore parses back through stringToDate when the same options are passed.
 * stringToDate traps exceptions and only traces them, so a failed parse comes back as
 * default(DateTime) instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Versioning;
using System.Text;
using QuameFen.Shared.CloudStorage.Common.Diagnostics;

namespace QuameFen.Shared.CloudStorage.Common.Utilities
{
    public class Utils
    {

        /// <summary>
        /// Appends elements while the list holds at most iSize entries, counting entries already in
        /// the list. With iSize 2, an empty list given a, b, c, d becomes a, b, c, and a shorter
        /// list is padded with empty strings up to iSize + 1 entries. A negative iSize appends
        /// everything and pads nothing, and a null list is returned as null.
        /// </summary>
        public static List<String> PopulateList(List<String> oList, String[] sElements, int iSize)
        {
            if (oList != null)
            {
                if (sElements != null)
                {
                    foreach (String sElement in sElements)
                    {
                        if (iSize >= 0)
                        {
                            if (oList.Count <= iSize)
                            {
                                oList.Add(sElement);
                            }
                        }
                        else
                        {
                            oList.Add(sElement);
                        }
                    }
                }

                if (iSize >= 0)
                {
                    while (oList.Count <= iSize)
                    {
                        oList.Add("");
                    }
                }
            }

            return oList;
        }



        public static String dateToString(DateTime dConvert)
        {
            // The defaults give a four-digit year, '-' between date parts, 'T' before the time and
            // ':' between time parts, with no milliseconds.
            return dateToString(dConvert, true, false, '-', 'T', ':', (char)0);
        }
        public static String dateToString(DateTime dConvert, Boolean bIncludeMilliseconds)
        {
            return dateToString(dConvert, true, bIncludeMilliseconds, '-', 'T', ':', '.');
        }

        public static String dateToString(DateTime dConvert, Boolean bIncludeCentury, char cDateDelimiter, char cDateTimeSeparator, char cTimeDelimiter)
        {
            return dateToString(dConvert, bIncludeCentury, false, cDateDelimiter, cDateTimeSeparator, cTimeDelimiter, (char)0);
        }

        /// <summary>
        /// Returns the length of the format pattern, not of the formatted text. The defaults give
        /// 24 because each delimiter is stored with its escaping backslash, while the printed
        /// result has 19 characters.
        /// </summary>
        public static int GetFormatStringLength(Boolean bIncludeCentury, Boolean bIncludeMilliseconds, char cDateDelimiter, char cDateTimeSeparator, char cTimeDelimiter, char cMillisecondDelimiter )
        {
            return BuildDateTimeFormatString(bIncludeCentury, bIncludeMilliseconds, cDateDelimiter, cDateTimeSeparator, cTimeDelimiter, cMillisecondDelimiter)?.Length ?? 0;
        }
        /// <summary>
        /// A delimiter of (char)0 leaves that position empty, since each delimiter is added only
        /// when greater than zero. Each added delimiter is preceded by a backslash, so it is taken
        /// literally even when it is a letter that the custom format syntax would otherwise read as
        /// a specifier.
        /// </summary>
        protected static String BuildDateTimeFormatString(Boolean bIncludeCentury, Boolean bIncludeMilliseconds, char cDateDelimiter, char cDateTimeSeparator, char cTimeDelimiter, char cMillisecondDelimiter)
        {
            StringBuilder sbFormat = new StringBuilder();

            try
            {
                if (bIncludeCentury)
                {
                    sbFormat.Append("yyyy");
                }
                else
                {
                    sbFormat.Append("yy");
                }

                if (cDateDelimiter > 0)
                {
                    sbFormat.Append('\\').Append(cDateDelimiter);
                }

                sbFormat.Append("MM");

                if (cDateDelimiter > 0)
                {
                    sbFormat.Append("\\").Append(cDateDelimiter);
                }

                sbFormat.Append("dd");

                if (cDateTimeSeparator > 0)
                {
                    sbFormat.Append("\\").Append(cDateTimeSeparator);
                }

                sbFormat.Append("HH");
                if (cTimeDelimiter > 0)
                {
                    sbFormat.Append("\\").Append(cTimeDelimiter);
                }
                sbFormat.Append("mm");
                if (cTimeDelimiter > 0)
                {
                    sbFormat.Append("\\").Append(cTimeDelimiter);
                }
                sbFormat.Append("ss");

                // The millisecond delimiter matters only when milliseconds are included; otherwise
                // it is ignored.
                if (bIncludeMilliseconds)
                {
                    if (cMillisecondDelimiter > 0)
                    {
                        sbFormat.Append("\\").Append(cMillisecondDelimiter);
                    }
                    sbFormat.Append("fff");
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("[Utils:BuildDateTimeFormatString] E=" + e.ToString());
            }


            return sbFormat.ToString();
        }

        public static String dateToString(DateTime dConvert, Boolean bIncludeCentury, Boolean bIncludeMilliseconds, char cDateDelimiter, char cDateTimeSeparator, char cTimeDelimiter, char cMillisecondDelimiter)
        {
            String sFormat = "";


            //Build the datetime format string.
            sFormat = BuildDateTimeFormatString(bIncludeCentury, bIncludeMilliseconds, cDateDelimiter, cDateTimeSeparator, cTimeDelimiter, cMillisecondDelimiter);

            System.Diagnostics.Trace.WriteLine("[Utils:dateToString] sFormat=" + sFormat);

            // No format provider is passed, so the current culture applies here, while
            // stringToDate parses with the invariant culture.
            return dConvert.ToString(sFormat);
        }

        public static DateTime stringToDate(String sConvert, Boolean bIncludesCentury, Boolean bIncludesMilliseconds, char cDateDelimiter, char cDateTimeSeparator, char cTimeDelimiter, char cMillisecondDelimiter)
        {
            DateTime dReturn = default(DateTime);
            String sFormat = "";

            System.Diagnostics.Trace.WriteLine("[Utils:stringToDate] sConvert=" + forceString(sConvert, "NULL"));

            // Null input and strings over 30 characters skip parsing, and ParseExact failures are
            // caught. In all of these cases the result is default(DateTime), which callers cannot
            // tell apart from a parsed DateTime.MinValue.
            if (sConvert != null && sConvert.Length <= 30)
            {

                try
                {
                    sFormat = BuildDateTimeFormatString(bIncludesCentury, bIncludesMilliseconds, cDateDelimiter, cDateTimeSeparator, cTimeDelimiter, cMillisecondDelimiter);
                    dReturn = DateTime.ParseExact(sConvert, sFormat, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine("[Utils:stringToDate] E=" + e.ToString());
                }
            }

            // The echo uses the five-option overload, which always omits milliseconds even when
            // the input had them.
            System.Diagnostics.Trace.WriteLine("[Utils:stringToDate]     Back=" + Utils.dateToString(dReturn, bIncludesCentury, cDateDelimiter, cDateTimeSeparator, cTimeDelimiter));
            System.Diagnostics.Trace.WriteLine("[Utils:stringToDate] dReturn=" + forceString(dReturn, "NULL!!"));
            return dReturn;
        }

        public static DateTime stringToDate(String sConvert)
        {
            return stringToDate(sConvert, true, false, '-', 'T', ':', (char)0);
        }


        public static void TestHarness()
        {
            System.Diagnostics.Trace.WriteLine("[Utils:TestHarness]");

            // With the millisecond flag false, the 'M' delimiter has no effect, which is why the
            // matching parse call can pass (char)0 for it.
            String sDateTime = dateToString(DateTime.Now, true, false, 'K', 'X', 'T', 'M');
            System.Diagnostics.Trace.WriteLine("[Utils:TestHarness] sDateTime=" + sDateTime);

            DateTime oDate = stringToDate(sDateTime, true, false, 'K', 'X', 'T', (char)0);

            String sDateTime2 = dateToString(DateTime.Now, false, true, 'K', 'X', 'T', '.');
            System.Diagnostics.Trace.WriteLine("[Utils:TestHarness] sDateTime2=" + sDateTime2);


            String sDateTime3 = dateToString(DateTime.Now);
            System.Diagnostics.Trace.WriteLine("[Utils:TestHarness] sDateTime3=" + sDateTime3);

        }

        /// <summary>
        /// Null becomes an empty string through forceString.
        /// </summary>
        public static String ToString(Object obj)
        {
            return forceString(obj);
        }

        /// <summary>
        /// Returns sDefault only for null; any other value, including an empty string, goes through
        /// its own ToString.
        /// </summary>
        public static String forceString(object oValue, String sDefault)
        {
            if (oValue == null)
            {
                return sDefault;
            }
            return oValue.ToString();

        }

        public static String forceString(object oValue)
        {
            if (oValue == null)
            {
                return "";
            }
            return oValue.ToString();

        }
    }
}
