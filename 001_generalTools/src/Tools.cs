/*
 * Helpers shared by the programs: number separators and formats from the current culture, parsing
 * and formatting of day/month/year date strings, stock and price sums for items sold one by one or
 * in lotes, text splitting and unique tags, and network, file and process utilities. The date
 * methods that take a string pass it through ToDate, which tries the fixed DateFormats with the
 * invariant culture before the current culture's own parsing. When a date can't be read they give
 * back null, "-" or the input. Month names come from the invariant culture through MonthNames,
 * indexed by month number. The constructor runs Library, which fills r, o and dot. Systems stands
 * apart and stops or starts processes by name.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace generalTools
{
    public class Tools
    {
        //Separators and formats: r is the decimal separator of the current culture, o (and dot) the other mark ("0.5".Replace(o, r))
        public string o, r, dot;
        /// <summary>
        /// Thousands-grouped whole number used by Num: 1234567 gives "1,234,567" where the culture
        /// groups digits with commas.
        /// </summary>
        public string Q = "#,##0";

        //Dates are kept as "day/month/year" with the month as a number ("5/3/2024"), so that "LIKE '%/3/%'" finds a month,
        //and shown as "day/month name/year" ("5/March/2024"), which IntMonthDate turns back into the kept form
        private static readonly string[] DateFormats = { "d/M/yyyy", "d/MMMM/yyyy", "d/MMM/yyyy", "d/M/yyyy H:mm:ss", "d/M/yyyy H:mm",
            "yyyy/M/d", "yyyy-M-d", "yyyy-M-d H:mm:ss", "d-M-yyyy", "d.M.yyyy", "d MMMM yyyy" };
        /// <summary>
        /// XOR key shared by EncriptIP and DecriptIP; a code can only be read back with the key it
        /// was made with.
        /// </summary>
        private const string IpKey = "axtposx";

        public Tools()
        {
            // The separators are read once here and are not refreshed on their own; call Library
            // again if the current culture changes later.
            Library();
        }

        public void Library()
        {
            r = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Only two marks are handled: r "," gives o ".", and any other separator, such as ".",
            // gives o ",".
            o = r == "," ? "." : ",";
            dot = o;
        }

        public string Num(long number)
        {
            return number.ToString(Q);
        }

        #region Dates

        private DateTime? ToDate(string date)
        {
            if (string.IsNullOrWhiteSpace(date))
                return null;
            // Backslashes become slashes, so "5\3\2024" parses like "5/3/2024".
            date = date.Trim().Replace("\\", "/");
            // The exact formats come first and use the invariant culture, so "5/3/2024" is day 5
            // of month 3 whatever the machine's culture; only text that none of them match falls
            // through to the current culture's parsing.
            if (DateTime.TryParseExact(date, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime day))
                return day;
            if (DateTime.TryParse(date, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out day))
                return day;
            return null;
        }

        private TimeSpan? ToTime(string time)
        {
            // Parses with the current culture; "8:30" gives 8 h 30 min, and null or empty text
            // gives null.
            if (TimeSpan.TryParse(time, out TimeSpan t))
                return t;
            return null;
        }

        //Index 1..12 are the months, index 0 is empty
        public string[] MonthNames(bool fullNames)
        {
            string[] names = fullNames ? CultureInfo.InvariantCulture.DateTimeFormat.MonthNames : CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedMonthNames;
            // Take(12) drops the empty 13th entry that .NET month arrays carry, and the leading ""
            // shifts the names so that index 3 is March.
            return new[] { "" }.Concat(names.Take(12)).ToArray();
        }

        public bool IsMonth(string month)
        {
            return MonthByName(month) > 0;
        }

        //Month number of a full or short month name; 0 if none
        private int MonthByName(string month)
        {
            string[] full = MonthNames(true), shortNames = MonthNames(false);
            // Case-insensitive against both lists, so "MAR" and "march" both give 3; a null month
            // matches nothing and gives 0.
            for (int m = 1; m <= 12; m++)
                if (string.Equals(month?.Trim(), full[m], StringComparison.OrdinalIgnoreCase) || string.Equals(month?.Trim(), shortNames[m], StringComparison.OrdinalIgnoreCase))
                    return m;
            return 0;
        }

        //Month number of a number ("3"), a month name ("March", "Mar") or a date ("5/3/2024"); 0 if none
        public int monthNumber(string month)
        {
            if (string.IsNullOrWhiteSpace(month))
                return 0;
            month = month.Trim();
            // A plain number is returned with no range check, so "13" gives 13.
            if (int.TryParse(month, out int number))
                return number;
            int byName = MonthByName(month);
            // A name is tried before a date, and "5/3/2024" is read as a date, giving 3.
            return byName > 0 ? byName : ToDate(month)?.Month ?? 0;
        }

        public int PreviousMonth(string month)
        {
            int m = monthNumber(month);
            // January wraps to 12; an unreadable month gives 0, which yields -1.
            return m == 1 ? 12 : m - 1;
        }

        public string ShortMonth(int month)
        {
            // month must be 0..12: 0 gives "" and anything else throws IndexOutOfRangeException.
            return MonthNames(false)[month];
        }

        public string CurrentMonth()
        {
            return DateTime.Today.Month.ToString();
        }

        public string CurrentMonthAndYear()
        {
            return MonthNames(true)[DateTime.Today.Month] + " " + DateTime.Today.Year.ToString();
        }

        public string Year()
        {
            return DateTime.Today.Year.ToString();
        }

        public string Day()
        {
            return DateTime.Today.Day.ToString();
        }

        public int Hour()
        {
            return DateTime.Now.Hour;
        }

        public string CurrentDate()
        {
            // Unpadded kept form, e.g. "5/3/2024", which ToDate reads back through "d/M/yyyy".
            return DateTime.Today.Day.ToString() + "/" + DateTime.Today.Month.ToString() + "/" + DateTime.Today.Year.ToString();
        }

        public string CurrentTime()
        {
            return DateTime.Now.ToString("HH:mm:ss");
        }

        public string DateAndTime()
        {
            return CurrentDate() + " " + CurrentTime();
        }

        public string Date_StringMonth()
        {
            return StringMonthDate(CurrentDate());
        }

        //"5/March/2024" or "05/03/2024" -> "5/3/2024"
        public string IntMonthDate(string date)
        {
            DateTime? day = ToDate(date);
            if (day == null)
                return null;
            // Rebuilt without zero padding, so "05/03/2024" gives "5/3/2024". An unreadable date
            // gives null here, while StringMonthDate and ShortStringMonthDate return their input
            // unchanged.
            return day.Value.Day.ToString() + "/" + day.Value.Month.ToString() + "/" + day.Value.Year.ToString();
        }

        //"5/3/2024" -> "5/March/2024"
        public string StringMonthDate(string date)
        {
            DateTime? day = ToDate(date);
            if (day == null)
                return date;
            return day.Value.Day.ToString() + "/" + MonthNames(true)[day.Value.Month] + "/" + day.Value.Year.ToString();
        }

        //"5/3/2024" -> "5/Mar/2024"
        public string ShortStringMonthDate(string date)
        {
            DateTime? day = ToDate(date);
            if (day == null)
                return date;
            return day.Value.Day.ToString() + "/" + MonthNames(false)[day.Value.Month] + "/" + day.Value.Year.ToString();
        }

        //"5/3/2024" -> "March"
        public string MonthFromIntDate(string date)
        {
            DateTime? day = ToDate(date);
            if (day == null)
                return null;
            return MonthNames(true)[day.Value.Month];
        }

        public string longDate(int day, int month, int year, int hour, int minute)
        {
            // month indexes MonthNames and must be 1..12; (5, 3, 2024, 9, 7) gives "5 March 2024
            // at 09:07".
            return day.ToString() + " " + MonthNames(true)[month] + " " + year.ToString() + " at " + hour.ToString("00") + ":" + minute.ToString("00");
        }

        public string horaire(int day, int month, int year, int hour, int minute, bool withTime)
        {
            return day.ToString() + "/" + MonthNames(true)[month] + "/" + year.ToString() + (withTime ? " " + hour.ToString("00") + ":" + minute.ToString("00") : "");
        }

        public string FullDate()
        {
            DateTime now = DateTime.Now;
            // DayOfWeek.ToString gives the enum's English name, such as "Tuesday", whatever the
            // culture.
            return now.DayOfWeek.ToString() + ", " + longDate(now.Day, now.Month, now.Year, now.Hour, now.Minute);
        }

        public string DayOfTheWeek(string date)
        {
            DateTime? day = ToDate(date);
            if (day == null)
                return "-";
            return day.Value.DayOfWeek.ToString();
        }

        //A date given without time ends at the finish of its day
        public DateTime startFinishDay(DateTime date)
        {
            // A time of exactly midnight counts as no time given and becomes 23:59:59 of that day,
            // so a range ending on that date takes in the whole day; any other time is kept.
            if (date.TimeOfDay == TimeSpan.Zero)
                return date.Date.AddDays(1).AddSeconds(-1);
            return date;
        }

        //Days from the start to the end, counting the days begun (whole days when the times are not given)
        public string EfectiveDays(string startDate, string endDate, string startTime, string endTime)
        {
            DateTime? start = ToDate(startDate), end = ToDate(endDate);
            if (start == null || end == null)
                return "-";
            // An end time that is missing or unreadable counts as the end of the end day, and a
            // missing start time counts as midnight. With no times, 5/3/2024 to 6/3/2024 is 2
            // days. With 08:00 to 07:00 the span is 23 hours, which Ceiling turns into 1.
            TimeSpan span = (end.Value.Date + (ToTime(endTime) ?? TimeSpan.FromDays(1))) - (start.Value.Date + (ToTime(startTime) ?? TimeSpan.Zero));
            return Math.Ceiling(span.TotalDays).ToString();
        }

        //Hours and minutes from the start to the end (past midnight when the end time is before the start time on the same day)
        public string EfectiveTime(string startDate, string endDate, string startTime, string endTime)
        {
            DateTime? start = ToDate(startDate), end = ToDate(endDate);
            TimeSpan? from = ToTime(startTime), to = ToTime(endTime);
            if (start == null || end == null || from == null || to == null)
                return "-";
            TimeSpan span = (end.Value.Date + to.Value) - (start.Value.Date + from.Value);
            // A negative span is taken as running past midnight, and one day is added: same date,
            // 22:00 to 02:30 gives -19:30, then 4:30. Hours come from TotalHours, so a span over a
            // day shows as, e.g., 26:00.
            if (span < TimeSpan.Zero)
                span = span.Add(TimeSpan.FromDays(1));
            return ((int)span.TotalHours).ToString() + ":" + span.Minutes.ToString("00");
        }

        public bool IsTodayMonthLastWorkinDay(bool saturdayIsWorkingDay)
        {
            // Starts on the last calendar day of the current month and steps back over Sundays,
            // and over Saturdays when they are not working days. A month ending on a Sunday then
            // gives the Friday before.
            DateTime day = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month));
            while (day.DayOfWeek == DayOfWeek.Sunday || (!saturdayIsWorkingDay && day.DayOfWeek == DayOfWeek.Saturday))
                day = day.AddDays(-1);
            return day == DateTime.Today;
        }

        //"5/3/2024;6/3/2024;" -> the dates
        public DateTime[] FromCollection(string dates)
        {
            // Blank entries are dropped by WordsSplit, and dates ToDate can't read are skipped
            // without notice, so the result can be shorter than the list.
            return WordsSplit(dates, ';').Select(d => ToDate(d)).Where(d => d != null).Select(d => d.Value).ToArray();
        }

        //The financial year folder ends with the year
        public string FinancialYearFromPath(string path)
        {
            // Trailing slashes go first, then the last four characters are kept: "Data/2024/"
            // gives "2024". A path of four characters or fewer is returned whole, and null gives
            // "".
            path = (path ?? "").TrimEnd('\\', '/');
            return path.Length > 4 ? path.Substring(path.Length - 4) : path;
        }

        #endregion

        #region Business

        public decimal Business_TotalPrice(decimal price, long quantit)
        {
            return price * quantit;
        }

        public decimal Business_TotalCost(decimal cost, long itemsQuantit)
        {
            return cost * itemsQuantit;
        }

        //Wholesale: the cost is the cost of a lote
        public decimal Business_TotalCost(decimal costPerLote, long lotes, long itemsPerLote, long itemsOutsideLote)
        {
            // Whole lotes cost costPerLote each, and loose items cost their share of a lote. A
            // lote costing 120 for 12 items, with 3 lotes and 5 loose items, gives 360 + 50 = 410.
            return costPerLote * lotes + Business_OutOfLoteItemsCost(costPerLote, lotes, itemsPerLote, itemsOutsideLote);
        }

        public decimal Business_OutOfLoteItemsCost(decimal costPerLote, long lotes, long itemsPerLote, long itemsOutsideLote)
        {
            // With no items per lote the division would be by zero, so loose items cost nothing
            // then.
            if (itemsPerLote <= 0)
                return 0;
            return costPerLote * itemsOutsideLote / itemsPerLote;
        }

        //What the stock brings when sold at the price of an item
        public decimal Business_Margin(decimal price, long itemsQuantit)
        {
            return price * itemsQuantit;
        }

        public decimal Business_Margin(decimal price, long lotes, long itemsPerLote, long itemsOutsideLote)
        {
            // Every item counts, in lotes or loose: price 2 with 3 lotes of 12 and 5 loose gives 2
            // * 41 = 82.
            return price * (lotes * itemsPerLote + itemsOutsideLote);
        }

        public decimal Business_Profit(decimal margin, decimal cost)
        {
            return margin - cost;
        }

        public string Business_Subtract_StockItems(long stock, long soldItems)
        {
            return (stock - soldItems).ToString();
        }

        //{lotes, items outside lotes} after selling: the loose items go first, then lotes are opened; a negative means not enough in stock
        public string[] Business_Subtract_StockLotesAndItems(long lotes, long itemsPerLote, long itemsOutsideLote, long soldItems)
        {
            // left is the stock in items after the sale. When it is short, lotes are reported as 0
            // and the loose count carries the shortage as a negative number.
            long left = lotes * itemsPerLote + itemsOutsideLote - soldItems;
            if (left < 0)
                return new[] { "0", left.ToString() };
            if (soldItems <= itemsOutsideLote)
                return new[] { lotes.ToString(), (itemsOutsideLote - soldItems).ToString() };
            // The sold items beyond the loose ones are rounded up to whole lotes. With 3 lotes of
            // 12, 5 loose and 20 sold, ceil(15/12) = 1 lote is opened, leaving 2 lotes and 5 + 12
            // - 20... (see next) or rather 5 + 12 - 20 is negative, so it is 2 lotes; with 25
            // sold, 2 lotes are opened, leaving 1 lote and 5 + 24 - 25 = 4 loose. An itemsPerLote
            // of 0 never reaches this division, because left would already be negative.
            long openedLotes = (soldItems - itemsOutsideLote + itemsPerLote - 1) / itemsPerLote;
            return new[] { (lotes - openedLotes).ToString(), (itemsOutsideLote + openedLotes * itemsPerLote - soldItems).ToString() };
        }

        //{lotes, items outside lotes} after items come back: full lotes are made again
        public string[] Business_Add_StockLotesAndItems(long lotes, long itemsPerLote, long itemsOutsideLote, long addedItems)
        {
            long items = itemsOutsideLote + addedItems;
            if (itemsPerLote <= 0)
                return new[] { lotes.ToString(), items.ToString() };
            // Loose items are regrouped: 9 loose plus 20 back, with 12 per lote, gives 2 more
            // lotes and 5 loose.
            return new[] { (lotes + items / itemsPerLote).ToString(), (items % itemsPerLote).ToString() };
        }

        //Types of the KeshFlow properties: [0] assets, [1] leabilities
        public string[] KeshFlow()
        {
            return new[] { "Assets", "Leabilities" };
        }

        public string[] Assets()
        {
            return new[] { "Cash", "Bank accounts", "Accounts receivable", "Inventory", "Equipment", "Vehicles", "Buildings", "Land" };
        }

        public string[] Leabilities()
        {
            return new[] { "Accounts payable", "Loans", "Salaries payable", "Taxes payable", "Rent payable" };
        }

        //Tax regimes: [0] IVA included in the price, [1] IVA not included
        public string[] IVA()
        {
            // LocalTools.TaxProcess looks for the text of index 1 in a regime string to add the
            // tax on top of the price, so changing these words changes how tax is computed.
            return new[] { "Included", "Not included" };
        }

        #endregion

        #region Text

        public string[] WordsSplit(string text, char separator)
        {
            // Null gives an empty array; pieces are trimmed and empty ones dropped, so "a; ;b;"
            // gives {"a", "b"}.
            return (text ?? "").Split(separator).Select(w => w.Trim()).Where(w => w.Length > 0).ToArray();
        }

        public string Firstcharacters(string text, int count)
        {
            if (text == null)
                return "";
            // Keeps at most count characters; a negative count makes Substring throw.
            return text.Substring(0, Math.Min(count, text.Length));
        }

        public bool ContainsNumber(string text)
        {
            return !string.IsNullOrEmpty(text) && text.Any(char.IsDigit);
        }

        public string ID()
        {
            // 32 hex digits with no dashes; Tag makes its value the same way.
            return Guid.NewGuid().ToString("N");
        }

        public string Tag()
        {
            return Guid.NewGuid().ToString("N");
        }

        public string TagNumber()
        {
            // Precise to the millisecond, so two calls within the same millisecond give the same
            // tag, unlike ID and Tag.
            return DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }

        #endregion

        #region Network and files

        public string LocalIP()
        {
            // Gives the first IPv4 address of the first interface that is neither loopback nor
            // down, in the order the system lists them; with none, it falls back to 127.0.0.1.
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback || ni.OperationalStatus == OperationalStatus.Down)
                    continue;
                foreach (UnicastIPAddressInformation address in ni.GetIPProperties().UnicastAddresses)
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        return address.Address.ToString();
            }
            return IPAddress.Loopback.ToString();
        }

        public string EncriptIP()
        {
            return EncriptIP(LocalIP());
        }

        public string EncriptIP(string ip)
        {
            // Each UTF-8 byte is XORed with the key character at its position modulo the key
            // length, then Base64 encoded. DecriptIP applies the same XOR, which restores the
            // bytes.
            byte[] bytes = Encoding.UTF8.GetBytes(ip);
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] ^= (byte)IpKey[i % IpKey.Length];
            return Convert.ToBase64String(bytes);
        }

        public string DecriptIP(string code)
        {
            try
            {
                // Text that is not Base64, or null, makes FromBase64String throw, and the method
                // then gives null.
                byte[] bytes = Convert.FromBase64String(code);
                for (int i = 0; i < bytes.Length; i++)
                    bytes[i] ^= (byte)IpKey[i % IpKey.Length];
                return Encoding.UTF8.GetString(bytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool NetWorkState()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        public void CreatFolder(string path)
        {
            // Creates any missing parent folders too, and does nothing when the folder already
            // exists.
            Directory.CreateDirectory(path);
        }

        //A license is a plain text file with the expected extension
        public bool FileSecurityCheck(string file, string extension)
        {
            try
            {
                FileInfo fi = new FileInfo(file);
                // A missing, empty or differently extended file fails. extension must include its
                // dot, such as ".txt", as FileInfo.Extension does.
                if (!fi.Exists || fi.Length == 0 || !string.Equals(fi.Extension, extension, StringComparison.OrdinalIgnoreCase))
                    return false;
                // A NUL character anywhere marks the file as binary; any read error also gives
                // false.
                return File.ReadAllText(file).IndexOf('\0') < 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string EncodeImageToBase64(string imagePath)
        {
            return Convert.ToBase64String(File.ReadAllBytes(imagePath));
        }

        #endregion
    }

    /// <summary>
    /// An Enum's name is used as the process or file name.
    /// </summary>
    public class Systems
    {
        public void ProccessStop(Enum name)
        {
            ProccessStop(name.ToString());
        }

        //Stops every process with that name
        public void ProccessStop(string name)
        {
            // The extension is removed because GetProcessesByName takes the name without ".exe".
            // Each kill waits for the exit, and a process that can't be killed or has already
            // ended is skipped.
            foreach (Process p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(name)))
            {
                try
                {
                    p.Kill();
                    p.WaitForExit();
                }
                catch (Exception) { }
            }
        }

        public bool ProccessRun(Enum name)
        {
            try
            {
                // Prefers "name.exe" in the current directory when it exists, otherwise hands the
                // bare name to Process.Start; any failure to start gives false.
                string file = File.Exists(name.ToString() + ".exe") ? name.ToString() + ".exe" : name.ToString();
                Process.Start(file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
