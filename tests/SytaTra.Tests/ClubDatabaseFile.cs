/*
 * Creates a temporary password-protected .xlsx workbook for the club database tests. Create fills
 * an in-memory EPPlus package one sheet at a time through AddSheet, and fills the shot sheet cell
 * by cell through AddShot. It then passes the unprotected bytes to ExcelCryptographyService, which
 * writes them to a new temp path protected with Password. Readers must open the file with the same
 * Password, and nothing here deletes the file.
 */
using System;
using System.IO;
using OfficeOpenXml;
using SytaTra.Services;

namespace SytaTra.Tests
{
    /// <summary>
    /// Builds a small password-protected club database in the reader's layout: five sheets in
    /// order, a header row each, one bad cell (the year of clubhead H3), and empty cells (club C4's
    /// head, clubhead H4's handicap, shaft S2's kickpoint and torque).
    /// </summary>
    public static class ClubDatabaseFile
    {
        /// <summary>
        /// Both Create and the tests that open the file use this value, so changing it keeps the
        /// two sides in step.
        /// </summary>
        public const string Password = "club-db";

        public static string Create()
        {
            using var package = new ExcelPackage();
            // Array index 0 becomes sheet row 1, so each sheet row is the index plus one; the H3
            // row below is index 3, which puts it in sheet row 4.
            AddSheet(package, "Clubs", new[]
            {
                new object[] { "Id", "SKU", "Year", "Brand", "ClubClass", "ClubheadId", "ShaftId", "GripId" },
                new object[] { "C1", "SKU-C1", 2021, "Acme", "Recommendable", "H1", "S1", "G1" },
                new object[] { "C2", "SKU-C2", 2022, "Acme", "Recommendable", "H2", "S1", "G1" },
                new object[] { "C3", "SKU-C3", 2020, "Birdie", "Recommendable", "H3", "S1", "G1" },
                new object[] { "C4", "SKU-C4", 2023, "Birdie", "Recommendable", null, "S2", "G1" },
            });
            AddSheet(package, "Clubheads", new[]
            {
                new object[] { "Id", "SKU", "Year", "Brand", "Model", "ClubFamily", "ClubType", "Left", "Right", "Loft", "Handicap", "Tendency" },
                new object[] { "H1", "SKU-H1", 2021, "Acme", "Rocket", "Wood", "Driver", "no", "yes", 10.5, "0-10, 11-15", "Draw, Fade" },
                new object[] { "H2", "SKU-H2", 2022, "Acme", "Arrow", "Wood", "Driver", "yes", "no", 9.0, "0-10", "Straight" },
                new object[] { "H3", "SKU-H3", "20x0", "Birdie", "Eagle", "Wood", "Driver", "yes", "yes", 12.0, "20+", "Draw" },
                new object[] { "H4", "SKU-H4", 2023, "Birdie", "Hawk", "Wood", "Driver", "yes", "yes", 11.0, null, "Fade" },
            });
            AddSheet(package, "Shafts", new[]
            {
                new object[] { "Id", "SKU", "ClubBrand", "Brand", "Model", "Weight", "Material", "Flex", "Kickpoint", "Torque" },
                new object[] { "S1", "SKU-S1", "Acme", "Shafty", "Whip", 60.0, "Graphite", "Stiff", "Low, Mid", "Mid" },
                new object[] { "S2", "SKU-S2", "Birdie", "Shafty", "Soft", 55.0, "Graphite", "Regular", null, null },
            });
            AddSheet(package, "Grips", new[]
            {
                new object[] { "Id", "SKU", "ClubBrand", "Brand", "GripModel", "Weight" },
                new object[] { "G1", "SKU-G1", "Acme", "Grippy", "Tour", 50.0 },
            });
            // Only column A gets a header; the readings sit in fixed columns written by AddShot.
            // H1 gets two shots and H2 one, so averaging gives H1 (12+14)/2 = 13 and (2500+2700)/2
            // = 2600.
            var shots = package.Workbook.Worksheets.Add("Test shots");
            shots.Cells[1, 1].Value = "ClubHeadId";
            AddShot(shots, 2, "H1", 12.0, 2500.0);
            AddShot(shots, 3, "H1", 14.0, 2700.0);
            AddShot(shots, 4, "H2", 11.0, 2400.0);

            // A fresh guid as the file name keeps runs that share the temp folder from overwriting
            // each other's files.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            // GetAsByteArray yields the workbook unprotected; SaveAs is what applies the password
            // on the way to disk.
            new ExcelCryptographyService().SaveAs(package.GetAsByteArray(), path, Password);
            return path;
        }

        /// <summary>
        /// Copies a jagged array cell by cell into EPPlus's 1-based cells, and rows may differ in
        /// length; a null entry is assigned as a null value.
        /// </summary>
        private static void AddSheet(ExcelPackage package, string name, object[][] rows)
        {
            var sheet = package.Workbook.Worksheets.Add(name);
            for (var row = 0; row < rows.Length; row++)
            {
                for (var column = 0; column < rows[row].Length; column++)
                {
                    sheet.Cells[row + 1, column + 1].Value = rows[row][column];
                }
            }
        }

        /// <summary>
        /// Writes one shot at fixed columns 1, 2, 3, 6, 7 and 16, leaving the columns in between
        /// empty; launch angle goes to column 6 and spin to column 7.
        /// </summary>
        private static void AddShot(ExcelWorksheet sheet, int row, string clubheadId, double launchAngle, double spin)
        {
            sheet.Cells[row, 1].Value = clubheadId;
            sheet.Cells[row, 2].Value = "Center";
            sheet.Cells[row, 3].Value = "Radar";
            sheet.Cells[row, 6].Value = launchAngle;
            sheet.Cells[row, 7].Value = spin;
            sheet.Cells[row, 16].Value = 10.5;
        }
    }
}
