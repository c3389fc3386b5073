/*
 * Describes one permission setting: an ID, a name, a DataType, required, default and read-only
 * flags, and text length limits. The static MakeAppPermission fills every property in a single
 * call. The parameterless constructor leaves numbers at zero, flags false and the name null.
 * Because the class is marked [Serializable], runtime serialization copies all of its private
 * fields.
 */
using System;

namespace NoahDataObjects
{
    /// <summary>
    /// Runtime serialization records the private m_ field names, so renaming those fields changes
    /// the serialized form.
    /// </summary>
    [Serializable]
    public class AppPermission
    {
        int m_copPermissionID;
        string m_strName;
        DataType m_type;
        bool m_blRequired;
        bool m_blDefault;
        bool m_blReadOnly;
        /// <summary>
        /// MinLength and MaxLength are not compared with each other here; a minimum above the
        /// maximum is stored as given.
        /// </summary>
        int m_minLength;
        int m_maxLength;

        public int PermissionID
        {
            get { return m_copPermissionID; }
            set { m_copPermissionID = value; }
        }

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public DataType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public bool Required
        {
            get { return m_blRequired; }
            set { m_blRequired = value; }
        }

        public bool Default
        {
            get { return m_blDefault; }
            set { m_blDefault = value; }
        }

        public bool ReadOnly
        {
            get { return m_blReadOnly; }
            set { m_blReadOnly = value; }
        }

        /// <summary>
        /// For text fields, this denotes the minimum number of characters required
        /// </summary>
        public int MinLength
        {
            get { return m_minLength; }
            set { m_minLength = value; }
        }

        /// <summary>
        /// For text fields, this denotes the maximum number of characters allowed
        /// </summary>
        public int MaxLength
        {
            get { return m_maxLength; }
            set { m_maxLength = value; }
        }

        /// <summary>
        /// Copies each of the eight arguments into its matching property and returns the new
        /// instance. The parameter def maps to Default because default is a C# keyword.
        /// </summary>
        public static AppPermission MakeAppPermission(int permissionID, string name, DataType type, bool required, bool def, bool readOnly, int minLength, int maxLength)
        {
            AppPermission p = new AppPermission();
            p.PermissionID = permissionID;
            p.Name = name;
            p.Type = type;
            p.Required = required;
            p.Default = def;
            p.ReadOnly = readOnly;
            p.MinLength = minLength;
            p.MaxLength = maxLength;
            return p;
        }
    }
}
