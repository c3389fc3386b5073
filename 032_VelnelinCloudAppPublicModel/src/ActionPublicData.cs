/*
 * Bundles a public data content object with one property for each of seven action payload types,
 * taken from versioned namespaces for instrument fitting, remote control and selection, and for
 * admittance, audiogram, instrument test and real-ear measurement. All are plain get/set
 * properties with no checks, so the code that builds or reads an instance decides which ones are
 * filled.
 */
using Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Instrument.Fitting.v500;
using Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Instrument.RemoteControl.v500;
using Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Instrument.Selection.v500;
using Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Measurement.Admittance.v501;
using Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Measurement.Audiogram.v502;
using Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Measurement.HearingInstrumentTest.v500;
using Velnelin.Cloud.App.Public.Model.ActionClasses.Privevex.Measurement.RealEar.v501;


namespace Velnelin.Cloud.App.Public.Model
{
	public class ActionPublicData
	{
		public ActionPublicDataContent PublicDataContent { get; set; }

		/// <summary>
		/// The using directives decide which version of each payload type these properties refer
		/// to, so moving to another version means editing the using directive and leaving this
		/// property as it is.
		/// </summary>
		public PRIVEVEXAudiometricStandard AudiometricStandard { get; set; }
		public AcousticImmittanceAssessment AcousticImmittanceAssessment { get; set; }
		public PRIVEVEXHitStandard HitStandard { get; set; }
		public PRIVEVEXRemStandard RemStandard { get; set; }
		public RemoteControlSelection InstrumentRemoteControlSelection { get; set; }
		public HearingInstrumentSelection InstrumentSelection { get; set; }
		public HearingInstrumentFitting InstrumentFitting { get; set; }
	}
}
