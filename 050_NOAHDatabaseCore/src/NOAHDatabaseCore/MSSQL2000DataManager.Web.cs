using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using NoahSystemCS_SharedLib;

namespace NOAHDatabaseCore
{
    /// <summary>
    /// What the web integration (070, through WebDbWrapper) keeps beyond the facade's data: the Noah4Patient
    /// fields the Patients table lacks (PatientDetails, one column per field of the same name), categories,
    /// patient comments and patient data, and its lookups.
    /// </summary>
    internal partial class MSSQL2000DataManager
    {
        #region Web integration

        private static readonly FieldInfo[] DetailFields = new[] { "PatientNo", "BackEndSystemPatientId", "Salutation", "Address1", "Address2", "Address3", "Zip", "City", "Province",
            "Country", "HomePhone", "WorkPhone", "MobilePhone", "EMail", "SSNumber", "Insurance1", "Insurance2", "Referral", "Physician", "Other1", "Other2", "CreatedBy" }
            .Select(typeof(Noah4Patient).GetField).ToArray();

        internal void GetPatientDetails(Noah4Patient patient)
        {
            Query("SELECT * FROM [dbo].[PatientDetails] WHERE [PatientID] = @ID", r =>
            {
                foreach (FieldInfo f in DetailFields)
                    f.SetValue(patient, Field<string>(r, f.Name));
                return patient;
            }, "@ID", patient.ID);
        }

        internal void PutPatientDetails(Noah4Patient patient)
        {
            List<object> values = new List<object> { "@ID", patient.ID };
            foreach (FieldInfo f in DetailFields)
            {
                values.Add("@" + f.Name);
                values.Add(f.GetValue(patient));
            }
            Execute("UPDATE [dbo].[PatientDetails] SET " + string.Join(", ", DetailFields.Select(f => "[" + f.Name + "] = @" + f.Name)) + " WHERE [PatientID] = @ID; " +
                "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[PatientDetails] ([PatientID], " + string.Join(", ", DetailFields.Select(f => "[" + f.Name + "]")) + ") VALUES (@ID, " +
                string.Join(", ", DetailFields.Select(f => "@" + f.Name)) + ")", values.ToArray());
        }

        /// <summary>
        /// The patient whose detail column (PatientNo or BackEndSystemPatientId) holds the value; 0 for none.
        /// </summary>
        internal int GetPatientIdByDetail(string column, string value)
        {
            return string.IsNullOrEmpty(value) ? 0 : Query("SELECT TOP (1) [PatientID] FROM [dbo].[PatientDetails] WHERE [" + column + "] = @Value ORDER BY [PatientID]", ReadId, "@Value", value).FirstOrDefault();
        }

        internal string GetPatientNoFromBespid(string bespid)
        {
            return Query("SELECT TOP (1) [PatientNo] FROM [dbo].[PatientDetails] WHERE [BackEndSystemPatientId] = @Bespid ORDER BY [PatientID]", r => Field<string>(r, "PatientNo"), "@Bespid", bespid).FirstOrDefault();
        }

        /// <summary>
        /// Gives the patients of the old back-end system ID the new one; returns how many.
        /// </summary>
        internal int UpdateBackEndSystemPatientId(string oldBespid, string bespid)
        {
            return Execute("UPDATE [dbo].[PatientDetails] SET [BackEndSystemPatientId] = @Bespid WHERE [BackEndSystemPatientId] = @Old", "@Old", oldBespid, "@Bespid", bespid);
        }

        internal int UpdateBackEndSystemPatientId(int patientID, string bespid)
        {
            return Execute("UPDATE [dbo].[PatientDetails] SET [BackEndSystemPatientId] = @Bespid WHERE [PatientID] = @ID; " +
                "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[PatientDetails] ([PatientID], [BackEndSystemPatientId]) VALUES (@ID, @Bespid)", "@ID", patientID, "@Bespid", bespid);
        }

        internal int[] GetPatientIdsByName(string firstName, string lastName)
        {
            return Ids(Query("SELECT [ID] FROM [dbo].[Patients] WHERE [FirstName] = @FirstName AND [LastName] = @LastName ORDER BY [ID]", ReadId, "@FirstName", firstName, "@LastName", lastName));
        }

        internal int GetUserIdFromInitials(string initials)
        {
            return Query("SELECT TOP (1) [ID] FROM [dbo].[Users] WHERE [Initials] = @Initials ORDER BY [ID]", ReadId, "@Initials", initials).FirstOrDefault();
        }

        internal Noah4PatientIdentification[] GetPatientIdentifications(int patientID)
        {
            return Query("SELECT [ManufactureID], [IdentificationData] FROM [dbo].[PatientIdentification] WHERE [PatientID] = @ID ORDER BY [ManufactureID]", r => new Noah4PatientIdentification
            {
                PatientID = patientID, ManufactureID = Field<int>(r, "ManufactureID"), IdentificationData = Field<string>(r, "IdentificationData")
            }, "@ID", patientID).ToArray();
        }

