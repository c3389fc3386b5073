using System;
using System.IO;
using System.Linq;
using System.Text;
using NoahDatabaseCommon;
using Xunit;

namespace NoahDatabaseCommon.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void CompressedBlobDecompressesToTheSameBytes()
        {
            byte[] data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("audiogram 250Hz 20dB; ", 5000)));

            byte[] packed = Utility.Compress(data);

            Assert.True(packed.Length < data.Length / 10);
            Assert.Equal(data, Utility.Decompress(packed));
            Assert.Empty(Utility.Decompress(Utility.Compress(new byte[0])));
            Assert.Throws<InvalidDataException>(() => Utility.Decompress(packed.Take(packed.Length / 2).ToArray()));
        }

        [Fact]
        public void ConvertersMapNullsAndOutOfRangeDates()
        {
            Guid g = Guid.NewGuid();

            Assert.Equal(DBNull.Value, Utility.GetDataForSql((string)null));
            Assert.Equal(string.Empty, Utility.GetDataForSqlNotNull((string)null));
            Assert.Equal(DBNull.Value, Utility.GetDataForSql(Guid.Empty));
            Assert.Equal(g, Utility.GetDataAsGuid(Utility.GetDataForSql(g)));
            Assert.Null(Utility.GetDataAsNullableGUID(DBNull.Value));
            Assert.Equal(7, Utility.GetDataAsInt(DBNull.Value, 7));
            Assert.Equal(42, Utility.GetIdentity(42m));
            Assert.False(Utility.GetDataAsBoolean(DBNull.Value));
            Assert.Equal("x", Utility.GetDataAsString(DBNull.Value, "x"));

            Assert.False(Utility.IsValidSqlDateTime(DateTime.MinValue));
            Assert.Equal(DBNull.Value, Utility.GetDataForSql(DateTime.MinValue));
            Assert.Equal(new DateTime(1753, 1, 1), Utility.GetDataForSqlNotNull(DateTime.MinValue));
            Assert.Equal(new DateTime(2020, 5, 17), Utility.TruncToDateOnly(new DateTime(2020, 5, 17, 13, 45, 0)));
            Assert.Equal(new DateTime(1899, 12, 31), Utility.GetAccessDataAsDateTime(1.0));
        }

        [Fact]
        public void FreeDiskSpaceOfTheTempFolderIsReported()
        {
            Assert.True(Utility.GetFreeDiskSpace(Path.GetTempPath()) > 0);
        }
    }
}
