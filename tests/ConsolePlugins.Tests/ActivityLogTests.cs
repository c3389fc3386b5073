using System;
using Privevex.Noah.HIPAALog;
using Xunit;

namespace ConsolePlugins.Tests
{
    /// <summary>
    /// 026: the log lines the NOAH client hands on, the column filter and the archive names.
    /// </summary>
    public class ActivityLogTests
    {
        [Fact]
        public void LogLineBecomesARecordAndBadLinesAreSkipped()
        {
            LogRecData r = LogRecData.Parse("7|2024-03-05T14:30:00|AB|PC1|P12|Ann|M|Lee|Patient viewed|4.14|note|x", 3);

            Assert.Equal(new DateTime(2024, 3, 5, 14, 30, 0), r.DateTime);
            Assert.Equal(new[] { "AB", "PC1", "P12", "Ann", "M", "Lee", "Patient viewed", "4.14", "note" },
                new[] { r.User, r.ComputerName, r.PatientNo, r.PatientFirstName, r.PatientMiddleName, r.PatientLastName, r.Activity, r.NoahVersion, r.Notes });
            Assert.Equal("AB|PC1|P12|Ann|M|Lee|Patient viewed|4.14|note|x", r.Notes2);
            Assert.Equal(3, r.ID);

            Assert.Null(LogRecData.Parse("7|2024-03-05T14:30:00|AB|PC1", 1));
            Assert.Null(LogRecData.Parse("7|no date|AB|PC1|P12|Ann|M|Lee|Patient viewed|4.14|note", 1));
        }

        [Fact]
        public void FilterMatchesPartsOfColumnsIgnoringCaseWithinTheDays()
        {
            LogRecData rec = LogRecData.Parse("1|2024-03-05T23:59:00|AB|PC1|P12|Ann|M|Lee|Patient viewed|4.14|Opened", 1);
            LogFilter filter = new LogFilter();
            Assert.True(filter.IsEmptyFilter());

            filter.Activity = "VIEW";
            filter.Note = "open";
            filter.FromDate = new DateTime(2024, 3, 5, 12, 0, 0);
            filter.ToDate = new DateTime(2024, 3, 5);
            Assert.False(filter.IsEmptyFilter());
            Assert.True(filter.Matches(rec));

            filter.ToDate = new DateTime(2024, 3, 4);
            Assert.False(filter.Matches(rec));
            filter.ToDate = null;
            filter.User = "XY";
            Assert.False(filter.Matches(rec));
            filter.User = "";
            rec.Activity = null;
            Assert.False(filter.Matches(rec));
        }

        [Fact]
        public void ArchiveNameGivesItsDays()
        {
            ArchivedFile a = new ArchivedFile("ActivityLog_20240101_20240331_1.sdf");
            Assert.Equal(new DateTime(2024, 1, 1), a.FromDate);
            Assert.Equal(new DateTime(2024, 3, 31), a.ToDate);
            Assert.Equal("ActivityLog_20240101_20240331_1.sdf", a.ArchivedFileLocation);
            Assert.Equal(new DateTime(2024, 1, 1).ToString("MMM yyyy") + " – " + new DateTime(2024, 3, 31).ToString("MMM yyyy"), a.MonthAndYear);

            ArchivedFile other = new ArchivedFile("backup.sdf");
            Assert.Equal(DateTime.MinValue, other.FromDate);
            Assert.Null(other.MonthAndYear);
        }
    }
}
