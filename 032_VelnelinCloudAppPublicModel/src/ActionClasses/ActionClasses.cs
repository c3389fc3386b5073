// The action classes ActionPublicData carries, one versioned namespace each. Only their names are used
// here; their data members come with the action-class schemas of each version.
namespace Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Instrument.Fitting.v500
{
    public class HearingInstrumentFitting { }
}

namespace Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Instrument.RemoteControl.v500
{
    public class RemoteControlSelection { }
}

namespace Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Instrument.Selection.v500
{
    public class HearingInstrumentSelection { }
}

namespace Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Measurement.Admittance.v501
{
    public class AcousticImmittanceAssessment { }
}

namespace Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Measurement.Audiogram.v502
{
    public class PRIVEVEXAudiometricStandard { }
}

namespace Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Measurement.HearingInstrumentTest.v500
{
    public class PRIVEVEXHitStandard { }
}

namespace Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Measurement.RealEar.v501
{
    public class PRIVEVEXRemStandard { }
}
