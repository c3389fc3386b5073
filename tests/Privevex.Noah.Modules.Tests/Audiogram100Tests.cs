using Xunit;

namespace Privevex.Noah.Modules.Tests
{
    /// <summary>
    /// The Module API reads audiogram data of format 100 as 014 writes it.
    /// </summary>
    public class Audiogram100Tests
    {
        [Fact]
        public void AnAudiogram100BlobIsReadBlockByBlock()
        {
            var written = new Audiogram100.TAudioSession100();
            written.ToneTHRAudiogram[0].MeasCond.SignalType1 = Audiogram100.TSignal.Warble;
            written.ToneTHRAudiogram[0].Curve[0].Freq1 = 1000;
            written.ToneTHRAudiogram[0].Curve[0].Intensity1 = 35;
            written.ABLBAudiogram[0].Curve[191].Status = Audiogram100.TPointStatus.NoResponce;
            written.DecayAudiogram[1].Curve[49].EndTimeSec = 60;
            written.SpeechUCLAudiogram[11].Curve[0].Words = 25;

            TAudioSession100 read = ParseAudiogramActionData100.ParseData(Audiogram100.ParseAudiogramActionData100.EncodeData(written));

            Assert.Equal(TSignal.Warble, read.ToneTHRAudiogram[0].MeasCond.SignalType1);
            Assert.Equal(1000, read.ToneTHRAudiogram[0].Curve[0].Freq1);
            Assert.Equal(35, read.ToneTHRAudiogram[0].Curve[0].Intensity1);
            Assert.Equal(TPointStatus.NoResponce, read.ABLBAudiogram[0].Curve[191].Status);
            Assert.Equal(60, read.DecayAudiogram[1].Curve[49].EndTimeSec);
            Assert.Equal(25, read.SpeechUCLAudiogram[11].Curve[0].Words);
            Assert.Equal(12, read.SpeechUCLAudiogram.Length);
        }
    }
}
