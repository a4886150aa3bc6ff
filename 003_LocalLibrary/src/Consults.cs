/*
 * Builds lookup lists and a filtered sales report from the sales store that the Salles instance
 * exposes through Load, its loader reader and Reset. Each list method reads one column of the
 * time-filtered rows and keeps the distinct non-blank values in the order it first reads them. It
 * reads the rows twice: once to count them into an oversized buffer, then again to fill an array
 * of exactly that size. Sales turns every row matching its filters into a Product with formatted
 * money and quantity text and leaves summary figures in details. Each method that reads rows ends
 * with Sale.Reset, passing the exception text when something fails and then returning null.
 */
using generalTools;
using LocalLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LocalLibrary
{
    public class Consults
    {
        /// <summary>
        /// Every method here goes through this one instance: Load fills its loader, and Reset
        /// closes it and records any error text. Two reads therefore cannot run at the same time on
        /// one Consults.
        /// </summary>
        Salles Sale = new Salles();
        Tools Tool = new Tools();
        LocalTools LTool = new LocalTools();
        Properts Prt2 = new Properts();
        Property Prt = new Property();
        /// <summary>
        /// Summary of the last Sales call: [0] formatted quantity sum, [1] formatted money sum, [2]
        /// and [3] the same sums unformatted, [4] formatted count of distinct invoice numbers.
        /// </summary>
        public string[] details;
        /// <summary>
        /// Full exception text from the last failed Sales call; nothing else here sets it.
        /// </summary>
        public string fx;
        /// <summary>
        /// One display row of the sales report; every field except NR holds text already formatted
        /// for showing.
        /// </summary>
        public class Product
        {
            public int NR { get; set; }
            public string CODE { get; set; }
            public string ITEN { get; set; }
            public string CATEGORY { get; set; }
            public string UNIT { get; set; }
            public string PRICE { get; set; }
            public string QUANTIT { get; set; }
            public string TOTAL_PRICE { get; set; }
            public string INVOICE { get; set; }
            public string CUSTUMER { get; set; }
            public string SUPPLIER { get; set; }
            public string DATE { get; set; }
        }
        /// <summary>
        /// Returns the distinct non-blank values of column 3 among rows matching time, or null if
        /// reading fails. Example: the values A, B, A, blank, C give a count of 3 on the first pass
        /// and {A, B, C} on the second.
        /// </summary>
        public string[] Itens(string time)
        {
            try
            {
                // Counting buffer only; more than 99999 distinct values would index past its end,
                // and the catch would then turn that into a null result.
                string[] str = new string[99999];
                int n = 0;
                Sale.Load(null, null, null, null, null, time);
                while (Sale.loader.Read())
                {
                    string CODE = Sale.loader.GetString(3);
                    if (!str.Contains(CODE) && !string.IsNullOrWhiteSpace(CODE))
                    {
                        str[n] = CODE;
                        n += 1;
                    }
                }

                // The second pass refills an exact-size array from a fresh Load, so the returned
                // array has no trailing null slots.
                str = new string[n];
                n = 0;
                Sale.Load(null, null, null, null, null, time);
                while (Sale.loader.Read())
                {
                    string CODE = Sale.loader.GetString(3);
                    if (!str.Contains(CODE) && !string.IsNullOrWhiteSpace(CODE))
                    {
                        str[n] = CODE;
                        n += 1;
                    }
                }
                // Passing nulls clears any stored error text while the reader is released.
                Sale.Reset(null, null);
                return str;
            }
            catch (Exception ex)
            {
                Sale.Reset(ex.Message, ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Same two-pass distinct collection as Itens, over column 2.
        /// </summary>
        public string[] Categories(string time)
        {
            try
            {
                string[] str = new string[99999];
                int n = 0;
                Sale.Load(null, null, null, null, null, time);
                while (Sale.loader.Read())
                {
                    string CODE = Sale.loader.GetString(2);
                    if (!str.Contains(CODE) && !string.IsNullOrWhiteSpace(CODE))
                    {
                        str[n] = CODE;
                        n += 1;
                    }
                }

                str = new string[n];
                n = 0;
                Sale.Load(null, null, null, null, null, time);
                while (Sale.loader.Read())
                {
                    string CODE = Sale.loader.GetString(2);
                    if (!str.Contains(CODE) && !string.IsNullOrWhiteSpace(CODE))
                    {
                        str[n] = CODE;
                        n += 1;
                    }
                }
                Sale.Reset(null, null);
                return str;
            }
            catch (Exception ex)
            {
                Sale.Reset(ex.Message, ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Same two-pass distinct collection as Itens, over column 7.
        /// </summary>
        public string[] Custumers(string time)
        {
            try
            {
                string[] str = new string[99999];
                int n = 0;
                Sale.Load(null, null, null, null, null, time);
                while (Sale.loader.Read())
                {
                    string CODE = Sale.loader.GetString(7);
                    if (!str.Contains(CODE) && !string.IsNullOrWhiteSpace(CODE))
                    {
                        str[n] = CODE;
                        n += 1;
                    }
                }

                str = new string[n];
                n = 0;
                Sale.Load(null, null, null, null, null, time);
                while (Sale.loader.Read())
                {
                    string CODE = Sale.loader.GetString(7);
                    if (!str.Contains(CODE) && !string.IsNullOrWhiteSpace(CODE))
                    {
                        str[n] = CODE;
                        n += 1;
                    }
                }
                Sale.Reset(null, null);
                return str;
            }
            catch (Exception ex)
            {
                Sale.Reset(ex.Message, ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Same two-pass distinct collection as Itens, over column 8.
        /// </summary>
        public string[] Suppliers(string time)
        {
            try
            {
                string[] str = new string[99999];
                int n = 0;
                Sale.Load(null, null, null, null, null, time);
                while (Sale.loader.Read())
                {
                    string CODE = Sale.loader.GetString(8);
                    if (!str.Contains(CODE) && !string.IsNullOrWhiteSpace(CODE))
                    {
                        str[n] = CODE;
                        n += 1;
                    }
                }

                str = new string[n];
                n = 0;
                Sale.Load(null, null, null, null, null, time);
                while (Sale.loader.Read())
                {
                    string CODE = Sale.loader.GetString(8);
                    if (!str.Contains(CODE) && !string.IsNullOrWhiteSpace(CODE))
                    {
                        str[n] = CODE;
                        n += 1;
                    }
                }
                Sale.Reset(null, null);
                return str;
            }
            catch (Exception ex)
            {
                Sale.Reset(ex.Message, ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Same two-pass distinct collection as Itens, over column 12, the column Sales reads as
        /// the invoice number.
        /// </summary>
        public string[] Invoices(string time)
        {
            try
            {
                string[] str = new string[99999];
                int n = 0;
                Sale.Load(null, null, null, null, null, time);
                while (Sale.loader.Read())
                {
                    string CODE = Sale.loader.GetString(12);
                    if (!str.Contains(CODE) && !string.IsNullOrWhiteSpace(CODE))
                    {
                        str[n] = CODE;
                        n += 1;
                    }
                }

                str = new string[n];
                n = 0;
                Sale.Load(null, null, null, null, null, time);
                while (Sale.loader.Read())
                {
                    string CODE = Sale.loader.GetString(12);
                    if (!str.Contains(CODE) && !string.IsNullOrWhiteSpace(CODE))
                    {
                        str[n] = CODE;
                        n += 1;
                    }
                }
                Sale.Reset(null, null);
                return str;
            }
            catch (Exception ex)
            {
                Sale.Reset(ex.Message, ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Passes through to Sale.Months; any exception gives null without calling Reset, so no
        /// error text is recorded.
        /// </summary>
        public string[] Months()
        {
            try
            {
                return Sale.Months();
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Loads rows matching all six filter arguments and numbers them from 1, filling details as
        /// it goes. On failure it shows the exception text in a message box and returns null, and
        /// details keeps whatever the loop had reached.
        /// </summary>
        public List<Product> Sales(string iten, string category, string custumer, string supliyer, string invoice, string time)
        {
            try
            {
                List<Product> item = new List<Product>();
                // Row counter; the post-increment gives the first row NR 1.
                int cont = 1;
                // Buffer for distinct invoice numbers; only n, their count, is used afterwards.
                string[] strs = new string[9999999];
                int n = 0;
                // [0] and [1] start at "0" so the first int.Parse and decimal.Parse in the loop
                // succeed; [2] and [3] stay null until the loop ends.
                details = new string[5];
                details[0] = "0";
                details[1] = "0";
                details[4] = "0";
                // Both run before any of the formatting below reads Tool or LTool.
                Tool.Library();
                LTool.Library();

                Sale.Load(iten, category, custumer, supliyer, invoice, time);
                while (Sale.loader.Read())
                {
                    // PRICE removes the configured currency text from column 5 before parsing.
                    // QUANTIT joins the column-6 count with the column-4 unit, so 3 and kg give "3
                    // kg". TOTAL_PRICE is Tool.Business_TotalPrice of that price and count.
                    item.Add(new Product()
                    {
                        NR = cont++,
                        CODE = Sale.loader.GetString(1),
                        CATEGORY = Sale.loader.GetString(2),
                        ITEN = Sale.loader.GetString(3),
                        UNIT = Sale.loader.GetString(4),
                        PRICE = decimal.Parse(Sale.loader.GetString(5).Replace(Prt.Get_String(key.Currency), "")).ToString(LTool.QuerencyL),
                        QUANTIT = Sale.loader.GetInt32(6) + " " + Sale.loader.GetString(4),
                        TOTAL_PRICE = Tool.Business_TotalPrice(decimal.Parse(Sale.loader.GetString(5).Replace(Prt.Get_String(key.Currency), "")), Sale.loader.GetInt32(6)).ToString(LTool.QuerencyL),
                        INVOICE = Sale.loader.GetString(12),
                        CUSTUMER = Sale.loader.GetString(7),
                        SUPPLIER = Sale.loader.GetString(8),
                        DATE = Tool.StringMonthDate(Sale.loader.GetString(9)),
                    });

                    // Running sums live as strings in details and are parsed again for each row;
                    // the quantity sum adds column 6.
                    details[0] = (int.Parse(details[0]) + Sale.loader.GetInt32(6)).ToString();
                    // Unlike the PRICE field above, the money sum also strips LTool.o from both
                    // the stored sum and the price text before parsing.
                    details[1] = (decimal.Parse(details[1].Replace(LTool.o, "")) + Tool.Business_TotalPrice(decimal.Parse(Sale.loader.GetString(5).Replace(LTool.o, "").Replace(Prt.Get_String(key.Currency), "")), Sale.loader.GetInt32(6))).ToString();
                    // An invoice number is counted once however many rows carry it.
                    if (!strs.Contains(Sale.loader.GetString(12)))
                    {
                        strs[n] = Sale.loader.GetString(12);
                        n += 1;
                    }
                }
                // The raw sums are copied to [2] and [3] before [0] and [1] are replaced by their
                // display forms.
                details[2] = details[0];
                details[3] = details[1];
                details[0] = int.Parse(details[0]).ToString(LTool.Quantit);
                details[1] = decimal.Parse(details[1]).ToString(LTool.QuerencyR);
                details[4] = n.ToString(LTool.Quantit);
                Sale.Reset(null, null);
                return item;
            }
            catch (Exception ex)
            {
                fx = ex.ToString();
                Sale.Reset(ex.Message, ex.ToString());
                System.Windows.Forms.MessageBox.Show(fx);
                return null;
            }
        }
    }
}
