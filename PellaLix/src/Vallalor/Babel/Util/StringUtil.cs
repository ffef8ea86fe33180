using SapWas;
using SapWasOriginSOAP;
using Autofac;
using Vallalor.Babel.Session;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using BabelGlobalUtil;

namespace Vallalor.Babel.Util
{
    public partial class StringUtil : BO.Util.ABoUtil
    {
        public const string ActiveFlag = "X";
        /// <summary>
        /// This holds two dashes, not string.Empty. Use string.Empty when a real empty value is
        /// needed.
        /// </summary>
        public const string EmptyString = "--";
        public const char DateSeparator = '.';
        public const string PiecesUnit = "ST";
        public const string Blank = " ";
        public const string CommaSeparator = ",";
        public const string CommaBlankSeparator = ", ";
        public const string OpeningBracket = "(";
        public const string ClosingBracket = ")";
        public const string NewLine = "\n";
        public const char NewLineChar = '\n';
        public const string Return = "\r";
        public const char ReturnChar = '\r';
        public const string DoubleReturn = "\r\r";
        public const string MinusSeparator = " - ";
        public const string Colon = ":";
        public const string SlashSeparator = "/";
        /// <summary>
        /// This is a carriage return, the same as Return, not NewLine.
        /// </summary>
        public const string MultipleChoiceSeparator = Return;
        public const string QuestionMark = "?";
        public const string HashSeparator = "#";
        public const char TimeSeparator = ':';

        public static string HandleQuotationMarks(string input)
        {
            // Every double quote becomes a single quote. Null input throws.
            return input.Replace('"', '\'');
        }
        /// <summary>
        /// Formats a date to a (german) date string (DD.MM.YYYY)
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string GetDateString(DateTime dt)
        {
            // The format follows the current thread culture, so it is DD.MM.YYYY only under a
            // culture that uses that pattern.
            return dt.ToShortDateString();
        }
        /// <summary>
        /// Formats a date to a (german) time string (HH:MM(:SS))
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string GetTimeString(DateTime dt)
        {
            return dt.ToShortTimeString();
        }
        /// <summary>
        /// Formats a date to a short date and time string separated by a blank
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string GetDateTimeString(DateTime dt)
        {
            return dt.ToShortDateString() + " " + dt.ToShortTimeString();
        }
        /// <summary>
        /// Returns a SAP date format (DD.MM.YYY)
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string GetSapDateString(DateTime dt)
        {
            // The format is fixed and does not depend on culture: 5 March 2024 gives "05.03.2024".
            // The year is not padded.
            return FillLeadingZeros(dt.Day.ToString(), 2) + DateSeparator + FillLeadingZeros(dt.Month.ToString(), 2) + DateSeparator + dt.Year.ToString();
        }
        /// <summary>
        /// Returns a SAP time format (HH:MM)
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string GetSapTimeString(DateTime dt)
        {
            return FillLeadingZeros(dt.Hour.ToString(), 2) + TimeSeparator + FillLeadingZeros(dt.Minute.ToString(), 2);
        }
        /// <summary>
        /// Returns a SAP Internal date format (DDMMYYYY)
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string GetSapInternalDateString(DateTime dt)
        {
            // Day comes first here, not year: 5 March 2024 gives "05032024".
            return FillLeadingZeros(dt.Day.ToString(), 2) + FillLeadingZeros(dt.Month.ToString(), 2) + dt.Year.ToString();
        }
        /// <summary>
        /// Returns a SAP timestamp format yyymmddhhmmss
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string GetSapTimestamp(DateTime dt)
        {
            // Year comes first, so the string sorts chronologically. 5 March 2024 14:07:09 gives
            // "20240305140709", which is 14 characters for four-digit years.
            return dt.Year.ToString() + FillLeadingZeros(dt.Month.ToString(), 2) + FillLeadingZeros(dt.Day.ToString(), 2) +
                FillLeadingZeros(dt.Hour.ToString(), 2) + FillLeadingZeros(dt.Minute.ToString(), 2) + FillLeadingZeros(dt.Second.ToString(), 2);
        }
        /// <summary>
        /// Fills a value with zeros so that the length of value is count
        /// </summary>
        /// <param name="val"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string FillLeadingZeros(string val, int count)
        {
            return FillLeading(val, "0", count);
        }
        /// <summary>
        /// Converts a time string into an internal time string (HH:MM) with leading zeros and colon separator
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static string ConvertTime(string time)
        {
            if (string.IsNullOrWhiteSpace(time))
                throw new WrongTimeFormatException(time);

            var span = time.AsSpan().Trim();
            DateTime result;

            if (span.IndexOf(':') >= 0)
            {
                // Space für max. 3 Segmente (HH, MM, SS) auf dem Stack
                Span<int> parts = stackalloc int[3];
                int partCount = 0;

                int start = 0;
                // The loop runs one step past the end so that the segment after the last colon is
                // stored like the others, without a separate step after the loop.
                for (int i = 0; i <= span.Length; i++)
                {
                    if (i == span.Length || span[i] == ':')
                    {
                        // An empty segment ("12::30", ":30", "12:") is rejected here. Rejecting a
                        // fourth segment before it is written keeps the index inside the three
                        // stack slots, so "1:2:3:4" raises WrongTimeFormatException and not an
                        // index error.
                        if (i == start || partCount == 3)
                            throw new WrongTimeFormatException(time);

                        // Each segment may have at most two characters, so "123:00" fails even
                        // though 123 would parse.
                        parts[partCount++] = ParseNumberTime(span.Slice(start, i - start), 2, time);
                        start = i + 1;
                    }
                }

                int h = parts[0];
                int m = partCount >= 2 ? parts[1] : 0;
                int s = partCount == 3 ? parts[2] : 0;

                result = SafeCreateTime(h, m, s, time);
            }
            else
            {
                switch (span.Length)
                {
                    case 1:
                    case 2: 
                        {
                            int h = ParseNumberTime(span, 2, time);
                            result = SafeCreateTime(h, 0, 0, time);
                            break;
                        }
                    case 3: 
                        {
                            // With three digits the hour is the single leading digit, so "930"
                            // reads as 9:30 and never as 93 hours.
                            int h = ParseNumberTime(span.Slice(0, 1), 1, time);
                            int m = ParseNumberTime(span.Slice(1), 2, time);
                            result = SafeCreateTime(h, m, 0, time);
                            break;
                        }
                    case 4: 
                        {
                            int h = ParseNumberTime(span.Slice(0, 2), 2, time);
                            int m = ParseNumberTime(span.Slice(2), 2, time);
                            result = SafeCreateTime(h, m, 0, time);
                            break;
                        }
                    default:
                        throw new WrongTimeFormatException(time); 
                }
            }

            // The invariant culture keeps the colon and digits fixed whatever the UI culture is.
            // "HH" is the 24-hour clock.
            return result.ToString("HH:mm", CultureInfo.InvariantCulture);
        }

