/*
 * Tests Items, Cotaction and Consults over pdt.db tables that PdtTables builds, plus the lote
 * arithmetic of Tools. Items are added with PdtTables.AddItem and then looked up by code, name,
 * barcode and warehouse. Quotations are added, updated, listed and removed, and their totals are
 * read from the data array. Consults lists sales by month, day or name, and the details array
 * carries the quantity and money totals. Currency settings are written before the calls that
 * format amounts.
 */
using System.Data.SQLite;
using System.Linq;
using LocalLibrary;
using Xunit;

namespace Tests
{
    public class StockTests : InFinancialYear
    {
        [Fact]
        public void Items_are_found_by_code_name_barcode_and_warehouse_with_their_unit_cost()
        {
            PdtTables.Run(PdtTables.Items);
            // 3 lotes of 12 at 120 a lote, and 40 retail items at 2.5
            PdtTables.AddItem("A1", "Drinks", "Water", "Caixa", 120m, 15m, 12, "Aguas Lda", "5601", "2/3/2026", "Wholesale", 3, "Main", 1);
            PdtTables.AddItem("B1", "Food", "Bread", "Pcs", 2.5m, 4m, 40, "Padaria", "5602", "2/3/2026", "Retail", 0, "Shop", 5);

            Items item = new Items();
            Assert.Equal("Water", item.Name("A1"));
            Assert.Equal("A1", item.Code("Water"));
            // The warehouse argument picks the item within that warehouse.
            Assert.Equal("B1", item.Code("Bread", "Shop"));
            Assert.Equal(new[] { "Drinks", "Caixa", "Aguas Lda", "Main" }, new[] { item.Category("A1"), item.Unit("A1"), item.Supliyer("A1"), item.WareHouse("A1") });
            Assert.Equal(2.5m, decimal.Parse(item.Cost("B1")));
            Assert.Equal(15m, decimal.Parse(item.SellPrice("A1")));
            // The Id found by name leads back to the same name.
            Assert.Equal("Bread", item.Name(item.Id("Bread")));
            Assert.True(item.Exist("Water") && item.BarcodeExist("5602") && item.IsItemFromWarehouse("B1", "Shop"));
            // the unit cost: a lote's cost shared by its items (as Tools.Business_TotalCost counts it), or the retail cost
            Assert.Equal(10m, item.IndividualCost("A1"));
            Assert.Equal(2.5m, item.IndividualCost("B1"));
            // "ate" is part of "Water", so the search row is A1.
            Assert.True(item.SearchByItemName("ate") && item.loader.Read() && item.loader["Code"].ToString() == "A1");
            item.Reset();

            // an unknown code or another warehouse finds nothing
            Assert.Equal("", item.Name("Z9"));
            Assert.False(item.IsItemFromWarehouse("B1", "Main"));
            // An unknown code costs 0 instead of failing.
            Assert.Equal(0m, item.IndividualCost("Z9"));
        }

        [Fact]
        public void Quotation_lines_are_added_updated_listed_and_removed()
        {
            PdtTables.Run(PdtTables.Items, PdtTables.Cotactios);
            PdtTables.AddItem("B1", "Food", "Bread", "Pcs", 2.5m, 4m, 40, "Padaria", "5602", "2/3/2026", "Retail", 0, "Shop", 5);
            PdtTables.AddItem("X1", "Tools", "Hammer", "Pcs", 60m, 100m, 3, "Ferragens", "5603", "2/3/2026", "Retail", 0, "Shop", 1);
            Property settings = new Property();
            settings.StartUP();
            settings.Set_String(key.Currency, "MZN");
            // Codes later returns only this value for both lines, so a quotation line's code comes
            // from this setting, not from the code passed to Add.
            new generalTools.Properts().Set_String("SelCode", "C100");

            Cotaction quotation = new Cotaction();
            Assert.True(quotation.Add("B1", "Food", "Bread", "Pcs", "MZN 4", "10", "Ana", "5/3/2026"));
            Assert.True(quotation.Add("X1", "Tools", "Hammer", "Pcs", "MZN 100", "1", "Rui", "6/3/2026"));
            // A quantity that is not a number is refused and adds no line, so two lines stay.
            Assert.False(quotation.Add("B1", "Food", "Bread", "Pcs", "MZN 4", "ten", "Ana", "5/3/2026"));

            int hammer = quotation.Cotactios().Single(line => line.Item == "Hammer").NR;
            Assert.True(quotation.Update(hammer, "X1", "Tools", "Hammer", "Pcs", "MZN 90", "2", "Rui", "6/3/2026"));

            var lines = quotation.Cotactios();
            Assert.Equal(new[] { "Bread", "Hammer" }, lines.Select(line => line.Item));
            // The supplier was never passed to Add: it is the one stored with the item.
            Assert.Equal("Padaria", lines[0].Fornecedor);
            // 10 breads plus 2 hammers make 12. The value is 10 × 4 + 2 × 90 = 220, with the
            // currency before the amount.
            Assert.Equal(12m, decimal.Parse(quotation.data[0]));
            Assert.Equal("MZN 220.00", quotation.data[1]);
            // A null filter leaves that field unfiltered. The date filter uses the spelled-out
            // month form.
            Assert.Equal(new[] { "Bread" }, quotation.Items(null, null, "Ana", null, null));
            Assert.Equal(new[] { "Tools" }, quotation.Categories(null, null, null, null, "6/March/2026"));
            Assert.Equal(new[] { "Ana", "Rui" }, quotation.Custumers(null, null, null, null, null));
            Assert.Equal(new[] { "Padaria", "Ferragens" }, quotation.Supliyers(null, null, null, null, null));
            Assert.Equal(new[] { "5/3/2026", "6/3/2026" }, quotation.Dates());
            Assert.Equal(new[] { "5/March/2026", "6/March/2026" }, quotation.StringDates());
            Assert.Equal(new[] { "C100" }, quotation.Codes());

            Assert.True(quotation.Remove(hammer));
            Assert.Single(quotation.Cotactios());
            Assert.True(quotation.Erase());
            Assert.Empty(quotation.Cotactios());
        }

