using OfficeOpenXml;

namespace SytaTra.Extensions
{
    public static class ExcelPackageExtensions
    {
        /// <summary>
        /// The worksheet at a 0-based index, whichever base the package's compatibility setting uses.
        /// </summary>
        public static ExcelWorksheet GetWorksheetByIndex(this ExcelPackage package, int index)
        {
            return package.Workbook.Worksheets[package.Compatibility.IsWorksheets1Based ? index + 1 : index];
        }
    }
}
