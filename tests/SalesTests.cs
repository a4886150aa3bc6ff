/*
 * Tests Salles against pdt.db tables that PdtTables builds inside a financial-year folder. Each
 * test creates the tables, adds lines, and then checks the numbering, loads, reports and the
 * totals that Salles leaves in its data array. Loads are read through the shared loader reader,
 * which Rows drains. Report methods read the type, date and customer from Properts, so each is set
 * before the call.
 */
using System.Data.SQLite;
using System.IO;
using System.Linq;
using generalTools;
using LocalLibrary;
using Xunit;

namespace Tests
{
    public class SalesTests : InFinancialYear
    {
        /// <summary>
        /// One Salles for each test. Its loader and data array are overwritten by each load, so
        /// each check reads them right after the call that filled them.
        /// </summary>
        readonly Salles sale = new Salles();

        public SalesTests()
        {
            LocalLibrary.History.StartUP();
        }

        /// <summary>
        /// Counts by reading the loader to its end, which uses it up: each count needs a load just
        /// before it.
        /// </summary>
        static int Rows(Salles sale)
        {
            int rows = 0;
            while (sale.loader.Read())
                rows++;
            return rows;
        }

        [Fact]
        public void The_next_invoice_proforma_and_delivery_note_numbers_follow_the_highest_kept()
        {
            Assert.Null(sale.InvoiceNext());   // no tables in pdt.db yet
            PdtTables.Run(PdtTables.Sales, PdtTables.Guias, PdtTables.Proformas);
            // Empty tables start each sequence at "0000001", seven digits.
            Assert.Equal(new[] { "0000001", "0000001", "0000001" }, new[] { sale.InvoiceNext(), sale.ProformaNext(), sale.GuiaNext() });

            PdtTables.AddLine("Sales", "0000009", "A1", "Water", 10m, 1, "Ana", "5/3/2026");
            PdtTables.AddLine("Proformas", "0000004", "A1", "Water", 10m, 1, "Ana", "5/3/2026");
            PdtTables.AddLine("Guias", "0000012", "A1", "Water", 10m, 1, "Ana", "5/3/2026");
            // Each next number is the highest kept plus one, padded to seven digits: 9 gives 10, 4
            // gives 5, 12 gives 13.
            Assert.Equal(new[] { "0000010", "0000005", "0000013" }, new[] { sale.InvoiceNext(), sale.ProformaNext(), sale.GuiaNext() });
        }

        [Fact]
        public void A_process_marked_as_invoice_stays_when_the_non_invoices_are_removed()
        {
            PdtTables.Run(PdtTables.Sales, PdtTables.Guias, PdtTables.Proformas);
            PdtTables.AddLine("Sales", "0000001", "A1", "Water", 10m, 3, "Ana", "5/3/2026");
            PdtTables.AddLine("Sales", "0000002", "B1", "Bread", 2.5m, 4, "Rui", "5/3/2026");

            Assert.False(sale.IsInvoice("0000001"));
            Assert.True(sale.MarkProcessAsInvoice("0000001"));
            Assert.True(sale.IsInvoice("0000001"));
            // Both calls return true, but only the unmarked process 0000002 is gone afterwards.
            Assert.True(sale.RemoveNonInvoices("0000001") && sale.RemoveNonInvoices("0000002"));
            Assert.True(sale.InvoiceExist("0000001"));
            Assert.False(sale.InvoiceExist("0000002"));

            // the invoice being made is the one of the settings
            new Properts().Set_String(key.Invoice, "0000001");
            Assert.True(sale.DeleteInvoice());
            Assert.False(sale.InvoiceExist("0000001"));
            PdtTables.AddLine("Sales", "0000003", "A1", "Water", 10m, 1, "Ana", "6/3/2026");
            Assert.True(sale.Erase());
            Assert.Equal("0000001", sale.InvoiceNext());
        }

