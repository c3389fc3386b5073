/*
 * Checks that a sort-column string is one of a fixed set of dot-separated paths rooted at Patient,
 * and returns the matching constant. TryParse finds the allowed values by reading this class's own
 * public static fields through reflection at each call. A string is accepted only if it equals one
 * of the constants' values, so adding or renaming a constant changes what parses.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Velnelin.Cloud.App.Public.Model.AdvancedSearch
{
    public static class OrderColumnNames
    {
        /// <summary>
        /// Input matches by value, not by field name: "Patient.PatientNo" parses, while "PatientNo"
        /// does not.
        /// </summary>
        public const string PatientNo = "Patient.PatientNo";
        public const string LegacyPatientId = "Patient.LegacyPatientId";
        public const string UserAccountId = "Patient.UserAccountId";
        public const string FirstName = "Patient.FirstName";
        public const string LastName = "Patient.LastName";
        public const string MiddleName = "Patient.MiddleName";
        public const string Gender = "Patient.Gender";
        public const string BirthDate = "Patient.BirthDate";
        public const string Salutation = "Patient.Salutation";
        public const string Title = "Patient.Title";
        public const string Address1 = "Patient.Address1";
        public const string Address2 = "Patient.Address2";
        public const string Address3 = "Patient.Address3";
        public const string Province = "Patient.Province";
        public const string Zip = "Patient.Zip";
        public const string City = "Patient.City";
        public const string Country = "Patient.Country";
        public const string HomePhone = "Patient.HomePhone";
        public const string WorkPhone = "Patient.WorkPhone";
        public const string MobilePhone = "Patient.MobilePhone";
        public const string Ssnumber = "Patient.Ssnumber";
        public const string Email = "Patient.Email";
        public const string Insurance1 = "Patient.Insurance1";
        public const string Insurance2 = "Patient.Insurance2";
        public const string Referral = "Patient.Referral";
        public const string Physician = "Patient.Physician";
        public const string Other1 = "Patient.Other1";
        public const string Other2 = "Patient.Other2";
        public const string Created = "Patient.Created";
        public const string Updated = "Patient.Updated";
        public const string PatientDate = "Patient.PatientDate";
        public const string Active = "Patient.Active";
        /// <summary>
        /// Category and Group reach through linked entities and end at the related record's Name.
        /// </summary>
        public const string Category = "Patient.PatientPatientCategory.PatientPatientCategory.Name";
        public const string Group = "Patient.PatientPatientGroup.PatientGroup.Name";
        
        /// <summary>
        /// These paths lead into the patient's session actions and search data rather than the
        /// patient's own columns.
        /// </summary>
        public const string ActionUserAccountId = "Patient.Session.Action.UserAccountId";
        public const string ActionActionDate = "Patient.Session.Action.ActionDate";
        
        public const string LastActivityUserAccountId = "Patient.PatientSearchData.UserAccountId";
        public const string LastActivityLastActivity = "Patient.PatientSearchData.LastActivity";

        public static bool TryParse(string s, out string orderColumnName)
        {
            // Const fields are public static literal fields, so GetFields returns them and
            // GetValue(null) reads them. The comparison is the ordinal, case-sensitive string ==,
            // so "patient.city" fails. A null s equals no value and fails.
            FieldInfo field = typeof(OrderColumnNames).GetFields(BindingFlags.Static | BindingFlags.Public).FirstOrDefault(x => x.GetValue(null).ToString() == s);

            // On no match the out value is null, and callers must check the result first.
            if (null == field)
            {
                orderColumnName = null;
                return false;
            }
            // This returns the constant's own instance, whose text equals s.
            orderColumnName = (string)field.GetValue(null);
            return true;
        }
    }
}
