using System;
using System.Data;
using System.IO;
using System.Text;
using Nha_format;
using Noah4DataObjects;
using Xunit;

namespace Noah4DataObjects.Tests
{
    public class Noah4DataObjectsTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "Noah4DataObjectsTests" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        [Fact]
        public void PatientPropertyStoreKeepsValuesByName()
        {
            Guid guid = Guid.NewGuid();
            Patient patient = new Patient();
            patient.PutProperty("FirstName", "Ann");
            patient.PutProperty("id", "42");
            patient.PutProperty("BirthDate", "1970-05-01");
            patient.PutProperty("PatientGUID", guid.ToString());
            patient.PutProperty("NoSuchField", "x");

            Assert.Equal("Ann", patient.FirstName);
            Assert.Equal(42, patient.ID);
            Assert.Equal(new DateTime(1970, 5, 1), patient.BirthDate);
            Assert.Equal(guid, patient.GetProperty("patientguid"));
            Assert.Null(patient.GetProperty("NoSuchField"));

            patient.LastName = "Berg";
            Assert.Equal("Berg", patient.GetProperty("LastName"));

            Patient copy = (Patient)patient.Clone();
            copy.FirstName = "Eva";
            Assert.Equal("Ann", patient.FirstName);
            Assert.Equal("Berg", copy.LastName);
        }

        [Fact]
        public void PatientHasPropertyOnlyForItsProperties()
        {
            Patient patient = new Patient();
            Assert.True(patient.HasProperty("LastName"));
            Assert.True(patient.HasProperty("email"));
            Assert.False(patient.HasProperty("NoSuchField"));
            Assert.False(patient.HasProperty(""));
            Assert.False(patient.HasProperty(null));
        }

        [Fact]
        public void PatientIsNotMergedUntilSet()
        {
            Patient patient = new Patient();
            Assert.False(patient.MergedPatient);
            patient.PutProperty("MergedPatient", "true");
            Assert.True(patient.MergedPatient);
        }

        [Fact]
        public void CreateCSVFileWritesHeaderAndQuotedRows()
        {
            Directory.CreateDirectory(_folder);
            string file = Path.Combine(_folder, "patients.csv");
            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Note", typeof(string));
            table.Columns.Add("Count", typeof(int));
            table.Rows.Add("Ann", "plain", 3);
            table.Rows.Add("Berg, Eva", "says \"hi\"\nagain", DBNull.Value);

            CSV_Exporter.CreateCSVFile(table, file);

            Assert.Equal("Name,Note,Count\r\nAnn,plain,3\r\n\"Berg, Eva\",\"says \"\"hi\"\"\nagain\",\r\n".Replace("\r\n", Environment.NewLine),
                File.ReadAllText(file, Encoding.UTF8));
        }
    }
}
