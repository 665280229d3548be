/*
 * Checks ExcelMngr against the fruit.xls and fruit.xlsx workbooks: rows are read by header name,
 * an unknown extension is refused, and a second load adds rows to a table that already holds some.
 */
using System;
using Imports.Excel;
using Xunit;

public class ExcelMngrTests
{
    [Theory]
    [InlineData("fruit.xls")]
    [InlineData("fruit.xlsx")]
    public void ImportReadsFirstSheet(string path)
    {
        var dt = ExcelMngr.Import(path);
        Assert.Equal(3, dt.Rows.Count);
        Assert.Equal("apple", dt.Rows[0]["Name"]);
        Assert.Equal(3.0, dt.Rows[0]["Qty"]);
        Assert.Equal(DBNull.Value, dt.Rows[1]["Qty"]);
    }

    [Fact]
    public void UnknownExtensionIsRefused()
    {
        Assert.Throws<ArgumentException>(() => ExcelMngr.ProviderProperties(".csv"));
    }

    [Fact]
    public void DataTableAppendsToGivenTable()
    {
        var query = "SELECT * FROM [{0}]";
        var dt = ExcelMngr.GetDataTable(ExcelMngr.GetProviderString("fruit.xls", ".xls"), query);
        ExcelMngr.DataTable(ExcelMngr.GetProviderString("fruit.xlsx", ".xlsx"), query, dt);
        // With three rows from each workbook, 6 rows shows the second load appended, and 2 columns
        // shows that the same headers were reused.
        Assert.Equal(6, dt.Rows.Count);
        Assert.Equal(2, dt.Columns.Count);
    }
}
