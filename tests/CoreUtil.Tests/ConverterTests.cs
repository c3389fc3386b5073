using System;
using System.Reflection;
using CoreHelper;
using Xunit;

namespace CoreUtil.Tests
{
    public class ConverterTests
    {
        [Theory]
        [InlineData(null, false)]
        [InlineData(false, false)]
        [InlineData(true, true)]
        [InlineData(0, false)]
        [InlineData(1, true)]
        public void GetDataAsBooleanReadsTheValue(object value, bool expected)
        {
            Assert.Equal(expected, SQLUtilityCE.GetDataAsBoolean(value));
            Assert.False(SQLUtilityCE.GetDataAsBoolean(DBNull.Value));
        }

        [Fact]
        public void MissingValuesAndOutOfRangeDatesFollowTheRules()
        {
            Assert.Equal(7, SQLUtilityCE.GetDataAsInt(DBNull.Value, 7));
            Assert.Equal(42, SQLUtilityCE.GetDataAsInt(42L));
            Assert.Null(SQLUtilityCE.GetDataAsNullableGUID(DBNull.Value));
            Assert.Equal(DBNull.Value, SQLUtilityCE.GetSQLData(new DateTime(1700, 1, 1)));
            Assert.Equal(SQLUtilityCE.MinSqlDate, SQLUtilityCE.GetSQLDataNotNull(new DateTime(1700, 1, 1)));
            Assert.Equal(DBNull.Value, SQLUtilityCE.GetSQLData((int?)null));
        }

        [Fact]
        public void OnlyASetDataTypeAndFormatIsLegal()
        {
            ServerActionConverter.SetDataTypes(new System.Collections.Generic.List<PRIVEVEX.Noah.CommonUtil.CDataType>
            {
                new PRIVEVEX.Noah.CommonUtil.CDataType { Code = 1, Formats = new short[] { 100, 500 } }
            });
            Assert.True(ServerActionConverter.IsLegalDataType(1, 500));
            Assert.False(ServerActionConverter.IsLegalDataType(1, 200));
            Assert.False(ServerActionConverter.IsLegalDataType(2, 100));
        }

        [Fact]
        public void WriteDataIsReadBackByReadData()
        {
            byte[] plain = System.Text.Encoding.UTF8.GetBytes("Patient data 123");
            byte[] hidden = Utils.WriteData(plain);
            Assert.NotEqual(plain, hidden);
            Assert.Equal(plain, Utils.ReadData(hidden));
        }

        [Fact]
        public void GetFromResourcesReadsTheEmbeddedText()
        {
            Assembly asm = typeof(ConverterTests).Assembly;
            Assert.Equal("CREATE TABLE T (ID INT);\n", ResourceUtility.GetFromResources("CoreUtil.Tests.Schema.sql", asm));
            Assert.Null(ResourceUtility.GetFromResources("CoreUtil.Tests.Missing.sql", asm));
        }
    }
}
