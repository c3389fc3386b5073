/*
 * Supplies built-in default configuration as XML strings and looks up localized texts and error
 * messages. The properties return fixed XML documents: an empty module bar, the patient-list
 * column layout, one patient field setup per country, the configuration wizard settings and the
 * view settings. Each property returns a compile-time constant, so every caller gets the same text
 * and none can alter the shared default. GetResourceByName resolves a key through one shared
 * LocTextExtension on the WPF dispatcher thread, while the GetEmbeddedResourceByName overloads and
 * GetEmbeddedError read through LocaleResourceReader by culture id. GetEmbeddedError splits an
 * error resource of the form "code title|message" with GetError and falls back to the fixed
 * FatalError values whenever that split fails.
 */
namespace BusinessSystemExternalControlsLibrary.Implementation
{
    using log4net;
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using WPFLocalizeExtension.Engine;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// Provides default data values for core options.
    /// </summary>
    public static class DefaultConfigurationData
    {
        /// <summary>
        /// One instance is shared by every call to GetResourceByName, and each call overwrites its
        /// ResourceIdentifierKey. Both the key change and the resolution run inside a single
        /// delegate on the dispatcher thread. Concurrent callers are therefore handled one after
        /// another by the dispatcher and cannot interleave between setting the key and reading the
        /// value. The instance is created by the static initializer, so it exists before any
        /// property or method of the class is first used.
        /// </summary>
        private static LocTextExtension _locText = new LocTextExtension();

        /// <summary>
        /// Default for the module bar: a Modules root with no child elements, so a reader that
        /// enumerates its children finds zero modules. The root still carries
        /// OrderType='UserDefined', so the order mode is set even though the list starts empty.
        /// </summary>
        public static string ModuleBarConfigurationDefault
        {
            // There is no backing field and no setter. The default can only be changed here in
            // source, and every call returns the same literal.
            get
            {
                // The attribute is single-quoted, which is valid XML and avoids escaping double
                // quotes inside a C# string literal. The same quoting is used in every XML default
                // in this class.
                return "<Modules OrderType='UserDefined'></Modules>";
            }
        }

