/*
 * Enumerations shared across the library for purchase methods, interface language, setting keys
 * and program components; Updates turns several system member names into text with ToString for
 * file names and dialog titles.
 */
namespace LocalLibrary
{
    public enum BuyMethod
    {
        Wholesale = 0,
        Retail = 1,
        Production = 2
    }

    /// <summary>
    /// Each member has the same integer as its BuyMethod counterpart, so casting through int
    /// converts between the two, e.g. (BuyMethod_Pt)(int)BuyMethod.Retail gives Retalhista.
    /// </summary>
    public enum BuyMethod_Pt
    {
        Grossista = 0,
        Retalhista = 1,
        Produção = 2
    }

    public enum Language
    {
        Eng = 0,
        Pt = 1
    }

    /// <summary>
    /// Explicit values fix each member's integer, so inserting or reordering members does not
    /// change existing numbers.
    /// </summary>
    public enum key
    {
        CurrentUser = 0,
        Warehouse = 1,
        AllowedWarehouse = 2,
        SubtractStock = 3,
        Currency = 4,
        ReceiptPrintExceptionPrice = 5,
        Language = 6,
        FinancialYear = 7,
        NetworkServerPath = 8,
        LicenseActivationTime = 9,
        Invoice = 10,
        Tax = 11,
        LinkSalesToStok = 12,
        ReportDate = 13,
        ReportType = 14,
        IsNetworkConnection = 15,
        AreServicesRunning = 16,
        Discount = 17,
        POSPrinter = 18,
        Finance = 19,
        Sale_Product_D = 20,
        Supliyer = 21
    }

    /// <summary>
    /// Member names are used as text, so renaming one changes strings built from it, e.g.
    /// updateTool gives the file name updateTool.exe.
    /// </summary>
    public enum system
    {
        AutoRprt = 0,
        PosWare = 1,
        Help = 2,
        updateTool = 3,
        smLib = 4,
        IsSystemLock = 5,
        SoftwareWebsite = 6,
        SolmeRo = 7,
        SoftwareVersion = 8
    }
}
