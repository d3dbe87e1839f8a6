/*
 * Writes a one-cell workbook through ExcelCryptographyService.SaveAs, then reads the cell back
 * with the right password and expects any exception with a wrong one.
 */
using System;
using System.IO;
using OfficeOpenXml;
using SytaTra.Extensions;
using SytaTra.Services;
using Xunit;

namespace SytaTra.Tests
{
    public class ExcelCryptographyServiceTests
    {
        [Fact]
        public void SaveAs_WritesAWorkbookThatOpensOnlyWithItsPassword()
        {
            byte[] data;
            using (var package = new ExcelPackage())
            {
                package.Workbook.Worksheets.Add("Clubs").Cells[1, 1].Value = "Id";
                data = package.GetAsByteArray();
            }
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");

            new ExcelCryptographyService().SaveAs(data, path, "secret");

            using (var opened = new ExcelPackage(new FileInfo(path), "secret"))
            {
                Assert.Equal("Id", opened.GetWorksheetByIndex(0).Cells[1, 1].Value);
            }
            // Reading Workbook inside the lambda keeps any exception, whether raised on opening or
            // on loading, within ThrowsAny.
            Assert.ThrowsAny<Exception>(() => new ExcelPackage(new FileInfo(path), "wrong").Workbook.Worksheets.Count);
            File.Delete(path);
        }
    }
}