        [Fact]
        public void Sales_load_by_month_customer_date_and_invoice_and_keep_the_tax_and_discount_of_the_invoice()
        {
            PdtTables.Run(PdtTables.Sales, PdtTables.Guias, PdtTables.Proformas);
            // The last two arguments are the tax regime and the discount kept with the invoice.
            // Sales copies them to data[14] and data[15].
            PdtTables.AddLine("Sales", "0000001", "A1", "Water", 10m, 3, "Ana", "5/3/2026", "16% Not included", "10%");
            PdtTables.AddLine("Sales", "0000001", "B1", "Bread", 2.5m, 4, "Ana", "5/3/2026", "16% Not included", "10%");
            PdtTables.AddLine("Sales", "0000002", "A1", "Water", 10m, 1, "Rui", "6/3/2026");
            PdtTables.AddLine("Sales", "0000003", "B1", "Bread", 2.5m, 2, "Rui", "7/2/2026");

            // Three lines fall in month 3. The February line is counted only by the Load call by
            // month name below.
            sale.LoadByMonth(3);
            Assert.Equal(3, Rows(sale));
            sale.LoadCustomersByMonth("Ana", 3);
            Assert.Equal(2, Rows(sale));
            sale.LoadCustomersByDate("Rui", "6/3/2026");
            Assert.Equal(1, Rows(sale));
            sale.Load("", "", "Rui", "", "", "February");
            Assert.Equal(1, Rows(sale));
            Assert.True(sale.LoadByInvoices("0000001"));
            Assert.Equal(2, Rows(sale));

            var lines = sale.Sales("0000001");
            Assert.Equal(new[] { "Water", "Bread" }, lines.Select(l => l.DESCRICAO));
            // 3 + 4 = 7 items, and 3 × 10 + 4 × 2.5 = 40.
            Assert.Equal("7", sale.data[0]);
            Assert.Equal(40m, decimal.Parse(sale.data[1]));
            Assert.Equal(new[] { "16% Not included", "10%" }, new[] { sale.data[14], sale.data[15] });

            // 40 less 10% is 36, and 16% not included on it is 5.76
            LocalTools tool = new LocalTools();
            tool.Library("MT");
            // The result is tax, discount rate, discount amount and total: 40 - 4 = 36, and 36 +
            // 5.76 = 41.76, each formatted with the currency's format.
            Assert.Equal(new[] { 5.76m.ToString(tool.QuerencyR), "10%", 4m.ToString(tool.QuerencyR), 41.76m.ToString(tool.QuerencyR) },
                tool.TaxProcess(40m, sale.data[14], sale.data[15]));
        }

        [Fact]
        public void Reports_sum_the_invoices_proformas_and_delivery_notes_of_the_month()
        {
            PdtTables.Run(PdtTables.Sales, PdtTables.Guias, PdtTables.Proformas);
            PdtTables.AddLine("Sales", "0000001", "A1", "Water", 10m, 3, "Ana", "5/3/2026");
            PdtTables.AddLine("Sales", "0000001", "B1", "Bread", 2.5m, 4, "Ana", "5/3/2026");
            PdtTables.AddLine("Sales", "0000002", "A1", "Water", 10m, 1, "Rui", "6/3/2026");
            PdtTables.AddLine("Proformas", "0000001", "A1", "Water", 10m, 2, "Ana", "5/3/2026");
            PdtTables.AddLine("Guias", "0000001", "B1", "Bread", 2.5m, 6, "Rui", "6/3/2026");
            Properts settings = new Properts();
            settings.Set_String(key.ReportDate, "3");
            settings.Set_String("Customer", "Ana");

            settings.Set_String(key.ReportType, "MontlyCustomers");
            // Both lines of the customer's one invoice are counted. Customers then folds them into
            // that single invoice, with 7 items and a total of 40.
            Assert.Equal(2, sale.CustomersReport("Ana").Count);
            var invoices = sale.Customers();
            Assert.Equal("0000001", invoices.Single().FACTURA__RECIBO);
            Assert.Equal("7", sale.data[0]);
            Assert.Equal(40m, decimal.Parse(sale.data[1]));

            sale.LoadCustomersByMonth(3);
            // With no name, every March line comes back, one per line, in the order added.
            Assert.Equal(new[] { "Ana", "Ana", "Rui" }, sale.CustomersLoad().Select(c => c.CLIENTE));

            settings.Set_String(key.ReportType, "MontlyProformas");
            var proforma = sale.LoadProformas().Single();
            Assert.Equal(new[] { "0000001", "2", "Ana", "5/March/2026" }, new[] { proforma.PROFORMA, proforma.QUANTIDADE__DE__ITEMS, proforma.CLIENTE, proforma.DATA });

            settings.Set_String(key.ReportType, "DailyGuias");
            // A daily report takes a whole date instead of a month number.
            settings.Set_String(key.ReportDate, "6/3/2026");
            var guia = sale.LoadGuias().Single();
            Assert.Equal(new[] { "0000001", "6", "Rui" }, new[] { guia.GUIA, guia.QUANTIDADE__DE__ITEMS, guia.CLIENTE });
        }
    }

    // Suppliers and costs are for the Enterprise licence, and none is installed here
    public class EnterpriseToolsTests : InFinancialYear
    {
        [Fact]
        public void Suppliers_refuse_without_an_Enterprise_licence()
        {
            Supliyers supliyer = new Supliyers();
            // StartUP creates the database file in the financial year's folder even though use is
            // refused.
            Assert.True(supliyer.StartUP());
            Assert.True(File.Exists("2026/sply.db"));

            // A refused call returns null and sets licenseExpired.
            Assert.Null(supliyer.Email("Padaria"));
            Assert.True(supliyer.licenseExpired);
        }

        [Fact]
        public void Costs_refuse_without_an_Enterprise_licence()
        {
            Costs cost = new Costs();
            Assert.True(cost.StartUP());
            Assert.True(File.Exists("2026/csts.db"));

            Assert.Null(cost.CostsLoad("", "March"));
            Assert.True(cost.licenseExpired);
            Assert.Equal("This tool is only allowed for the Enterprise license type", cost.sx);
        }
    }
}