        private static int ParseNumberTime(ReadOnlySpan<char> s, int maxLen, string original)
        {
            // TryParse accepts a sign, and the sign counts toward maxLen. "-5" parses here and is
            // then rejected by the range check in SafeCreateTime.
            if (s.Length == 0 || s.Length > maxLen || !int.TryParse(s, out var v))
                throw new WrongTimeFormatException(original);
            return v;
        }

        private static DateTime SafeCreateTime(int hour, int minute, int second, string original)
        {
            // Checking the range first turns out-of-range parts into WrongTimeFormatException
            // instead of the ArgumentOutOfRangeException the constructor would throw. The date
            // 0001-01-01 only carries the time.
            if (hour < 0 || hour > 23 || minute < 0 || minute > 59 || second < 0 || second > 59)
                throw new WrongTimeFormatException(original);
            return new DateTime(1, 1, 1, hour, minute, second);
        }

        /// <summary>
        /// Null, non-numeric, overflowing and out-of-range input all give false instead of
        /// throwing.
        /// </summary>
        protected static bool IsValidHour(string hour)
        {
            try
            {
                int h = int.Parse(hour);
                if (h < 0 || h > 23)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        protected static bool IsValidMinute(string minute)
        {
            try
            {
                int m = int.Parse(minute);
                if (m < 0 || m > 59)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts a date string into a screen date string (DD.MM.YYYY) with leading zeros and dot
        /// separators. Accepted are "D.M.YY", "DD.MM.YYYY" and the forms in between, and the digits
        /// alone as DDMMYY or DDMMYYYY.
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string ConvertDate(string date)
        {
            if (string.IsNullOrWhiteSpace(date))
                throw new WrongDateFormatException(date);

            var span = date.AsSpan().Trim();
            DateTime result;

            if (span.IndexOf(DateSeparator) >= 0)
            {
                // Day, month and year, in this order.
                Span<int> parts = stackalloc int[3];
                int yearLength = 0;
                int partCount = 0;

                int start = 0;
                // As in ConvertTime, the loop runs one step past the end so that the segment after
                // the last separator is stored like the others.
                for (int i = 0; i <= span.Length; i++)
                {
                    if (i == span.Length || span[i] == DateSeparator)
                    {
                        // An empty segment or a fourth segment is rejected.
                        if (i == start || partCount == 3)
                            throw new WrongDateFormatException(date);

                        // Day and month have at most two digits, the year at most four.
                        parts[partCount] = ParseNumber(span.Slice(start, i - start), partCount == 2 ? 4 : 2, date);
                        if (partCount == 2)
                            yearLength = i - start;
                        partCount++;
                        start = i + 1;
                    }
                }

                if (partCount != 3)
                    throw new WrongDateFormatException(date);

                result = SafeCreateDate(ExpandYear(parts[2], yearLength), parts[1], parts[0], date);
            }
            else
            {
                switch (span.Length)
                {
                    case 6:
                    case 8:
                        {
                            int d = ParseNumber(span.Slice(0, 2), 2, date);
                            int m = ParseNumber(span.Slice(2, 2), 2, date);
                            int y = ParseNumber(span.Slice(4), 4, date);
                            result = SafeCreateDate(ExpandYear(y, span.Length - 4), m, d, date);
                            break;
                        }
                    default:
                        throw new WrongDateFormatException(date);
                }
            }

            // The invariant culture keeps the dots and digits fixed whatever the UI culture is.
            return result.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Converts a date into internal date format (YYYYMMDD)
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string ConvertDate(DateTime dt)
        {
            // The value is built as day, month, then year padded to four digits and handed to the
            // string overload. For example 5 March 2024 gives "05032024".
            return ConvertDate(FillLeadingZeros(dt.Day.ToString(), 2) + FillLeadingZeros(dt.Month.ToString(), 2) + FillLeadingZeros(dt.Year.ToString(), 4));
        }
        /// <summary>
        /// Unified date creation with year input sanitising.
        /// </summary>
        private static DateTime SafeCreateDate(int year, int month, int day, string original)
        {
            // Years before 1900 are rejected. Constructor errors such as 31 February or month 13
            // are rethrown as WrongDateFormatException, so callers handle one exception type.
            if (year < 1900)
                throw new WrongDateFormatException(original);
            try
            {
                return new DateTime(year, month, day);
            }
            catch
            {
                throw new WrongDateFormatException(original);
            }
        }
        private static int ParseNumber(ReadOnlySpan<char> s, int maxLen, string original)
        {
            if (s.Length    == 0
                || s.Length > maxLen
                || !int.TryParse(s, out var v))
                throw new WrongDateFormatException(original);

            return v;
        }
        /// <summary>
        /// Only two-digit years are expanded, with the pivot at 60. 00 to 60 become 2000 to 2060,
        /// and 61 to 99 become 1961 to 1999. Any other length is returned unchanged.
        /// </summary>
        private static int ExpandYear(int year, int originalLength)
        {
            if (originalLength != 2)
                return year;

            return year <= 60 ? 2000 + year
                              : 1900 + year;
        }

        public static string ConvertScheduledTestDateToExternalFormat(string testDateInternal)
        {
            StringBuilder testDate = new StringBuilder();
            // Only exactly 8 characters (YYYYMMDD) are converted, so "20240305" gives
            // "05.03.2024". Any other length gives "", and null throws.
            if (testDateInternal.Length == 8)
            {
                testDate.Append(testDateInternal.Substring(6, 2)).Append('.').Append(testDateInternal.Substring(4, 2)).
                    Append('.').Append(testDateInternal.Substring(0, 4));
            }
            return testDate.ToString();
        }
        /// <summary>
        /// Converts a date string with format (DD.MM.YYYY) into a DateTime
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static DateTime ConvertString2DateTime(string str)
        {
            try
            {
                // Fields are read by position and the separators are never checked, so
                // "05/03/2024" parses as well. Null, short or non-numeric input becomes
                // WrongDateFormatException.
                int day = int.Parse(str.Substring(0, 2));
                int month = int.Parse(str.Substring(3, 2));
                int year = int.Parse(str.Substring(6, 4));

                return new DateTime(year, month, day);
            }
            catch
            {
                throw new WrongDateFormatException(str);
            }
        }
        /// <summary>
        /// Extracts the year out of a sap was date (DD.MM.YYYY)
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string GetYearFromSapWasDate(string date)
        {
            try
            {
                // Reads by position and does not check the separators. Input that is too short is
                // logged and then rethrown to the caller.
                return date.Substring(6, 4);
            }
            catch (Exception ex)
            {
                BO.Util.ABoUtil.log.Error(null, "StringUtil - GetYearFromSapWasDate", ex, "GetYearFromSapWasDate");
                throw ex;
            }
        }
        /// <summary>
        /// Extracts the month out of a sap was date (DD.MM.YYYY)
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string GetMonthFromSapWasDate(string date)
        {
            try
            {
                return date.Substring(3, 2);
            }
            catch (Exception ex)
            {
                BO.Util.ABoUtil.log.Error(null, "StringUtil - GetMonthFromSapWasDate", ex, "GetMonthFromSapWasDate");
                throw ex;
            }
        }
        /// <summary>
        /// Extracts the day out of a sap was date (DD.MM.YYYY)
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string GetDayFromSapWasDate(string date)
        {
            try
            {
                return date.Substring(0, 2);
            }
            catch (Exception ex)
            {
                BO.Util.ABoUtil.log.Error(null, "StringUtil - GetDayFromSapWasDate", ex, "GetDayFromSapWasDate");
                throw ex;
            }
        }
        /// <summary>
        /// Extracts the hour out of a sap was time (HH:MM (:SS))
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static string GetHourFromSapWasTime(string time)
        {
            // The logger is resolved from the container on every call, before the substring is
            // taken.
            ILoggingService logger = DIRegistration.Container.Resolve<ILoggingService>();
            try
            {
                return time.Substring(0, 2);
            }
            catch (Exception ex)
            {
                logger.Error(null, "StringUtil - GetHourFromSapWasTime", ex, "GetHourFromSapWasTime");
                throw ex;
            }
        }
        /// <summary>
        /// Extracts the minute out of a sap was time (HH:MM (:SS))
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static string GetMinuteFromSapWasTime(string time)
        {
            try
            {
                return time.Substring(3, 2);
            }
            catch (Exception ex)
            {
                BO.Util.ABoUtil.log.Error(null, "StringUtil - GetMinuteFromSapWasTime", ex, "GetMinuteFromSapWasTime");
                throw ex;
            }
        }
        public static string GetSecondFromSapWasTime(string time)
        {
            try
            {
                // Requires the HH:MM:SS form. A plain "HH:MM" is too short, so it is logged and
                // rethrown.
                return time.Substring(6, 2);
            }
            catch (Exception ex)
            {
                BO.Util.ABoUtil.log.Error(null, "StringUtil - GetSecondFromSapWasTime", ex, "GetSecondFromSapWasTime");
                throw ex;
            }
        }

        /// <summary>
        /// Fills a value with blanks so that the length of value is count
        /// </summary>
        /// <param name="val"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string FillLeadingBlanks(string val, int count)
        {
            return FillLeading(val, Blank, count);
        }
        /// <summary>
        /// Fills a value with a filler string so that the length is count
        /// </summary>
        /// <param name="val"></param>
        /// <param name="filler"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string FillLeading(string val, string filler, int count)
        {
            // The filler is prepended once per missing character, so a filler of several
            // characters overshoots count. Longer values are never truncated, so
            // FillLeadingZeros("123", 2) stays "123" and "7" with count 2 gives "07". Null input
            // throws.
            string result = val;
            if (result.Length < count)
            {
                int diff = count - result.Length;
                for (int i = 0; i < diff; i++)
                {
                    result = filler + result;
                }
            }
            return result;
        }
        /// <summary>
        /// Creates a screendate (DD.MM.YYYY) out of a sap backend date
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string BuildScreenDateFromSAP(string date)
        {
            // Input shorter than 8 characters gives "". Only the first 8 characters are read, so
            // "20240305123000" gives "05.03.2024". Null throws.
            if (date.Length < 8) return "";

            StringBuilder sb = new StringBuilder();
            sb.Append(date.Substring(6, 2));
            sb.Append(".");
            sb.Append(date.Substring(4, 2));
            sb.Append(".");
            sb.Append(date.Substring(0, 4));

            return sb.ToString();
        }
        /// <summary>
        /// Indicator whether str is the siginificator for an active flag (str == "X")
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool FlagIsActive(string str)
        {
            // The check ignores case, so "x" and "X" count as active. Null, " X" and every other
            // value are inactive.
            if (str != null && str.ToUpper().Equals(ActiveFlag))
                return true;
            return false;
        }
        /// <summary>
        /// Creates a stocktype description
        /// </summary>
        /// <param name="stocktype"></param>
        /// <returns></returns>
        public static string GetStocktypeDescription(string stocktype)
        {
            // Codes "1" to "5" map to resource texts. An unknown code, or a missing or empty text,
            // falls back to the code itself.
            IBabelResourceManager rm = DIRegistration.Container.Resolve<IBabelResourceManager>();
            string desc = string.Empty;
            switch(stocktype)
            {
                case "1":
                    desc = rm.GetString("STOCKTYPE_WAREHOUSE");
                    break;
                case "2":
                    desc = rm.GetString("STOCKTYPE_QUALITY_INSPECTION");
                    break;
                case "3":
                    desc = rm.GetString("STOCKTYPE_BLOCKED");
                    break;
                case "4":
                    desc = rm.GetString("STOCKTYPE_CLAIMED");
                    break;
                case "5":
                    desc = rm.GetString("STOCKTYPE_CONSIGNMENT");
                    break;
            }
            if (desc != null && !string.Empty.Equals(desc))
                return desc;
            else
                return stocktype;
        }

        /// <summary>
        /// Formats an collection of messages to one string
        /// separated by a linebreak
        /// </summary>
        /// <param name="rets"></param>
        /// <returns></returns>
        public static string FormatMessages(SapWas.BAPIRET2[] rets)
        {
            // Each message is preceded by "\n", so the joined list starts on a new line. The
            // resource text is used as a format string whose {0} receives the list. An empty array
            // fills {0} with "", and a null array throws.
            string msgs = "";
            foreach (SapWas.BAPIRET2 batchReturn in rets)
            {
                ReturnParam ret = new ReturnParam(batchReturn, manager);
                msgs += "\n" + ret.Message;
            }
            return string.Format(manager.GetString("ERROR_IN_SERVER_PROCESSING") ?? "", msgs);
        }
        /// <summary>
        /// Formats an collection of messages to one string
        /// separated by a linebreak
        /// </summary>
        /// <param name="rets"></param>
        /// <returns></returns>
        public static string FormatMessages(SapWasOriginSOAP.BAPIRET2[] rets)
        {
            // This overload handles the SapWasOriginSOAP type and resolves its resource manager
            // from the container.
            IBabelResourceManager rm = DIRegistration.Container.Resolve<IBabelResourceManager>();
            string msgs = "";
            foreach (SapWasOriginSOAP.BAPIRET2 batchReturn in rets)
            {
                ReturnParam ret = new ReturnParam(batchReturn, rm);
                msgs += "\n" + ret.Message;
            }
            return string.Format(rm.GetString("ERROR_IN_SERVER_PROCESSING") ?? "", msgs);
        }
        /// <summary>
        /// Returns the message of all and only the error messages
        /// in the given BAPIRET2 array
        /// </summary>
        /// <param name="rets"></param>
        /// <returns></returns>
        public static string FormatErrorMessages(SapWas.BAPIRET2[] rets)
        {
            var errorRets = new List<SapWas.BAPIRET2>();
            foreach (SapWas.BAPIRET2 batchReturn in rets)
            {
                // Only entries whose TYPE exactly equals ReturnParam.Error are kept, so a null
                // TYPE throws. The kept entries go through the SapWas overload.
                if (batchReturn.TYPE.Equals(ReturnParam.Error))
                    errorRets.Add(batchReturn);
            }
            return FormatMessages(errorRets.ToArray());
        }
        /// <summary>
        /// To be used in conjunction with the product check service
        /// to indicate to the user that some items will be processed,
        /// some will not
        /// </summary>
        /// <param name="productDict">the successfully looked up materials</param>
        /// <param name="materialNumbers">the unprocessable material numbers</param>
        /// <returns></returns>
        public static string FormatUnprocessableMaterialsMessage(Dictionary<string, BO.Product> productDict, List<string> materialNumbers)
        {
            IBabelResourceManager rm = DIRegistration.Container.Resolve<IBabelResourceManager>();
            // The header comes first, then each number after a blank line. The description in
            // brackets appears on the next line only when the number is a key in productDict.
            StringBuilder materials = new StringBuilder(rm.GetString("DIALOG_UNPROCESSABLE_ITEMS"));
            foreach (string matNr in materialNumbers)
            {
                materials.Append(NewLine).Append(NewLine).Append(matNr);
                if (productDict.ContainsKey(matNr))
                    materials.Append(NewLine).Append(Blank).Append(OpeningBracket).Append(productDict[matNr].GetProductDescription().Description).Append(ClosingBracket);
            }
            return materials.ToString();
        }

        /// <summary>
        /// Converts the given customer number into the internal SAP format.
        /// If the conversion fails, the initial number is returned
        /// </summary>
        /// <param name="customerNumber"></param>
        /// <returns></returns>
        public static string ConvertCustomerNumberToInternalFormat(string customerNumber)
        {
            // Numbers within int range are padded to 10 digits, so "4711" gives "0000004711". Text
            // that does not parse, null, and values above 2147483647 are returned unchanged.
            // int.Parse tolerates surrounding whitespace, so " 42 " gives "0000000042".
            int customerNumberLng;
            try
            {
                customerNumberLng = int.Parse(customerNumber);
            }
            catch
            {
                return customerNumber;
            }
            return string.Format("{0:0000000000}", customerNumberLng);
        }
        /// <summary>
        /// This is the counterpart to the padding converters: "0004711" gives "4711", and an
        /// all-zero value such as "000" gives "0", not "". Null and empty are returned as they are.
        /// </summary>
        public static string CutLeadingZeros(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return number;
            }

            string result = number.TrimStart('0');

            return result.Length == 0 ? "0" : result;
        }

        /// <summary>
        /// Converts the given production order number into the internal SAP format.
        /// If the conversion fails, the initial number is returned in upper case
        /// </summary>
        /// <param name="productionOrder"></param>
        /// <returns></returns>
        public static string ConvertProductionOrderNumberToInternalFormat(string productionOrder)
        {
            // Numeric input is padded to 12 digits. Anything else is returned upper-cased, so
            // "ab12" gives "AB12". Null passes the failed parse and then throws on ToUpper.
            int productionOrderNrLng;
            try
            {
                productionOrderNrLng = int.Parse(productionOrder);
            }
            catch
            {
                return productionOrder.ToUpper();
            }
            return string.Format("{0:000000000000}", productionOrderNrLng);
        }
        /// <summary>
        /// Converts the given gl account into the internal SAP format.
        /// If the conversion fails, the initial number is returned in upper case
        /// </summary>
        /// <param name="glAccount"></param>
        /// <returns></returns>
        public static string ConvertGlAccountToInternalFormat(string glAccount)
        {
            // Numeric input is padded to 10 digits. Anything else is returned upper-cased, and
            // null throws on ToUpper.
            int glAccountLng;
            try
            {
                glAccountLng = int.Parse(glAccount);
            }
            catch
            {
                return glAccount.ToUpper();
            }
            return string.Format("{0:0000000000}", glAccountLng);
        }

        /// <summary>
        /// Converts the given shipment into the internal SAP format.
        /// If the conversion fails, the initial number is returned
        /// </summary>
        /// <param name="shipment"></param>
        /// <returns></returns>
        public static string ConvertShipmentNumberToInternalFormat(string shipment)
        {
            // Padded to 10 digits. Unparsable input, including null, is returned unchanged.
            int shipmentNrLng;
            try
            {
                shipmentNrLng = int.Parse(shipment);
            }
            catch
            {
                return shipment;
            }
            return string.Format("{0:0000000000}", shipmentNrLng);
        }
        /// <summary>
        /// Converts the given delivery number into the internal SAP format.
        /// If the conversion fails, the initial number is returned
        /// </summary>
        /// <param name="delivery"></param>
        /// <returns></returns>
        public static string ConvertDeliveryNumberToInternalFormat(string delivery)
        {
            // Padded to 10 digits. Unparsable input, including null, is returned unchanged.
            int deliveryLng;
            try
            {
                deliveryLng = int.Parse(delivery);
            }
            catch
            {
                return delivery;
            }
            return string.Format("{0:0000000000}", deliveryLng);

        }
        /// <summary>
        /// Converts the given sales order number into the internal SAP format.
        /// If the conversion fails, the initial number is returned
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string ConvertSalesOrderNumberToInternalFormat(string number)
        {
            // Parsing as long lets numbers beyond int range still be formatted. Inputs longer than
            // 10 digits keep all their digits, so "12345678901" is unchanged.
            long number_lng;
            try
            {
                number_lng = long.Parse(number);
            }
            catch
            {
                return number;
            }
            return string.Format("{0:0000000000}", number_lng);
        }
        /// <summary>
        /// Converts the given order number into the internal SAP format.
        /// If the conversion fails, the initial number is returned
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string ConvertOrderNumberToInternalFormat(string number)
        {
            // Parsing as long allows large values. The result is padded to 12 digits, so "4711"
            // gives "000000004711".
            long number_lng;
            try
            {
                number_lng = long.Parse(number);
            }
            catch
            {
                return number;
            }
            return string.Format("{0:000000000000}", number_lng);
        }
        /// <summary>
        /// Converts the given position into the internal SAP format.
        /// If the conversion fails, the initial position is returned
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public static string ConvertOrderPositionToInternalFormat(string position)
        {
            // Positions are padded to 6 digits, so "10" gives "000010".
            int pos_lng;
            try
            {
                pos_lng = int.Parse(position);
            }
            catch
            {
                return position;
            }
            return string.Format("{0:000000}", pos_lng);
        }

        /// <summary>
        /// Formats the list of container messages into user friendly
        /// strings containing linebreaks
        /// </summary>
        /// <param name="messages"></param>
        /// <returns></returns>
        public static string FormatContainerMessages(List<BO.ContainerMessage> messages)
        {
            // A blank line separates messages, with none in front of the first. While the result
            // is still empty, the next text is assigned without a separator, so leading empty
            // texts leave no gap. An empty list gives "".
            string contMsg = string.Empty;
            foreach (BO.ContainerMessage msg in messages)
            {
                if (contMsg.Equals(string.Empty))
                    contMsg = msg.MessageText;
                else
                    contMsg += NewLine + NewLine + msg.MessageText;
            }
            return contMsg;
        }
        /// <summary>
        /// Formats a cylinder object into a user friendly information string.
        /// Containing barcode, plant, ownernumber, mattnr, testdate, testpressure
        /// </summary>
        /// <param name="cylinder"></param>
        /// <returns></returns>
        public static string FormatCylinderInfo(Vallalor.Babel.BO.Cylinder cylinder)
        {
            IBabelResourceManager rm = DIRegistration.Container.Resolve<IBabelResourceManager>();
            // The output begins with a blank line, and each label is followed by ": ".
            StringBuilder sb = new StringBuilder(NewLine).Append(NewLine);
            sb.Append(rm.GetString("BARCODE")).Append(Colon).Append(Blank).Append(cylinder.Barcode).Append(NewLine)
                .Append(rm.GetString("PLANT")).Append(Colon).Append(Blank).Append(cylinder.Plant).Append(NewLine)
                .Append(rm.GetString("PRODUCTNR")).Append(Colon).Append(Blank).Append(cylinder.MatNrEmpty).Append(NewLine)
				.Append(rm.GetString("OWNERNR")).Append(Colon).Append(Blank).Append(cylinder.ContainerNumb).Append(NewLine)
                .Append(rm.GetString("TESTDATE")).Append(Colon).Append(Blank).Append(cylinder.NextImpDate).Append(NewLine)
                .Append(rm.GetString("TESTPRESSURE")).Append(Colon).Append(Blank).Append(cylinder.TestPressure);

            return sb.ToString();
        }
        /// <summary>
        /// Creates a comma separated barcode list string or a multi line separated barcode list
        /// string depending on the value of paramter separateLine
        /// </summary>
        /// <param name="containers"></param>
        /// <param name="separateLine"></param>
        /// <returns></returns>
        public static string CreateBarcodeList(List<BO.IContainer> containers, bool separateLine)
        {
            return CreateBarcodeList(containers, separateLine, false);
        }
        /// <summary>
        /// Creates a comma separated barcode list string or a multi line separated barcode list
        /// string depending on the value of paramter separateLine.
        /// Optionally the claim lable is appended to the barcodes separated by a blank
        /// </summary>
        /// <param name="containers"></param>
        /// <param name="separateLine"></param>
        /// <returns></returns>
        public static string CreateBarcodeList(List<BO.IContainer> containers, bool separateLine, bool claimLabel)
        {
            // Separators go only between items. Line mode adds a trailing newline but no leading
            // one, so ["A","B"] gives "A\nB\n". An empty list gives "". Claim labels are added
            // only for containers that implement IBatchable.
            StringBuilder bc = new StringBuilder();
            foreach (BO.IContainer cont in containers)
            {
                if (bc.Length > 0)
                {
                    if (separateLine)
                    {
                        bc.Append(NewLine);
                    }
                    else
                    {
                        bc.Append(CommaSeparator);
                        bc.Append(Blank);
                    }
                }
                bc.Append(cont.Barcode);
                if (claimLabel && cont is BO.IBatchable)
                {
                    bc.Append(Blank).Append(OpeningBracket).Append((cont as BO.IBatchable).ClaimLabel).Append(ClosingBracket);
                }
            }
            if (separateLine && bc.Length > 0)
            {
                bc.Append(NewLine);
            }
            return bc.ToString();
        }
        /// <summary>
        /// Creates a comma separated barcode list string or a multi line separated barcode list
        /// string depending on the value of paramter separateLine
        /// </summary>
        /// <param name="barcodes"></param>
        /// <param name="separateLine"></param>
        /// <returns></returns>
        public static string CreateBarcodeList(ICollection<string> barcodes, bool separateLine)
        {
            // Unlike the container overload, line mode puts a newline before every barcode.
            // ["A","B"] gives "\nA\nB\n", and comma mode gives "A, B".
            string bc = string.Empty;
            foreach(string barcode in barcodes)
            {
                if (separateLine)
                {
                    bc += NewLine;
                }
                else if(!bc.Equals(string.Empty))
                {
                    bc += CommaSeparator;
                    bc += Blank;
                }
                bc += barcode;
            }
            if(separateLine && !bc.Equals(string.Empty))
            {
                bc += NewLine;
            }
            return bc;
        }
        /// <summary>
        /// Creates a comma separated container number list string or a multi line separated 
        ///container number list string depending on the value of paramter separateLine
        /// </summary>
        /// <param name="containers"></param>
        /// <param name="separateLine"></param>
        /// <returns></returns>
        public static string CreateContainerNumberList(List<BO.IContainer> containers, bool separateLine)
        {
            // Line mode adds a newline only before the first item, and later items are still comma
            // separated. ["1","2"] gives "\n1, 2\n". A container with an empty ContainerNumb is
            // shown as its barcode in brackets, and a null ContainerNumb throws.
            string cont = string.Empty;
            foreach (BO.IContainer container in containers)
            {
                if (!cont.Equals(string.Empty))
                {
                    cont += CommaSeparator;
                    cont += Blank;
                }
                else if(separateLine)
                {
                    cont += NewLine;
                }
                if (!container.ContainerNumb.Equals(string.Empty))
                {
                    cont += container.ContainerNumb;
                }
                else
                {
                    cont += OpeningBracket + container.Barcode + ClosingBracket;
                }
            }
            if (separateLine && !cont.Equals(string.Empty))
            {
                cont += NewLine;
            }
            return cont;
        }
        /// <summary>
        /// Creates a comma separated claim label list string or a multi line separated 
        ///claim label list string depending on the value of paramter separateLine
        /// </summary>
        /// <param name="containers"></param>
        /// <param name="separateLine"></param>
        /// <returns></returns>
        public static string CreateClaimLabelList(List<BO.IBatchable> containers, bool separateLine)
        {
            // Same layout as the container number list: one leading newline in line mode, ", "
            // between labels and a trailing newline when the list is not empty.
            string containerStr = string.Empty;
            foreach (BO.IBatchable container in containers)
            {
                if (!containerStr.Equals(string.Empty))
                {
                    containerStr += CommaSeparator;
                    containerStr += Blank;
                }
                else if (separateLine)
                {
                    containerStr += NewLine;
                }
                containerStr += container.ClaimLabel;
            }
            if (separateLine && !containerStr.Equals(string.Empty))
            {
                containerStr += NewLine;
            }
            return containerStr;
        }
        /// <summary>
        /// Every entry, the first one included, is preceded by a newline and written as "key:
        /// value", in dictionary enumeration order.
        /// </summary>
        public static string CreateBarcodeDictionaryList(Dictionary<string, string> barcodeDictionary)
        {

            StringBuilder bc = new StringBuilder();
            foreach (string key in barcodeDictionary.Keys)
            {
                bc.Append(NewLine);
                bc.Append(key).Append(Colon).Append(Blank).Append(barcodeDictionary[key]);
            }
            return bc.ToString();
        }
        /// <summary>
        /// Cuts off trailing zeros behind the decimal separator
        /// if there are any
        /// </summary>
        /// <param name="qty"></param>
        /// <returns></returns>
        public static string QuantityCutZeroDecimals(decimal qty)
        {
            // The current culture decides the separator, and trimming happens only when it is
            // present, so "100" keeps its zeros. Decimal keeps its scale: with a comma culture
            // 1.50m gives "1,50" and is trimmed to "1,5", and 2.000m gives "2".
            string qtyStr = qty.ToString();
            if (qtyStr.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]) >= 0)
            {
                qtyStr = qtyStr.TrimEnd(new char[] { '0' });
                qtyStr = qtyStr.TrimEnd(new char[] { CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0] });
            }
            return qtyStr;
        }

        /// <summary>
        /// Formats the given pressure ready to append the returned string
        /// to a container type string. Only used for cylinders!
        /// </summary>
        /// <param name="pressure"></param>
        /// <returns></returns>
        public static string GetPressureString(BO.Pressure pressure)
        {
            // The leading blank lets the result be appended straight to a type text. Any value not
            // listed gives "".
            switch (pressure)
            {
                case BO.Pressure.Bar150:
                    return " (150 bar)";
                case BO.Pressure.Bar200:
                    return " (200 bar)";
                case BO.Pressure.Bar300:
                    return " (300 bar)";
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Creates a container type string in the correct user language
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetContainerTypeString(BO.ContainerType type)
        {
            // Any value not listed falls back to the cylinder and bundle texts joined by ", ".
            IBabelResourceManager rm = DIRegistration.Container.Resolve<IBabelResourceManager>();
            string container = string.Empty;
            switch (type)
            {
                case BO.ContainerType.Cylinder:
                    container = rm.GetString("CYLINDER");
                    break;
                case BO.ContainerType.Bundle:
                    container = rm.GetString("BUNDLE");
                    break;
                case BO.ContainerType.IceBin:
                    container = rm.GetString("ICEBIN");
                    break;
                case BO.ContainerType.Pallet:
                    container = rm.GetString("PALLET");
                    break;
                case BO.ContainerType.Generic:
                    container = rm.GetString("GENERIC_CONTAINER");
                    break;
                default:
                    container = rm.GetString("CYLINDER") + CommaBlankSeparator + rm.GetString("BUNDLE");
                    break;
            }
            return container;
        }

        /// <summary>
        /// Converts the string to an integer value and
        /// returns 0 if the conversion fails
        /// </summary>
        /// <param name="intValue"></param>
        /// <returns></returns>
        public static int ConvertToInteger(string intValue)
        {
            try
            {
                // Null yields 0 from Convert.ToInt32, and overflow or non-numeric text also yields
                // 0. A result of 0 therefore cannot be told apart from a real "0".
                return System.Convert.ToInt32(intValue);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Converts the string to an integer value and
        /// returns -1 if the conversion fails or 0 if the counter was "-" (totally empty)
        /// </summary>
        /// <param name="counter"></param>
        /// <returns></returns>
        public static int ConvertFillingCounterToInteger(string counter)
        {
            try
            {
                // "-" means a totally empty counter and maps to 0, and unparsable text maps to -1
                // so callers can tell the two apart. Null reaches Convert.ToInt32, which returns 0
                // for a null string.
                if (counter == "-")
                    return 0;
                else
                    return System.Convert.ToInt32(counter);
            }
            catch
            {
                return -1;
            }
        }


        #region Check product authorization for current Tour Stop / công đoạn
        /// <summary>
        /// The checks run in the order medical device, drug, standard material, and the first flag
        /// set wins. The resource text's {0} receives the product number. With no flag set, the
        /// generic unexpected error is returned.
        /// </summary>
        public static string GetProductNotAllowedErrorMsg(BO.Product product)
        {
            IBabelResourceManager rm = DIRegistration.Container.Resolve<IBabelResourceManager>();
            if (product.IsMedicalDevice)
            {
                return String.Format(rm.GetString("ERROR_NO_AUTH_FOR_MEDICAL_DEVICES"), product.ProductNumber);
            }
            else if (product.IsDrugMaterial)
            {
                return String.Format(rm.GetString("ERROR_NO_AUTH_FOR_DRUG_MATERIALS"), product.ProductNumber);
            }
            else if (product.IsStandardMaterial)
            {
                return String.Format(rm.GetString("ERROR_NO_AUTH_FOR_STANDARD_MATERIAL"), product.ProductNumber);
            }
            return rm.GetString("ERROR_UNEXPECTED");
        }
        #endregion
    }
}
