using System.IO;
using generalTools;
using LocalLibrary;
using Xunit;

namespace Tests
{
    public class PropertyTests : InFinancialYear
    {
        [Fact]
        public void Per_year_settings_are_kept_in_the_financial_year_folder()
        {
            Property settings = new Property();
            settings.StartUP();
            Assert.True(File.Exists("2026/Prt.db"));

            Assert.True(settings.Set_String(key.Tax, "IVA 16%"));
            Assert.True(settings.Set_Int("Copies", 2));
            Assert.True(settings.Set_Bool(key.SubtractStock, true));
            Assert.Equal("IVA 16%", settings.Get_String("Tax"));
            Assert.Equal(2, settings.Get_Int("Copies"));
            Assert.True(settings.Get_Bool(key.SubtractStock));
            Assert.Null(new Properts().Get_String(key.Tax));

            Assert.True(settings.Remove(key.Tax));
            Assert.Null(settings.Get_String(key.Tax));
        }
    }
}
