/*
 * Loads a golf-club catalogue from a password-protected Excel workbook on disk, and an optimal
 * launch and spin chart from an embedded workbook, into in-memory lists. All of the reading
 * happens in the constructor. Each sheet reader walks its rows, turns cells into model objects
 * through the shared Parse helpers and adds them to its own list. Clubs are read last because they
 * look up their clubhead, shaft and grip by Id in the lists already filled. Parse failures are
 * recorded in an error log, with the sheet name and row number kept in two mutable fields. The
 * interface getters then hand out the finished lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ClubRecommendationAlgorithm;
using SytaTra.Enums.ClubRecommendation;
using SytaTra.Extensions;
using SytaTra.Helpers;
using SytaTra.Models.ClubRecommendation;
using SytaTra.Services.Interfaces;
using OfficeOpenXml;

namespace SytaTra.Services
{
    /// <summary>
    /// Holds no lazy state: once the constructor returns, every list is complete and only read
    /// through the getters.
    /// </summary>
    internal sealed class ExcelFileLocalClubDbReaderService : ILocalClubDbReaderService
    {
        /// <summary>
        /// Worksheet positions inside the club database workbook, looked up by index rather than by
        /// name.
        /// </summary>
        private const int CLUBS_WORKSHEET_INDEX = 0;
        private const int CLUBHEADS_WORKSHEET_INDEX = 1;
        private const int SHAFTS_WORKSHEET_INDEX = 2;
        private const int GRIPS_WORKSHEET_INDEX = 3;
        private const int TEST_SHOTS_WORKSHEET_INDEX = 4;
        /// <summary>
        /// Refers to the first sheet of the separate embedded optimal-chart workbook, not the club
        /// database.
        /// </summary>
        private const int OPTIMAL_DATA_WORKSHEET_INDEX = 0;

        /// <summary>
        /// Updated at the start of each row so that LogError can report where a bad value came
        /// from.
        /// </summary>
        private int currentlyProcessedRowIndex;

        private readonly string excelClubDatabaseFileLocation;
        private readonly IEmbeddedResourceService _embeddedResourceService;
        private readonly string _excelClubDatabasePassword;
        /// <summary>
        /// Each list is filled once, during construction, and the same instances are returned by
        /// the getters.
        /// </summary>
        private readonly List<Clubhead> clubheads = new List<Clubhead>();
        private readonly List<Club> clubs = new List<Club>();
        private readonly List<Grip> grips = new List<Grip>();
        private readonly List<Shaft> shafts = new List<Shaft>();
        private readonly List<TestShot> testShots = new List<TestShot>();
        private readonly List<OptimalData> optimalDataList = new List<OptimalData>();
        /// <summary>
        /// Collects one message per failed cell parse; rows that throw for any other reason are
        /// dropped without an entry.
        /// </summary>
        private readonly List<string> errorLog = new List<string>();
        /// <summary>
        /// Set by each reader before it walks its sheet, so error messages name the right sheet.
        /// </summary>
        private string currentlyProcessedSheetName = string.Empty;

        /// <summary>
        /// Resource name built from the root namespace, for example
        /// "SytaTra.Embedded.OptimalChart.xlsx".
        /// </summary>
        private static readonly string ExcelOptimalFileLocation =
            $"{nameof(SytaTra)}.Embedded.OptimalChart.xlsx";
        public ExcelFileLocalClubDbReaderService(IEmbeddedResourceService embeddedResourceService,
            string excelClubDatabaseFileLocation,
            string excelClubDatabasePassword)
        {
            if (embeddedResourceService == null)
            {
                throw new ArgumentNullException(nameof(embeddedResourceService));
            }

            // Only the path is validated; the password is stored as given.
            if (string.IsNullOrWhiteSpace(excelClubDatabaseFileLocation))
            {
                throw new ArgumentNullException(nameof(excelClubDatabaseFileLocation));
            }

            _embeddedResourceService = embeddedResourceService;
            this.excelClubDatabaseFileLocation = excelClubDatabaseFileLocation;
            _excelClubDatabasePassword = excelClubDatabasePassword;

            // Loading runs synchronously here, so file and workbook errors surface as exceptions
            // from the constructor.
            ReadAllData();
        }
        private void ReadAllData()
        {
            // The optimal chart comes from an embedded resource and does not depend on the club
            // database file.
            ReadOptimalDataFromExcelFile();

            // The whole database file is read into memory, and the package is opened over a
            // MemoryStream so the file handle is not held open.
            var file = ReadClubsDbExcelFile();
            using (var ms = new MemoryStream(file))
            using (var excelPackage = new ExcelPackage(ms, _excelClubDatabasePassword))
            {
                // Clubheads, shafts and grips must be loaded before ReadClubsFromExcelFile, which
                // resolves references against those lists.
                ReadClubheadsFromExcelFile(excelPackage);
                ReadTestShotsFromExcelFile(excelPackage);
                ReadShaftsFromExcelFile(excelPackage);
                ReadGripsFromExcelFile(excelPackage);
                // Must stay last: moving it earlier would leave Clubhead, Shaft and Grip null on
                // every club.
                ReadClubsFromExcelFile(excelPackage);
            }
        }
        private byte[] ReadClubsDbExcelFile()
        {
            return File.ReadAllBytes(this.excelClubDatabaseFileLocation);
        }
        private void ReadClubheadsFromExcelFile(ExcelPackage excelPackage)
        {
            this.currentlyProcessedSheetName = "Clubheads";
            var clubheadsSheet = excelPackage.GetWorksheetByIndex(CLUBHEADS_WORKSHEET_INDEX);

            // Starts one row below the first used row, treating that row as a header.
            for (var i = clubheadsSheet.Dimension.Start.Row + 1; i <= clubheadsSheet.Dimension.End.Row; i++)
            {
                // Any exception in a row drops only that row and moves on to the next.
                try
                {
                    this.currentlyProcessedRowIndex = i;
                    // A blank Id cell makes ParseToString return null, so .Trim() throws and the
                    // catch drops the whole row.
                    var clubhead = new Clubhead
                    {
                        Id = ParseToString(clubheadsSheet.Cells[i, 1].Value).Trim(),
                        SKU = ParseToString(clubheadsSheet.Cells[i, 2].Value),
                        YearManufactured = ParseToInt(clubheadsSheet.Cells[i, 3].Value),
                        Brand = ParseToString(clubheadsSheet.Cells[i, 4].Value),
                        Model = ParseToString(clubheadsSheet.Cells[i, 5].Value),
                        ClubFamily = ParseToString(clubheadsSheet.Cells[i, 6].Value),
                        ClubType = ParseToString(clubheadsSheet.Cells[i, 7].Value),
                    };

                    // Handedness stays at its default when the cell is empty; otherwise "Yes" in
                    // any casing gives true and any other text gives false.
                    var isLeftHanded = ParseToString(clubheadsSheet.Cells[i, 8].Value);
                    if (!string.IsNullOrEmpty(isLeftHanded))
                    {
                        clubhead.IsAvailableLeftHanded = isLeftHanded.ToLower() == "yes";
                    }

                    var isRightHanded = ParseToString(clubheadsSheet.Cells[i, 9].Value);
                    if (!string.IsNullOrEmpty(isRightHanded))
                    {
                        clubhead.IsAvailableRightHanded = isRightHanded.ToLower() == "yes";
                    }

                    clubhead.StatedLoft = ParseToDouble(clubheadsSheet.Cells[i, 10].Value);
                    // An empty cell gives an empty list, so the clubhead is kept.
                    clubhead.TargetHandicapRangeList.AddRange(ParseHandicapRange(clubheadsSheet.Cells[i, 11].Value));
                    // The cell is null-checked here, so ParseToList never sees a null cell and
                    // always gets a string.
                    var directionTendency = clubheadsSheet.Cells[i, 12].Value;
                    if (directionTendency != null)
                    {
                        // Spaces are removed before splitting on commas, so "Draw, Fade" gives
                        // one element for each tendency.
                        var processedDirectionTendency = directionTendency.ToString()
                            .Replace(" ", "")
                            .Trim();
                        clubhead.DirectionTendencyList.AddRange(ParseToList<DirectionTendency>(processedDirectionTendency));
                    }

                    // Only reached when every cell parsed without throwing.
                    clubheads.Add(clubhead);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
        /// <summary>
        /// Maps comma-separated labels such as "0-10, 20+" to HandicapRange values; unknown labels
        /// are skipped without logging, and an empty cell gives an empty list.
        /// </summary>
        private List<HandicapRange> ParseHandicapRange(object value)
        {
            if (value == null)
            {
                return new List<HandicapRange>();
            }

            var handicapRangeList = new List<HandicapRange>();
            var handicapLabels = value.ToString().Split(',');

            foreach (var item in handicapLabels)
            {
                // Labels must match exactly after trimming, so "0-10" is recognised but "0 - 10"
                // is silently skipped.
                switch (item.Trim())
                {
                    case "0-10":
                        handicapRangeList.Add(HandicapRange.LowFrom0To10);
                        break;
                    case "11-15":
                        handicapRangeList.Add(HandicapRange.From11To15);
                        break;
                    case "16-20":
                        handicapRangeList.Add(HandicapRange.From16To20);
                        break;
                    case "20+":
                        handicapRangeList.Add(HandicapRange.HighBogeyPlus20);
                        break;
                }
            }

            return handicapRangeList;
        }
        private void ReadClubsFromExcelFile(ExcelPackage excelPackage)
        {
            this.currentlyProcessedSheetName = "Clubs";
            var clubsSheet = excelPackage.GetWorksheetByIndex(CLUBS_WORKSHEET_INDEX);

            // Same header-skip convention as the other sheets: data starts one row below the first
            // used row.
            for (var i = clubsSheet.Dimension.Start.Row + 1; i <= clubsSheet.Dimension.End.Row; i++)
            {
                try
                {
                    currentlyProcessedRowIndex = i;
                    var club = new Club
                    {
                        Id = ParseToString(clubsSheet.Cells[i, 1].Value).Trim(),
                        SKU = ParseToString(clubsSheet.Cells[i, 2].Value),
                        YearManufactured = ParseToInt(clubsSheet.Cells[i, 3].Value),
                        Brand = ParseToString(clubsSheet.Cells[i, 4].Value),
                        ClubClass = EnumHelper.ParseValueToEnum<ClubClass>(clubsSheet.Cells[i, 5].Value),
                    };


                    // The reference Id is trimmed by ParseToString and compared with the stored
                    // Ids exactly. When nothing matches, FirstOrDefault leaves the reference null
                    // and the club is still kept.
                    var clubheadId = ParseToString(clubsSheet.Cells[i, 6].Value);
                    club.Clubhead = clubheads.Where(x => x.Id == clubheadId).FirstOrDefault();
                    

                    var shaftId = ParseToString(clubsSheet.Cells[i, 7].Value);
                    club.Shaft = shafts.Where(x => x.Id == shaftId).FirstOrDefault();


                    var gripId = ParseToString(clubsSheet.Cells[i, 8].Value);
                    club.Grip = grips.Where(x => x.Id == gripId).FirstOrDefault();

                    // A club is added even when its clubhead, shaft or grip could not be resolved.
                    clubs.Add(club);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
        private void ReadGripsFromExcelFile(ExcelPackage excelPackage)
        {
            this.currentlyProcessedSheetName = "Grips";
            var gripsSheet = excelPackage.GetWorksheetByIndex(GRIPS_WORKSHEET_INDEX);

            // Unlike clubheads and clubs, a blank Id does not throw here, so a grip with a null Id
            // is still added.
            for (int i = gripsSheet.Dimension.Start.Row + 1; i <= gripsSheet.Dimension.End.Row; i++)
            {
                try
                {
                    this.currentlyProcessedRowIndex = i;
                    var grip = new Grip
                    {
                        Id = ParseToString(gripsSheet.Cells[i, 1].Value),
                        SKU = ParseToString(gripsSheet.Cells[i, 2].Value),
                        ClubBrand = ParseToString(gripsSheet.Cells[i, 3].Value),
                        Brand = ParseToString(gripsSheet.Cells[i, 4].Value),
                        GripModel = ParseToString(gripsSheet.Cells[i, 5].Value),
                        Weight = ParseToDouble(gripsSheet.Cells[i, 6].Value),
                    };

                    grips.Add(grip);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
        private void ReadShaftsFromExcelFile(ExcelPackage excelPackage)
        {
            this.currentlyProcessedSheetName = "Shafts";
            // Read before grips and clubs, so clubs can look up shafts by Id.
            var shaftsSheet = excelPackage.GetWorksheetByIndex(SHAFTS_WORKSHEET_INDEX);

            for (int i = shaftsSheet.Dimension.Start.Row + 1; i <= shaftsSheet.Dimension.End.Row; i++)
            {
                try
                {
                    this.currentlyProcessedRowIndex = i;
                    var shaft = new Shaft()
                    {
                        Id = ParseToString(shaftsSheet.Cells[i, 1].Value),
                        SKU = ParseToString(shaftsSheet.Cells[i, 2].Value),
                        ClubBrand = ParseToString(shaftsSheet.Cells[i, 3].Value),
                        Brand = ParseToString(shaftsSheet.Cells[i, 4].Value),
                        Model = ParseToString(shaftsSheet.Cells[i, 5].Value),
                        StatedWeight_g = ParseToDouble(shaftsSheet.Cells[i, 6].Value),
                        Material = ParseToString(shaftsSheet.Cells[i, 7].Value),
                        Flex = EnumHelper.ParseValueToEnum<ShaftFlex>(shaftsSheet.Cells[i, 8].Value),
                    };

                    // If ParseToList fails, it logs the value and returns null. AddRange then
                    // throws, and the catch drops the whole shaft.
                    var kickpoints = shaftsSheet.Cells[i, 9].Value;
                    shaft.Kickpoint.AddRange(ParseToList<Kickpoint>(kickpoints));

                    var torques = shaftsSheet.Cells[i, 10].Value;
                    shaft.Torque.AddRange(ParseToList<Torque>(torques));

                    shafts.Add(shaft);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
        private void ReadTestShotsFromExcelFile(ExcelPackage excelPackage)
        {
            this.currentlyProcessedSheetName = "Test shots";
            var testShotsSheet = excelPackage.GetWorksheetByIndex(TEST_SHOTS_WORKSHEET_INDEX);

            for (var i = testShotsSheet.Dimension.Start.Row + 1; i <= testShotsSheet.Dimension.End.Row; i++)
            {
                try
                {
                    this.currentlyProcessedRowIndex = i;
                    // Only columns 1, 2, 3, 6, 7 and 16 are read; the other columns of the sheet
                    // are ignored.
                    var testShot = new TestShot
                    {
                        ClubHeadId = ParseToString(testShotsSheet.Cells[i, 1].Value),
                        StrikePosition = EnumHelper.ParseValueToEnum<StrikePositionType>(testShotsSheet.Cells[i, 2].Value),
                        BallMeasurementSource = ParseToString(testShotsSheet.Cells[i, 3].Value),
                        LaunchAngle_deg = ParseToDouble(testShotsSheet.Cells[i, 6].Value),
                        TotalSpin_rpm = ParseToDouble(testShotsSheet.Cells[i, 7].Value),
                        Loft_deg = ParseToDouble(testShotsSheet.Cells[i, 16].Value),
                    };

                    testShots.Add(testShot);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
        private void ReadOptimalDataFromExcelFile()
        {
            this.currentlyProcessedSheetName = "Optimals";
            // The embedded workbook is opened without a password.
            var zipByteArray = _embeddedResourceService.Read(ExcelOptimalFileLocation);
            using (var ms = new MemoryStream(zipByteArray))
            using (var excelPackage = new ExcelPackage(ms))
            {
                var optimalDataSheet = excelPackage.GetWorksheetByIndex(OPTIMAL_DATA_WORKSHEET_INDEX);
                // The head speed starts at 61 and rises by one for each pair of rows.
                var headSpeed = 61;

                // Each step covers two rows, launch angle then spin directly below, for one head
                // speed. Rows 7/8 through 143/144 give 69 pairs, so head speeds run from 61 to
                // 129.
                for (var launchAngleRow = 7; launchAngleRow <= 144; launchAngleRow += 2)
                {
                    try
                    {
                        var angleOfAttack = -10;
                        // Columns 2 through 22 give 21 entries, and angle of attack rises from -10
                        // to +10. For example, column 12 maps to an angle of attack of 0.
                        for (var column = 2; column <= 22; column++)
                        {
                            var optimalData = new OptimalData()
                            {
                                AngleOfAttack = angleOfAttack,
                                HeadSpeed = headSpeed,
                                LaunchAngle = ParseToDouble(optimalDataSheet.Cells[launchAngleRow, column].Value),
                                Spin = ParseToDouble(optimalDataSheet.Cells[launchAngleRow + 1, column].Value),
                            };
                            // If a later cell in the same row pair throws, entries already added
                            // for that pair stay in the list.
                            optimalDataList.Add(optimalData);
                            angleOfAttack++;
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                    
                    // Incremented outside the try, so a failed row pair still advances the head
                    // speed and later pairs keep their correct values.
                    headSpeed++;
                }
            }
        }
        /// <summary>
        /// Splits a comma-joined cell into a list; the literal text "Null" is removed first so it
        /// parses as an empty entry. A null cell gives an empty list; a failed parse is logged and
        /// returns null.
        /// </summary>
        private List<T> ParseToList<T>(object joinedString)
        {
            if (joinedString != null)
            {
                // For example, "High,Null" becomes "High,", and the trailing empty entry is then
                // passed on to the enum parser.
                joinedString = joinedString.ToString().Replace("Null", "");
            }

            try
            {
                // A null cell yields an empty array, so the method returns an empty list rather
                // than null.
                var listStrings = joinedString?.ToString().Split(',') ?? new string[0];
                if (typeof(T).IsEnum)
                {
                    var list = new List<T>();
                    foreach (var stringValue in listStrings)
                    {
                        list.Add(EnumHelper.ParseValueToEnum<T>(stringValue));
                    }

                    return list;
                }

                return listStrings.Select(v => v == null ? default : (T)Convert.ChangeType(v, typeof(string)))
                    .ToList();
            }
            catch (Exception)
            {
                // The value logged is the text after the "Null" replacement, not the raw cell.
                LogError(joinedString, typeof(T));
                return null;
            }
        }
        private string ParseToString(object value)
        {
            if (value == null)
            {
                return null;
            }

            try
            {
                // Values are trimmed, so " Ping " is stored as "Ping" and Id comparisons ignore
                // outer spaces.
                return value.ToString().Trim();
            }
            catch (Exception)
            {
                LogError(value, typeof(string));
                return null;
            }
        }
        private double? ParseToDouble(object value)
        {
            if (value == null)
            {
                return null;
            }

            try
            {
                // The value is parsed with the current culture, so the decimal separator follows
                // the thread culture. An empty or non-numeric cell is logged and gives null.
                return double.Parse(value.ToString().Trim(), NumberStyles.Float);
            }
            catch (Exception)
            {
                LogError(value, typeof(double));
                return null;
            }
        }
        private int? ParseToInt(object value)
        {
            if (value == null)
            {
                return null;
            }

            try
            {
                // A cell such as "12.5" fails int.Parse, is logged, and leaves the property null.
                return int.Parse(value.ToString().Trim());
            }
            catch (Exception)
            {
                LogError(value, typeof(int));
                return null;
            }
        }
        private void LogError(object value, Type valueType)
        {
            // The row number in the message is whatever the last reader stored in
            // currentlyProcessedRowIndex.
            value = value == null ? "NULL" : value.ToString();
            var errorMessage =
                $"Error in sheet: {currentlyProcessedSheetName}, row # {currentlyProcessedRowIndex}. Trying to process value: {value} as {valueType}";

            errorLog.Add(errorMessage);
        }

        #region ILocalClubDbReaderService implementation

        /// <summary>
        /// The getters return the live list instances typed as read-only collections; nothing is
        /// copied.
        /// </summary>
        public IReadOnlyCollection<string> GetAllErrors()
        {
            return this.errorLog;
        }

        public IReadOnlyCollection<OptimalData> GetOptimalData()
        {
            return this.optimalDataList;
        }

        public IReadOnlyCollection<TestShot> GetTestShots()
        {
            return this.testShots;
        }

        public IReadOnlyCollection<Club> GetClubs()
        {
            return this.clubs;
        }

        public IReadOnlyCollection<Shaft> GetShafts()
        {
            return this.shafts;
        }

        public IReadOnlyCollection<Clubhead> GetClubheads()
        {
            return this.clubheads;
        }

        #endregion
    }
}
