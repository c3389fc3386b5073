using System;

namespace NoahDataInterfaces
{
    /// <summary>
    /// An action-data converter plug-in; returns null for a conversion it does not handle.
    /// </summary>
    public interface IConvert
    {
        byte[] ConvertData(short dataType, short fromFormat, short toFormat, byte[] publicData);
    }

    /// <summary>
    /// Registers one conversion of a converter class: the data types it applies to, from one
    /// format to another, and whether the result is validated.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class NoahActionConverterInstall : Attribute
    {
        public NoahActionConverterInstall(short[] dataTypes, short fromFormat, short toFormat, bool validate)
        {
            DataTypes = dataTypes;
            FromFormat = fromFormat;
            ToFormat = toFormat;
            Validate = validate;
        }

        public short[] DataTypes { get; private set; }
        public short FromFormat { get; private set; }
        public short ToFormat { get; private set; }
        public bool Validate { get; private set; }
    }
}