        /// <summary>
        /// The patients (by back-end system ID when given) with their current actions changed in the range
        /// (start and end when given) and of the data types (when given): patient ID, action IDs.
        /// </summary>
        internal Dictionary<int, List<int>> WELVOLIABesQuery(DateTime? start, DateTime? end, int[] dataTypes, string[] bespids)
        {
            List<object> parameters = new List<object> { "@Start", start, "@End", end };
            string where = " WHERE" + CurrentActions + " AND (@Start IS NULL OR a.[LastModifiedDate] >= @Start) AND (@End IS NULL OR a.[LastModifiedDate] <= @End)";
            if (dataTypes != null && dataTypes.Length > 0)
                where += " AND " + InList("a.[DataTypeCode]", dataTypes, parameters);
            if (bespids != null && bespids.Length > 0)
            {
                List<string> names = new List<string>();
                foreach (string bespid in bespids)
                {
                    names.Add("@b" + names.Count);
                    parameters.Add(names.Last());
                    parameters.Add(bespid);
                }
                where += " AND s.[PatientID] IN (SELECT [PatientID] FROM [dbo].[PatientDetails] WHERE [BackEndSystemPatientId] IN (" + string.Join(", ", names) + "))";
            }
            return Query("SELECT s.[PatientID], a.[ID]" + ActionTables + where + " ORDER BY s.[PatientID], a.[ID]", r => new[] { r.GetInt32(0), r.GetInt32(1) }, parameters.ToArray())
                .GroupBy(row => row[0]).ToDictionary(g => g.Key, g => g.Select(row => row[1]).ToList());
        }

        private static Noah4Category ReadCategory(IDataRecord r)
        {
            return new Noah4Category { id = Field<int>(r, "ID"), Name = Field<string>(r, "Name"), Color = Field<string>(r, "Color"), Order = Field<int>(r, "Order") };
        }

        internal Noah4Category[] GetCategories()
        {
            return Query("SELECT [ID], [Name], [Color], [Order] FROM [dbo].[Categories] ORDER BY [Order], [ID]", ReadCategory).ToArray();
        }

        /// <summary>
        /// Adds the category (id 0) or writes it; returns its id.
        /// </summary>
        internal int PutCategory(Noah4Category category)
        {
            object[] values = { "@ID", category.id, "@Name", category.Name, "@Color", category.Color, "@Order", category.Order };
            if (category.id == 0)
                return Convert.ToInt32(Scalar("INSERT INTO [dbo].[Categories] ([Name], [Color], [Order]) OUTPUT INSERTED.[ID] VALUES (@Name, @Color, @Order)", values));
            if (Execute("UPDATE [dbo].[Categories] SET [Name] = @Name, [Color] = @Color, [Order] = @Order WHERE [ID] = @ID", values) == 0)
                throw NotFound("Category", category.id);
            return category.id;
        }

        internal List<Noah4CategoryReference> GetCategoryReferences(int patientID)
        {
            return Query("SELECT [CategoryID] FROM [dbo].[CategoryReferences] WHERE [PatientID] = @ID ORDER BY [CategoryID]", r => new Noah4CategoryReference { PatientId = patientID, CategoryId = r.GetInt32(0) }, "@ID", patientID);
        }

        internal void PutCategoryReference(Noah4CategoryReference reference)
        {
            Execute("IF NOT EXISTS (SELECT 1 FROM [dbo].[CategoryReferences] WHERE [PatientID] = @PatientID AND [CategoryID] = @CategoryID) " +
                "INSERT INTO [dbo].[CategoryReferences] ([PatientID], [CategoryID]) VALUES (@PatientID, @CategoryID)", "@PatientID", reference.PatientId, "@CategoryID", reference.CategoryId);
        }

        internal Noah4PatientComment[] GetPatientComments(int patientID)
        {
            return Query("SELECT [ID], [Format], [Comment], [LastUpdate] FROM [dbo].[PatientComments] WHERE [PatientID] = @ID ORDER BY [Format]", r => new Noah4PatientComment
            {
                PatientID = patientID, PatientCommentID = Field<int>(r, "ID"), Format = Field<int>(r, "Format"), Comment = Field<byte[]>(r, "Comment"), LastUpdate = Field<DateTime>(r, "LastUpdate")
            }, "@ID", patientID).ToArray();
        }

        /// <summary>
        /// The comment replaces the patient's comment of its format.
        /// </summary>
        internal void PutPatientComment(Noah4PatientComment comment)
        {
            Execute("UPDATE [dbo].[PatientComments] SET [Comment] = @Comment, [LastUpdate] = @Now WHERE [PatientID] = @PatientID AND [Format] = @Format; " +
                "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[PatientComments] ([PatientID], [Format], [Comment], [LastUpdate]) VALUES (@PatientID, @Format, @Comment, @Now)",
                "@PatientID", comment.PatientID, "@Format", comment.Format, "@Comment", Bin(comment.Comment), "@Now", DateTime.Now);
        }

        /// <summary>
        /// The patient's data of that type; null when there is none.
        /// </summary>
        internal Noah4PatientData GetPatientData(int patientID, int dataType)
        {
            return Query("SELECT [Data] FROM [dbo].[PatientData] WHERE [PatientID] = @PatientID AND [DataType] = @DataType", r => new Noah4PatientData
            {
                PatientID = patientID, DataType = dataType, Data = Field<byte[]>(r, "Data")
            }, "@PatientID", patientID, "@DataType", dataType).FirstOrDefault();
        }

        internal void PutPatientData(Noah4PatientData data)
        {
            Execute("UPDATE [dbo].[PatientData] SET [Data] = @Data WHERE [PatientID] = @PatientID AND [DataType] = @DataType; " +
                "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[PatientData] ([PatientID], [DataType], [Data]) VALUES (@PatientID, @DataType, @Data)",
                "@PatientID", data.PatientID, "@DataType", data.DataType, "@Data", Bin(data.Data));
        }

        #endregion
    }
}
