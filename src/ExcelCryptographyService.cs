/*
 * Loads an Excel workbook from in-memory bytes with EPPlus and saves it to the given file path,
 * protected by the given password.
 */
using SytaTra.Services.Interfaces;
using OfficeOpenXml;
using System.IO;

namespace SytaTra.Services;

public class ExcelCryptographyService : IExcelCryptographyService
{
    public void SaveAs(byte[] data, string filePath, string password)
    {
        using var memoryStream = new MemoryStream(data);

        using var package = new ExcelPackage(memoryStream);

        package.SaveAs(new FileInfo(filePath), password);
    }
}
