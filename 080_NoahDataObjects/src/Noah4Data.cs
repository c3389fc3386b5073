/*
 * Declares shared enums for acceptance state, value data type and application type. AppType starts
 * at 1.
 */
namespace NoahDataObjects
{
    public enum AcceptState { Undefined, Waiting, Accepted, Rejected }

    public enum DataType { DateTime, Int16, Int32, String }

    public enum AppType { FittingApp = 1, MeasurementApp = 2, GeneralApp = 3, UnknowApp = 4 };
}