        [Fact]
        public void Consults_list_the_sales_of_a_month_or_a_day()
        {
            PdtTables.Run(PdtTables.Sales);
            PdtTables.AddSale("B1", "Food", "Bread", "Pcs", 4m, 10, "Ana", "Padaria", "5/3/2026", "S1");
            PdtTables.AddSale("A1", "Drinks", "Water", "Caixa", 15m, 2, "Rui", "Aguas Lda", "5/3/2026", "S2");
            PdtTables.AddSale("B1", "Food", "Bread", "Pcs", 4m, 1, "Ana", "Padaria", "7/4/2026", "S3");
            Property settings = new Property();
            settings.StartUP();
            settings.Set_String(key.Currency, "MZN");

            Consults consult = new Consults();
            Assert.Equal(new[] { "Bread", "Water" }, consult.Itens("March"));
            Assert.Equal(new[] { "Food", "Drinks" }, consult.Categories("5/3/2026"));
            Assert.Equal(new[] { "Ana", "Rui" }, consult.Custumers(""));
            Assert.Equal(new[] { "Padaria", "Aguas Lda" }, consult.Suppliers("3"));
            // The expected order is the two Bread invoices first, then the Water one.
            Assert.Equal(new[] { "S1", "S3", "S2" }, consult.Invoices(""));

            var sales = consult.Sales("Bread", null, null, null, null, "");
            Assert.Equal(new[] { "S1", "S3" }, sales.Select(sale => sale.INVOICE));
            Assert.Equal("5/March/2026", sales[0].DATE);
            // Bread sold 10 + 1 = 11 for 11 × 4 = 44. The fifth detail is 2, as many as the Bread
            // lines found.
            Assert.Equal(new[] { "11", "44.00 MZN", "2" }, new[] { consult.details[0], consult.details[1], consult.details[4] });
            // a month without sales, and no time at all
            Assert.Empty(consult.Sales(null, null, null, null, null, "May"));
            // Without any period the item list is null, not empty.
            Assert.Null(consult.Itens(null));
        }

        [Fact]
        public void Selling_takes_the_loose_items_first_then_opens_lotes_and_never_more_than_the_stock()
        {
            // the stock arithmetic of Items.SubtractItemsQuantit and AddItemsQuantit, on a wholesale item as Items keeps it:
            // lotes, items per lote, loose items
            var tool = new generalTools.Tools();
            // No loose items, so a lote of 12 is opened: 2 lotes stay and 12 - 5 = 7 are loose.
            Assert.Equal(new[] { "2", "7" }, tool.Business_Subtract_StockLotesAndItems(3, 12, 0, 5));
            // The 7 loose items cover the 5 sold, so the lotes stay at 2 and 2 are loose.
            Assert.Equal(new[] { "2", "2" }, tool.Business_Subtract_StockLotesAndItems(2, 12, 7, 5));
            // 7 + 5 = 12 fills a lote, so the lotes become 3 and none are loose.
            Assert.Equal(new[] { "3", "0" }, tool.Business_Add_StockLotesAndItems(2, 12, 7, 5));
            // Selling 37 out of 3 × 12 = 36 leaves a negative loose count.
            Assert.True(long.Parse(tool.Business_Subtract_StockLotesAndItems(3, 12, 0, 37)[1]) < 0);
            // Two lotes at 120 plus 7 loose at 120 / 12 = 10 each gives 310.
            Assert.Equal(2 * 120m + 7 * 10m, tool.Business_TotalCost(120m, 2, 12, 7));
        }
    }
}