        /// <summary>
        /// Default column layout for the patient list. It uses a different schema from the country
        /// field setups below: each Field carries Visible, IsSorted, SortValue and Index instead of
        /// Required, NormalView and AdvancedView. There is no Comments, Category or Image entry,
        /// which leaves 29 fields.
        /// </summary>
        public static string PatientListFieldsSetupConfigurationDefault
        {
            // Every piece of the returned expression is a string literal joined with +. The C#
            // compiler folds such a chain into one constant, so each call returns the same string
            // without building it again.
            get
            {
                // Only FirstName (Index 0) and LastName (Index 1) have Visible='True'; every other
                // field is hidden and shares Index 50. All 29 entries are Active with
                // IsSorted='False' and an empty SortValue, so no sort column is preset. Only
                // Other1 and Other2 are marked Customizable='True'. TranslatedName is empty
                // throughout, so no display names are preset here.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False'/>" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Visible='True' IsSorted='False' SortValue='' Index='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Visible='True' IsSorted='False' SortValue='' Index='1' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +      
                    "<Field ID='Insurance1' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='True'/>" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Visible='False' IsSorted='False' SortValue='' Index='50' Customizable='True'/>" + 
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// AU version
        /// </summary>
        public static string PatientFieldsSetupDefaultAustralia
        {
            // This getter works like every country getter below: it returns one compile-time
            // constant string and selects nothing itself. No country variant is derived from
            // another, so editing this XML changes only this property. A change meant for every
            // country has to be repeated in each country property.
            get
            {
                // This is the base layout that most country variants repeat, with 32 fields. In
                // every entry exactly one of NormalView and AdvancedView is nonzero. Nonzero
                // NormalView values are LastName 1, FirstName 2, BirthDate 3, Gender 4, Address1
                // 5, City 6, Comments 6, Category 10 and Image 11; the other fields carry
                // AdvancedView numbers from 1 to 21. FirstName and LastName are the only Required
                // fields. Salutation, Referral, Insurance1 and Insurance2 start inactive, and only
                // Other1 and Other2 are Customizable.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// BR version
        /// </summary>
        public static string PatientFieldsSetupDefaultBrazil
        {
            // This getter returns a compile-time constant like the other country getters. The
            // Brazil text is written out from its own literals, not taken from
            // PatientFieldsSetupDefaultAustralia, so editing that property leaves this one
            // unchanged.
            get
            {
                // This has the same 32 entries and attribute values as the Australia default. The
                // extra space after PatientNo's AdvancedView attribute is whitespace between
                // attributes, which XML parsers ignore, so the parsed data is identical.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1'  Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                    "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// CA version
        /// </summary>
        public static string PatientFieldsSetupDefaultCanada
        {
            // The property has no setter. A caller that needs a different layout must parse the
            // returned XML and work on its own copy, because .NET strings are immutable and this
            // text cannot be changed in place.
            get
            {
                // This matches the Australia default entry for entry. Each of the four inactive
                // entries still carries an AdvancedView number: Salutation 6, Referral 19,
                // Insurance1 20 and Insurance2 21. The Active flag and the view numbers are
                // therefore stored independently of each other.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }
        /// <summary>
        /// CN version
        /// </summary>
        public static string PatientFieldsSetupDefaultChina
        {
            // Reading this property does no work beyond returning the folded literal. It cannot
            // throw and touches no shared state, so it can be read from any thread or repeatedly
            // in a loop.
            get
            {
                // The content is identical to the Australia default. As in the Brazil string, only
                // a double space after PatientNo's AdvancedView differs, and that is insignificant
                // in XML. FirstName and LastName remain the only entries with Required='True'.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1'  Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                    "</Fields></Patient></Patients>";
            }
        }
        /// <summary>
        /// DK version
        /// </summary>
        public static string PatientFieldsSetupDefaultDenmark
        {
            // The string carries no XML declaration, unlike the wizard and view-settings defaults
            // at the end of the class. It starts directly with the Patients root element.
            get
            {
                // The values are the same as in the Australia default. The extra space before
                // Customizable on the Insurance1 entry is whitespace only and changes nothing once
                // parsed.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20'  Customizable='False'/>" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// FI version
        /// </summary>
        public static string PatientFieldsSetupDefaultFinland
        {
            // The result does not depend on the current UI culture or on LocalizeDictionary. A
            // caller gets the Finland layout only by reading this property by name.
            get
            {
                // This is the same as the Australia default. Read from the nonzero NormalView
                // numbers, the normal group is LastName 1, FirstName 2, BirthDate 3, Gender 4,
                // Address1 5, City and Comments both 6, Category 10 and Image 11.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// FR version
        /// </summary>
        public static string PatientFieldsSetupDefaultFrance
        {
            // Like the other field setups, the result is a plain string. The caller is responsible
            // for parsing it, for example with an XML document loader.
            get
            {
                // This is the same as the Australia default. The advanced numbers run PatientNo 1,
                // CreateDate 2, CreatedBy 3, ActivePatient 4, MiddleName 5, Salutation 6, Title 7,
                // Address2 8, Address3 9, Province 10, ZipCode 11, Country 12, the three
                // telephones 13 to 15, EMail 16, SSNumber 17, Physician 18, Referral 19,
                // Insurance1 20 and Insurance2 21. Other1 and Other2 also carry 20 and 21.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// DE version
        /// </summary>
        public static string PatientFieldsSetupDefaultGermany
        {
            // The Germany text is the variant that departs from the shared layout in Active flags.
            // Keep it in mind when applying a change to all countries, because copying another
            // country's block over it would lose those differences.
            get
            {
                // This differs from the Australia default in six Active flags and one position.
                // MiddleName, Address3 and Province are inactive, while Referral, Insurance1 and
                // Insurance2 are active; Salutation stays inactive. Comments has NormalView 7
                // instead of 6, so it no longer shares City's number. All Required, Customizable
                // and AdvancedView values are unchanged.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='7' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// HU version
        /// </summary>
        public static string PatientFieldsSetupDefaultHungary
        {
            // This getter is a constant string with no setter. It cannot fail, and the same text
            // is returned on every call.
            get
            {
                // This is the same as the Australia default. The double space after PatientNo's
                // AdvancedView and the missing space before '/>' on that entry are both whitespace
                // differences, and XML ignores them.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1'  Customizable='False'/>" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// IT version
        /// </summary>
        public static string PatientFieldsSetupDefaultItaly
        {
            // The getter only returns the literal. Nothing in this class merges it with stored
            // user settings; that happens, if at all, in whatever reads this default.
            get
            {
                // This is the same as the Australia default. Compared with
                // PatientListFieldsSetupConfigurationDefault, this layout adds Comments, Category
                // and Image. It replaces Visible, IsSorted, SortValue and Index with Required,
                // NormalView and AdvancedView.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// JP version
        /// </summary>
        public static string PatientFieldsSetupDefaultJapan
        {
            // The returned string has no namespace on any element. Queries against it can use the
            // bare names Patients, Patient, Fields and Field.
            get
            {
                // This is the same as the Australia default. Other1 and Other2 are the only
                // entries marked Customizable='True', matching the same two IDs in the
                // patient-list default.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// KR version
        /// </summary>
        public static string PatientFieldsSetupDefaultKorea
        {
            // The getter returns a compile-time constant, so reading it repeatedly allocates
            // nothing new.
            get
            {
                // This is the same as the Australia default. TranslatedName is empty on every
                // entry, so no display name is preset in this layout.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// LT version
        /// </summary>
        public static string PatientFieldsSetupDefaultLithuania
        {
            // This is a read-only constant like the other country properties. A new country would
            // need its own property of the same shape.
            get
            {
                // This is the same as the Australia default. The entries appear in the same ID
                // order as in every other country string, with Comments placed after Insurance2
                // and Category and Image last.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// NL version
        /// </summary>
        public static string PatientFieldsSetupDefaultNetherlands
        {
            // The getter has no branches and no side effects. It always returns this one literal.
            get
            {
                // This is the same as the Australia default. In each entry one of NormalView and
                // AdvancedView is 0 and the other nonzero, for example PatientNo 0/1 and LastName
                // 1/0. Every field therefore falls into exactly one of the two groups.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// NZ version
        /// </summary>
        public static string PatientFieldsSetupDefaultNewZealand
        {
            // This is a constant string, as with the other country getters. Its text is
            // independent of the Australia string even though the content matches.
            get
            {
                // This is the same as the Australia default. Required='True' appears only on
                // FirstName and LastName; Required stays False even on fields such as BirthDate
                // and Gender that sit in the normal group.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// NO version
        /// </summary>
        public static string PatientFieldsSetupDefaultNorway
        {
            // The getter returns a folded constant. Reading it has no cost worth caching.
            get
            {
                // This is the same as the Australia default. CreateDate, CreatedBy and
                // ActivePatient are active fields kept out of the normal group, with AdvancedView
                // 2, 3 and 4.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// PL version
        /// </summary>
        public static string PatientFieldsSetupDefaultPoland
        {
            // The getter returns the same constant on every call and is independent of any other
            // property.
            get
            {
                // This is the same as the Australia default. Address1 is the only address line in
                // the normal group, at 5. Address2 and Address3 sit in the advanced group at 8 and
                // 9, next to Province 10 and ZipCode 11.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// PT version
        /// </summary>
        public static string PatientFieldsSetupDefaultPortugal
        {
            // The getter has no setter and cannot throw. The text is fixed at compile time.
            get
            {
                // This is the same as the Australia default. The three telephone fields take
                // consecutive advanced numbers, HomeTelephone 13, WorkTelephone 14 and
                // MobileTelephone 15, followed by EMail 16.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// RU version
        /// </summary>
        public static string PatientFieldsSetupDefaultRussia
        {
            // This returns a constant literal, like every other country getter in this class.
            get
            {
                // This is the same as the Australia default. Salutation is inactive while Title is
                // active, and both sit in the advanced group at 6 and 7.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// ES version
        /// </summary>
        public static string PatientFieldsSetupDefaultSpain
        {
            // The getter returns the folded literal unchanged on each call.
            get
            {
                // This is the same as the Australia default. Insurance1 and Insurance2 are
                // inactive here but active in the Germany variant, which is the only difference on
                // those two entries between the two strings.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// SK version
        /// </summary>
        public static string PatientFieldsSetupDefaultSlovakia
        {
            // This returns a compile-time constant with no setter.
            get
            {
                // This is the same as the Australia default. Category 10 and Image 11 are the
                // highest NormalView numbers, and 7 to 9 are unused in this layout. The United
                // States variant fills 7 to 9 with ZipCode, Province and Comments.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// SE version
        /// </summary>
        public static string PatientFieldsSetupDefaultSweden
        {
            // This returns the same literal on every access, independent of culture or other
            // state.
            get
            {
                // This is the same as the Australia default. SSNumber and Physician are active
                // advanced fields at 17 and 18.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// CH version
        /// </summary>
        public static string PatientFieldsSetupDefaultSwitzerland
        {
            // This is a constant string getter like the others. It is independent of the Germany
            // property despite the shared language area.
            get
            {
                // This matches the Australia default, not the Germany variant. MiddleName,
                // Address3 and Province stay active, Referral and both insurance fields stay
                // inactive, and Comments keeps NormalView 6.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// TW version
        /// </summary>
        public static string PatientFieldsSetupDefaultTaiwan
        {
            // This returns a compile-time constant and cannot fail.
            get
            {
                // This is the same as the Australia default. The extra space after PatientNo's
                // AdvancedView, also found in the Brazil, China and Hungary strings, is whitespace
                // between attributes and does not change parsing.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1'  Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// TR version
        /// </summary>
        public static string PatientFieldsSetupDefaultTurkey
        {
            // The getter returns its literal unchanged. No other property in this class reads it.
            get
            {
                // This is the same as the Australia default. Country is an advanced field at 12
                // here; only the United States variant gives it a different number, 10.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// UK version
        /// </summary>
        public static string PatientFieldsSetupDefaultUnitedKingdom
        {
            // This returns a constant string with no setter.
            get
            {
                // This is the same as the Australia default, including ZipCode and Province in the
                // advanced group at 11 and 10. Only the United States variant moves those two into
                // the normal group.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False' />" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='11' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='20' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='21' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// US version
        /// </summary>
        public static string PatientFieldsSetupDefaultUnitedStates
        {
            // This getter returns the one country variant whose view placement differs from the
            // shared layout. Compare its numbers against the Australia block before copying
            // changes between them.
            get
            {
                // This differs from the Australia default in view numbers only; Active, Required
                // and Customizable flags match. ZipCode and Province join the normal group as 7
                // and 8 after City 6, and Comments moves to 9. The normal order is LastName,
                // FirstName, BirthDate, Gender, Address1, City, ZipCode, Province, Comments,
                // Category, Image. The advanced numbers shift down: Country 10, HomeTelephone 10,
                // WorkTelephone 12 through Insurance2 19.
                return
                "<Patients><Patient><Fields>" +
                    "<Field ID='PatientNo' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='1' Customizable='False'/>" +
                    "<Field ID='CreateDate' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='2' Customizable='False'/>" +
                    "<Field ID='CreatedBy' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='3' Customizable='False' />" +
                    "<Field ID='ActivePatient' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='4' Customizable='False' />" +
                    "<Field ID='FirstName' TranslatedName='' Active='True' Required='True' NormalView='2' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='LastName' TranslatedName='' Active='True' Required='True' NormalView='1' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='MiddleName' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='5' Customizable='False' />" +
                    "<Field ID='Gender' TranslatedName='' Active='True' Required='False' NormalView='4' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='BirthDate' TranslatedName='' Active='True' Required='False' NormalView='3' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Salutation' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='6' Customizable='False' />" +
                    "<Field ID='Title' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='7' Customizable='False' />" +
                    "<Field ID='Address1' TranslatedName='' Active='True' Required='False' NormalView='5' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Address2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='8' Customizable='False' />" +
                    "<Field ID='Address3' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='9' Customizable='False' />" +
                    "<Field ID='Province' TranslatedName='' Active='True' Required='False' NormalView='8' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='ZipCode' TranslatedName='' Active='True' Required='False' NormalView='7' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='City' TranslatedName='' Active='True' Required='False' NormalView='6' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Country' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='HomeTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='10' Customizable='False' />" +
                    "<Field ID='WorkTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='12' Customizable='False' />" +
                    "<Field ID='MobileTelephone' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='13' Customizable='False' />" +
                    "<Field ID='EMail' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='14' Customizable='False' />" +
                    "<Field ID='SSNumber' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='15' Customizable='False' />" +
                    "<Field ID='Physician' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='16' Customizable='False' />" +
                    "<Field ID='Referral' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='17' Customizable='False' />" +
                    "<Field ID='Insurance1' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='18' Customizable='False' />" +
                    "<Field ID='Insurance2' TranslatedName='' Active='False' Required='False' NormalView='0' AdvancedView='19' Customizable='False' />" +
                    "<Field ID='Comments' TranslatedName='' Active='True' Required='False' NormalView='9' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Other1' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='20' Customizable='True' />" +
                    "<Field ID='Other2' TranslatedName='' Active='True' Required='False' NormalView='0' AdvancedView='21' Customizable='True' />" +
                    "<Field ID='Category' TranslatedName='' Active='True' Required='False' NormalView='10' AdvancedView='0' Customizable='False' />" +
                    "<Field ID='Image' TranslatedName='' Active='True' Required='False' NormalView='11' AdvancedView='0' Customizable='False' />" +
                "</Fields></Patient></Patients>";
            }
        }

        /// <summary>
        /// Default settings document for the configuration wizard. Unlike the field setups, it
        /// starts with an XML declaration, so it is a complete standalone XML document.
        /// </summary>
        public static string NoahConfigurationWizardDefault
        {
            // The getter returns a folded constant, so every call yields the same text.
            get
            {  
                // The declaration must remain the very first characters, because XML parsers
                // reject a declaration preceded by anything, even whitespace. Server and
                // ScheduleBackup are empty elements, so they are present with empty text.
                // PatientNumbering starts as Manual, edit actions are off, internet updates and
                // the desktop icon are on, and a fixed notification address is set. The booleans
                // are capitalized: bool.Parse accepts them, but XmlConvert.ToBoolean accepts only
                // lowercase true/false or 1/0.
                return
                "<?xml version='1.0' encoding='utf-8'?>"+
                "<ConfigSettings>"+
                    "<Server />"+
                    "<PatientNumbering>Manual</PatientNumbering>"+
                    "<EnableEditActions>False</EnableEditActions>"+
                    "<ScheduleBackup />"+
                    "<EnableInternetUpdates>True</EnableInternetUpdates>"+
                    "<NotificationEmail>feedback@vendor.example</NotificationEmail>"+
                    "<ShowDesktopIcon>True</ShowDesktopIcon>"+
                "</ConfigSettings>";
            }
        }

        /// <summary>
        /// Default view settings, also with a leading XML declaration. Each child element holds one
        /// saved view flag or window value.
        /// </summary>
        public static string NoahGUISettingsDefault
        {
            // This is a constant string with no setter.
            get
            {
                // The comment box and devices box start expanded, contact info starts collapsed,
                // WinState is Normal and show-all-patients is checked. RestoreBounds is empty, so
                // no saved window rectangle exists yet. These flags are lowercase, which both
                // XmlConvert.ToBoolean and bool.Parse accept. Normal is also the name of a
                // System.Windows.WindowState member, so Enum.Parse on that type accepts it.
                return
               "<?xml version='1.0' encoding='utf-8'?>"+ 
                "<ViewSettings>"+
                    "<IsCommentBoxExpanded>true</IsCommentBoxExpanded>"+
                    "<IsContactInfoBoxExpanded>false</IsContactInfoBoxExpanded>"+
                    "<IsDevicesBoxExpanded>true</IsDevicesBoxExpanded>"+
                    "<WinState>Normal</WinState>"+
                    "<RestoreBounds></RestoreBounds>" +
                    "<IsShowAllPatientsChecked>true</IsShowAllPatientsChecked>" +
                "</ViewSettings>";
            }
        }

        /// <summary>
        /// Get a resource (reads from the embedded resource file).
        /// </summary>
        /// <param name="fieldID">Resource ID to search for</param>
        /// <returns>Resource, the key when there is no such resource, or an empty string when the lookup fails</returns>
        public static string GetResourceByName(string fieldID)
        {           
            // The variable starts empty, so the method returns an empty string if the dispatcher
            // call throws before the delegate assigns it. The lambda captures this local. Because
            // Dispatcher.Invoke waits for the delegate to finish, the value written inside is
            // visible here when the method returns.
            string resourceID = "";
            // Application.Current is null when no WPF Application object exists in the process,
            // for example in a plain test host. The resulting NullReferenceException lands in the
            // catch below, and the result stays empty.
            try
            {
                // Invoke with DispatcherPriority.Send runs the delegate synchronously on the UI
                // thread. Called from that thread, it executes directly; from any other thread,
                // the caller blocks until the UI thread has run it. Setting the key and resolving
                // it inside one delegate keeps the shared _locText from being retargeted by
                // another call in between. An exception raised inside the delegate is rethrown
                // from Invoke on the calling thread.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new ThreadStart(() =>
                {
                    // The key is the fixed prefix "Noah4LocaleResource:" followed by fieldID. With
                    // fieldID "PatientNo", the extension is asked for
                    // "Noah4LocaleResource:PatientNo". A null fieldID concatenates as an empty
                    // string, leaving only the prefix.
                    _locText.ResourceIdentifierKey = "Noah4LocaleResource:" + fieldID;
                    // The resolved text is written straight into the captured resourceID through
                    // the out parameter. What comes back for an unknown key is decided by
                    // WPFLocalizeExtension, not by this method.
                    _locText.ResolveLocalizedValue(out resourceID);
                }));
                                
            }
            catch (Exception localEx)
            {
                // Failures are only passed to log4net.l.log.Error, together with the method's full
                // name and the exception text. No exception reaches the caller, which gets
                // whatever resourceID holds, normally the initial empty string.
                log4net.l.log.Error("BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetResourceByName() " + localEx);
            }
            // This returns the resolved text, or the initial empty string when resolution never
            // assigned it.
            return resourceID;
        }

        /// <summary>
        /// This reads a resource for an explicitly given culture id (an LCID), leaving the
        /// localization engine's current culture untouched. Any exception from LocaleResourceReader
        /// becomes a logged error and an empty result.
        /// </summary>
        public static string GetEmbeddedResourceByName(string fieldId, int cultureId)
        {
            // Only exceptions are intercepted. Whatever the reader returns, including null or an
            // empty string, is passed through unchanged.
            try
            {
                // fieldId and cultureId are handed to the reader without any check. How an empty
                // key or an unknown culture id is treated depends entirely on
                // LocaleResourceReader.GetEmbeddedResource.
                return LocaleResourceReader.GetEmbeddedResource(fieldId, cultureId);
            }
            catch (Exception localEx)
            {
                // The exception is logged with this class and method name. The same text is logged
                // by the one-argument overload.
                log4net.l.log.Error("BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetEmbeddedResourceByName() " + localEx);
            }
            // This line is reached only after an exception. A caller therefore cannot tell a
            // failed lookup from a resource whose text is genuinely empty.
            return string.Empty;

        }

        /// <summary>
        /// This works like the two-argument overload but takes the culture from
        /// LocalizeDictionary.Instance, the culture set in WPFLocalizeExtension. That culture can
        /// differ from the thread's CurrentUICulture, so the result follows the engine's setting.
        /// </summary>
        public static string GetEmbeddedResourceByName(string fieldId)
        {
            // The culture lookup sits inside the try block. A failure while reading
            // LocalizeDictionary.Instance is therefore caught and logged like a reader failure.
            try
            {
                // LCID turns the engine's CultureInfo into the integer id the reader takes. For
                // the invariant culture this is 127.
                return LocaleResourceReader.GetEmbeddedResource(fieldId, LocalizeDictionary.Instance.Culture.LCID);
            }
            catch (Exception localEx)
            {
                // The log text is identical to the other overload's, so the log entry alone does
                // not show which overload was called.
                log4net.l.log.Error("BusinessSystemExternalControlsLibrary.Implementation.DefaultConfigurationData.GetEmbeddedResourceByName() " + localEx);
            }
            // This returns an empty string only after an exception was logged.
            return string.Empty;
        }

        /// <summary>
        /// Get and split a resource (error) in to a code, titel and message string.
        /// </summary>
        /// <param name="ResID">Resource ID to search for</param>
        /// <param name="ErrorID">Return Error code</param>
        /// <param name="Titel">Return Error titel</param>
        /// <param name="Msg">Return Error message</param>
        public static void GetEmbeddedError(string resID, out int errorID, out string titel, out string msg, int cultureId)
        {
            // The raw text is fetched outside any try block, so an exception from
            // LocaleResourceReader escapes to the caller, and the out values are never delivered.
            // Only a text that fails to parse is handled by the fallback below.
            var ResValue = LocaleResourceReader.GetEmbeddedResource(resID, cultureId);

            // Get the splittede resource
            if (!GetError(resID, ResValue, out errorID, out titel, out msg))
            {
                // FatalError receives ResValue, the fetched text, as its name argument rather than
                // resID, so the fallback title embeds that text. A null ResValue concatenates as
                // empty, giving "Fatal error loading .". All three out values are overwritten here
                // with the fixed fallback values.
                FatalError(ResValue, out errorID, out titel, out msg);
            }
        }

        /// <summary>
        /// Get and split a resource (error) in to a code, titel and message string.
        /// </summary>
        /// <param name="ResID">Resource ID</param>
        /// <param name="ResValue">Resource string</param>
        /// <param name="ErrorID">Return Error code</param>
        /// <param name="Titel">Return Error titel</param>
        /// <param name="Msg">Return Error text</param>
        /// <returns></returns>
        private static bool GetError(string ResID, string ResValue, out int ErrorID, out string Titel, out string Msg)
        {
            // The out values are set before the try block, so every return path, including the
            // catch, leaves them defined. A failed parse reports code 0 with an empty title and
            // message.
            ErrorID = 0;
            // The title starts as an empty string, not null, so a caller that ignores the bool
            // result can still call string methods on it.
            Titel = "";
            Msg = "";

            // Any exception inside is logged and turned into false, which makes GetEmbeddedError
            // switch to FatalError. Examples are a null ResValue at TrimStart, a non-numeric code
            // at Convert.ToInt32, or a code too large for an int.
            try
            {
                // This one-element separator array is reused for both splits: first a space, then
                // a pipe.
                var strSplit = new char[1];
                // Leading whitespace is removed so the code may follow indentation or a line
                // break; trailing whitespace is left for the later trims. Example: "  4711 Save
                // failed|Disk full" becomes "4711 Save failed|Disk full". The variable holds a
                // string, not an array, despite its name.
                var ResultArray = ResValue.TrimStart();

                // Split out error code
                strSplit[0] = ' ';
                // A count of 2 stops at the first space and keeps the rest intact. "4711 Save
                // failed|Disk full" gives ["4711", "Save failed|Disk full"]. Only the space
                // character separates; a tab after the code leaves the code glued to the following
                // word.
                var Result = ResultArray.Split(strSplit, 2);

                // Fewer than two parts means the trimmed text contains no space at all, for
                // example "4711" alone or an empty string. This is reported as a format error
                // through the log rather than as an exception.
                if (Result.Length < 2)
                {
                    // The log names the resource id, not its text, so the faulty entry can be
                    // found in the resource file.
                    log4net.l.log.ErrorFormat("Text.GetError: Format error in error text when loading {0}. Format error in text loaded", ResID);
                    // ErrorID, Titel and Msg keep the 0 and empty values set at the top.
                    return false;
                }

                // Convert.ToInt32 parses with the current culture and allows a leading sign.
                // "4711" yields 4711, "abc" throws FormatException and "99999999999" throws
                // OverflowException; both exceptions are caught below. A code followed by letters
                // without a space, such as "12a", also fails here.
                ErrorID = Convert.ToInt32(Result[0]);

                // Split out error title
                strSplit[0] = '|';
                // The remainder is split once, at the first pipe. "Save failed|Disk full" gives
                // ["Save failed", "Disk full"]. A later pipe stays in the message, so "A|B|C"
                // yields title "A" and message "B|C".
                Result = Result[1].Split(strSplit, 2);

                // The first part always exists, even without a pipe. In that case the whole
                // remainder after the code becomes the title.
                Titel = Result[0];
                // Trim strips whitespace on both ends. "4711  Save failed | Disk full" gives the
                // title "Save failed" despite the double space after the code and the space before
                // the pipe.
                Titel = Titel.Trim();

                // Without a pipe, the message stays empty and the call still counts as a success.
                if (Result.Length > 1)
                {
                    // Everything after the first pipe, including any further pipes, forms the
                    // message.
                    Msg = Result[1];
                    // The message is trimmed too, so " Disk full" from "Save failed| Disk full"
                    // becomes "Disk full".
                    Msg = Msg.Trim();
                }

                // Success means a numeric code and at least a title were found. The title may
                // still be empty, for example for "4711 |Disk full".
                return true;
            }
            catch (Exception e)
            {
                // The exception is logged with a "Text.GetError" prefix, not the class name used
                // by the lookup methods.
                log4net.l.log.Error("Text.GetError: Exception caught: " + e);
                // The out values keep whatever was assigned before the exception, in practice 0
                // and empty strings.
                return false;
            }
        }

        /// <summary>
        /// Get fatal error Resouce file, returning defalt values.
        /// </summary>
        /// <param name="resName">Resource name for calling resource</param>
        /// <param name="errorID">Return code (50125) for fatal error</param>
        /// <param name="titel">Return message titel for fatel error</param>
        /// <param name="msg">Return message (inkl. resource name) for fatal error</param>
        private static void FatalError(string resName, out int errorID, out string titel, out string msg)
        {
            // The same code is used for every fallback, whichever resource failed.
            errorID = 50125;
            // The title names what was being loaded. When called from GetEmbeddedError, this is
            // the unparsable resource text itself, so long texts produce long titles.
            titel   = "Fatal error loading " + resName + ".";
            // The message is fixed text and does not mention the resource; only the title varies.
            msg     = "Fatal eror occured when trying to load the error text message from the resource file. Please contact your system administrator";
            // This is logged each time the fallback is used, with code, title and message.
            // Together with GetError's own log entry, every failed parse leaves two log lines.
            log4net.l.log.ErrorFormat("Text.Fatal: ErrorID {0}, Titel {1}, Msg {2}", errorID, titel, msg);
        }
    }
}
