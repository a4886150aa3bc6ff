/*
 * Formats money, applies discounts and tax to a sale total, and opens readers on the financial
 * year's SQLite database. Library builds QuerencyL and QuerencyR from the currency setting, and
 * TaxProcess formats with QuerencyR, so Library must run first. Numbers inside setting texts are
 * read by Number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using generalTools;

namespace LocalLibrary
{
    public class LocalTools
    {
        public string QuerencyL;
        public string QuerencyR;
        public string Quantit = "#,##0";

        // r: the decimal separator of the current culture; o: the other one
        public string r => CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        public string o => r == "," ? "." : ",";
        public string dot => o;
        public string interrogation => r;

        private SQLiteConnection Conn;

        public void Library()
        {
            Library(new Property().Get_String(key.Currency));
        }

        public void Library(string querency)
        {
            // currency on the left (zero shows only the currency), currency on the right
            QuerencyL = "'" + querency + " '#,##0.00;'" + querency + " '-#,##0.00;'" + querency + " '";
            QuerencyR = "#,##0.00' " + querency + "'";
        }

        // returns { tax value, discount rate, discount value, total }; "-" when there is no tax or no discount
        public string[] TaxProcess(decimal total, string taxRegime, string discountMethod)
        {
            string[] result = { "-", "", "-", null };

            decimal discount = Number(discountMethod);
            if (discount != 0)
            {
                if (discountMethod.Contains("%"))
                {
                    result[1] = discount + "%";
                    // A "%" makes the number a rate on the total: "10%" on 200 takes off 20.
                    // Without it, the number is an amount taken off as it is.
                    discount = total * discount / 100;
                }
                total -= discount;
                result[2] = discount.ToString(QuerencyR);
            }

            decimal rate = Number(taxRegime);
            if (rate != 0)
            {
                bool notIncluded = taxRegime.Contains(new Tools().IVA()[1]);
                // Tax that is not included is added on top: 180 at 20% gives 36 and a total of
                // 216. Included tax is taken out of the total, which stays as it is: 180 at 20%
                // holds 180 - 150 = 30.
                decimal tax = notIncluded ? total * rate / 100 : total - total / (1 + rate / 100);
                if (notIncluded)
                {
                    total += tax;
                }
                result[0] = tax.ToString(QuerencyR);
            }

            result[3] = total.ToString(QuerencyR);
            return result;
        }

        private decimal Number(string text)
        {
            Match number = Regex.Match(text ?? "", @"\d+([.,]\d+)?");
            // Only the first number counts, and its mark is swapped to the current one: "17,5%
            // Included" gives 17.5. A minus sign is not captured.
            return number.Success ? decimal.Parse(number.Value.Replace(o, r)) : 0;
        }

        public string DateTimeSql(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public string TimeString(string date)
        {
            return DateTime.Parse(date).ToString("g");
        }

        public string Period(IEnumerable<DateTime> dates)
        {
            return dates.Min().ToString("d") + " - " + dates.Max().ToString("d");
        }

        public SQLiteDataReader Get(bool open, string query)
        {
            if (open)
            {
                // open true makes a connection to pdt.db in the FinancialYear folder; open false
                // reuses Conn. CloseConnection closes the connection together with the reader.
                Conn = new SQLiteConnection("Data Source=" + new Properts().Get_String(key.FinancialYear) + "/pdt.db");
                Conn.Open();
            }
            return new SQLiteCommand(query, Conn).ExecuteReader(CommandBehavior.CloseConnection);
        }

        public string TagNumber(string prefix)
        {
            return prefix + new Tools().TagNumber();
        }

        public static string PosWareLogoPath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logo.png");
        }
    }
}
