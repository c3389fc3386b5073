/*
 * Routes a conversion request to the helper class for its data type, passing the data type, both
 * format numbers and the bytes through unchanged. ConvertAction.ConvertData is the one entry
 * point. Each helper, such as Rem, Hit, Audiogram or Impedance, judges the format pair itself, and
 * its result is returned directly. The attributes on the class pair data types with from and to
 * format numbers, and every data type they name has a case in the switch.
 */
using System;
using Privevex.Noah.ActionConverters.Utility;
using NoahDataInterfaces;
using Privevex.Noah.ActionConverters.RemHit;
using Privevex.Noah.ActionConverters.Impedance;
using Privevex.Noah.ActionConverters.HearInstSelect;
using Privevex.Noah.ActionConverters.HearInstFit;
using Privevex.Noah.ActionConverters.RemoteControlSelect;

namespace Privevex.Noah.ActionConverters
{
    // For example, data type 1 appears only with 500 to 502 and 502 to 500, the same two pairs
    // Audiogram.ConvertData handles. Adding a type or format means keeping these attributes and
    // the switch in step.
    [NoahActionConverterInstall(new short[] { 15 }, 100, 500, false)]
    [NoahActionConverterInstall(new short[] { 6 }, 500, 200, false)]
    [NoahActionConverterInstall(new short[] { 6 }, 200, 100, false)]
    [NoahActionConverterInstall(new short[] { 15 }, 500, 501, false)]
    [NoahActionConverterInstall(new short[] { 15 }, 501, 500, false)]
    [NoahActionConverterInstall(new short[] { 15 }, 500, 100, false)]
    [NoahActionConverterInstall(new short[] { 133 }, 500, 100, false)]
    [NoahActionConverterInstall(new short[] { 5 }, 500, 200, false)]
    [NoahActionConverterInstall(new short[] { 5 }, 200, 100, false)]
    [NoahActionConverterInstall(new short[] { 5 }, 200, 500, false)]
    [NoahActionConverterInstall(new short[] { 6 }, 500, 100, false)]
    [NoahActionConverterInstall(new short[] { 6 }, 100, 500, false)]
    [NoahActionConverterInstall(new short[] { 6 }, 100, 200, false)]
    [NoahActionConverterInstall(new short[] { 132 }, 500, 100, false)]
    [NoahActionConverterInstall(new short[] { 133 }, 100, 500, false)]
    [NoahActionConverterInstall(new short[] { 130 }, 500, 100, false)]
    [NoahActionConverterInstall(new short[] { 131 }, 100, 500, false)]
    [NoahActionConverterInstall(new short[] { 131 }, 500, 100, false)]
    [NoahActionConverterInstall(new short[] { 132 }, 100, 500, false)]
    [NoahActionConverterInstall(new short[] { 130 }, 100, 500, false)]
    [NoahActionConverterInstall(new short[] { 16 }, 501, 500, false)]
    [NoahActionConverterInstall(new short[] { 16 }, 500, 100, false)]
    [NoahActionConverterInstall(new short[] { 16 }, 100, 500, false)]
    [NoahActionConverterInstall(new short[] { 129 }, 500, 100, false)]
    [NoahActionConverterInstall(new short[] { 129 }, 100, 500, false)]
    [NoahActionConverterInstall(new short[] { 16 }, 500, 501, false)]
    [NoahActionConverterInstall(new short[] { 3 }, 200, 100, false)]
    [NoahActionConverterInstall(new short[] { 3 }, 200, 500, false)]
    [NoahActionConverterInstall(new short[] { 3 }, 500, 200, false)]
    [NoahActionConverterInstall(new short[] { 3 }, 501, 500, false)]
    [NoahActionConverterInstall(new short[] { 3 }, 500, 501, false)]
    [NoahActionConverterInstall(new short[] { 3 }, 500, 100, false)]
    [NoahActionConverterInstall(new short[] { 1 }, 500, 502, false)]
    [NoahActionConverterInstall(new short[] { 6 }, 200, 500, false)]
    [NoahActionConverterInstall(new short[] { 1 }, 502, 500, false)]
    [NoahActionConverterInstall(new short[] { 3 }, 100, 500, false)]
    [NoahActionConverterInstall(new short[] { 3 }, 100, 200, false)]
    [NoahActionConverterInstall(new short[] { 4 }, 501, 500, false)]
    [NoahActionConverterInstall(new short[] { 4 }, 500, 501, false)]
    [NoahActionConverterInstall(new short[] { 5 }, 100, 200, false)]
    [NoahActionConverterInstall(new short[] { 5 }, 500, 100, false)]
    [NoahActionConverterInstall(new short[] { 5 }, 100, 500, false)]
    [NoahActionConverterInstall(new short[] { 4 }, 500, 200, false)]
    [NoahActionConverterInstall(new short[] { 4 }, 100, 500, false)]
    [NoahActionConverterInstall(new short[] { 4 }, 100, 200, false)]
    [NoahActionConverterInstall(new short[] { 4 }, 500, 100, false)]
    [NoahActionConverterInstall(new short[] { 4 }, 200, 100, false)]
    [NoahActionConverterInstall(new short[] { 4 }, 200, 500, false)]


    public class ConvertAction : IConvert
    {
        // Returns whatever the chosen helper returns; for audiogram data that may be null on empty
        // input or an unmatched format pair.
        public byte[] ConvertData(short dataType, short fromFormat, short toFormat, byte[] publicData)
        {
            switch (dataType)
            {
                // Types come in groups served by one helper, and the helper receives the data type
                // so it can tell them apart.
                case 3:
                case 4:
                    return Rem.ConvertData(dataType, fromFormat, toFormat, publicData);

                case 5:
                case 6:
                    return Hit.ConvertData(dataType, fromFormat, toFormat, publicData);

                case 1: // Audiogram
                    return Audiogram.ConvertData(dataType, fromFormat, toFormat, publicData);

                case 15:
                case 16:
                    // Impedance and the other helpers are reached as namespace then class of the
                    // same name.
                    return Impedance.Impedance.ConvertData(dataType, fromFormat, toFormat, publicData);

                case 129:
                case 130:
                    return HearInstSelect.HearInstSelect.ConvertData(dataType, fromFormat, toFormat, publicData);

                case 131:
                case 132:
                    return HearInstFit.HearInstFit.ConvertData(dataType, fromFormat, toFormat, publicData);

                case 133:
                    return RemoteControlSelect.RemoteControlSelect.ConvertData(dataType, fromFormat, toFormat, publicData);

                // Type 2 has no helper. It breaks out of the switch and reaches the same exception
                // as an unknown type, so callers cannot tell the two apart.
                case 2:
                    break;

                // Any value outside the listed cases, such as 0 or 7, throws
                // ArgumentOutOfRangeException with the type in its text.
                default:
                    throw new ArgumentOutOfRangeException(String.Format("Unknown data type [DataType = {0}]", dataType));
            }
            // Reached only through case 2.
            throw new ArgumentOutOfRangeException(String.Format("Unknown data type [DataType = {0}]", dataType));
        }
    }

}
