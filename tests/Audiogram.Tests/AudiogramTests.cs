using System;
using System.IO;
using System.Linq;
using Audiogram100;
using Audiogram200;
using NoahFrameworkUtility;
using Xunit;

namespace Audiogram.Tests
{
	public class AudiogramTests
	{
		[Fact]
		public void Format200BlobParsesAndEncodesBack()
		{
			TAudioSession200 session = new TAudioSession200();
			session.ToneNotes.MakeModel = "AC40";
			byte[] blob = ParseAudiogramActionData200.EncodeData(session);
			// The first tone point follows 35 condition words and 4 strings of 2 + 32 bytes.
			BitConverter.GetBytes((short)1000).CopyTo(blob, 206);

			TAudioSession200 parsed = ParseAudiogramActionData200.ParseData(blob);

			Assert.Equal(1000, parsed.ToneTHRAudiogram[0].Curve[0].Freq1);
			Assert.Equal("AC40", parsed.ToneNotes.MakeModel);
			Assert.Equal("Test1", parsed.ToneTHRAudiogram[0].MeasCond.TransDescr);
			Assert.Null(parsed.extensiondata);
			Assert.Equal(blob, ParseAudiogramActionData200.EncodeData(parsed));
		}

		[Fact]
		public void Format100BlobParsesAndEncodesBack()
		{
			byte[] blob = ParseAudiogramActionData100.EncodeData(new TAudioSession100());
			// The first tone point follows 34 condition words.
			BitConverter.GetBytes((short)1000).CopyTo(blob, 68);

			TAudioSession100 parsed = ParseAudiogramActionData100.ParseData(blob);

			Assert.Equal(1000, parsed.ToneTHRAudiogram[0].Curve[0].Freq1);
			Assert.Equal(TCondition.NoCondition, parsed.ToneTHRAudiogram[0].MeasCond.Condition2);
			Assert.Equal(blob, ParseAudiogramActionData100.EncodeData(parsed));
		}

		[Fact]
		public void CompareAudiogramBlobsReportsTheDifferingValue()
		{
			TAudioSession200 other = new TAudioSession200();
			other.ToneTHRAudiogram[2].Curve[5].Intensity1 = 40;
			byte[] blob = ParseAudiogramActionData200.EncodeData(new TAudioSession200());

			Assert.Empty(ParseAudiogramActionData200.CompareAudiogramBlobs(blob, (byte[])blob.Clone()));
			Assert.Equal(new[] { "TToneTHRAudiogram[2].Curve[5].Intensity1 12 40" },
				ParseAudiogramActionData200.CompareAudiogramBlobs(blob, ParseAudiogramActionData200.EncodeData(other)).Cast<string>());
		}

		[Fact]
		public void TrailingBytesAreKeptAsExtensionDataAndWrittenBack()
		{
			byte[] tail = { 1, 2, 3 };
			byte[] blob200 = ParseAudiogramActionData200.EncodeData(new TAudioSession200()).Concat(tail).ToArray();
			TAudioSession200 session200 = ParseAudiogramActionData200.ParseData(blob200);
			Assert.Equal(tail, session200.extensiondata);
			Assert.Equal(blob200, ParseAudiogramActionData200.EncodeData(session200));

			byte[] blob100 = ParseAudiogramActionData100.EncodeData(new TAudioSession100()).Concat(tail).ToArray();
			TAudioSession100 session100 = ParseAudiogramActionData100.ParseData(blob100);
			Assert.Equal(tail, session100.extensiondata);
			Assert.Equal(blob100, ParseAudiogramActionData100.EncodeData(session100));
		}

		[Fact]
		public void CalibrationDatesCompareByFullWordValue()
		{
			TAudioSession200 a = new TAudioSession200();
			TAudioSession200 b = new TAudioSession200();
			a.ToneNotes.DateOfLastCalibration.DateAndTime[0] = 2024;
			b.ToneNotes.DateOfLastCalibration.DateAndTime[0] = 2024;
			Assert.Empty(a.Compare(b));

			b.ToneNotes.DateOfLastCalibration.DateAndTime[0] = 2025;
			Assert.Single(a.Compare(b).Cast<string>(), d => d.StartsWith("TMeasurementNotes.DateOfLastCalibration.DateAndTime "));
		}

		[Fact]
		public void ByteStringsUseOneByteACharacterInTheAnsiCodePage()
		{
			MemoryStream ms = new MemoryStream();
			BlobWriter bw = new BlobWriter(ms);
			bw.WriteStringBytes("Müller", 8);
			bw.Flush();
			byte[] bytes = ms.ToArray();
			Assert.Equal(new byte[] { 0x4D, 0xFC, 0x6C, 0x6C, 0x65, 0x72, 0, 0 }, bytes);

			Assert.Equal("Müller", new BlobReader(new MemoryStream(bytes)).ReadStringBytes(8));
		}

		[Fact]
		public void AStringLongerThanItsFieldIsCutSoTheNextFieldStaysInPlace()
		{
			MemoryStream ms = new MemoryStream();
			BlobWriter bw = new BlobWriter(ms);
			bw.WriteStringWCharsWithLen("Headphones TDH39P", 16);
			bw.WriteStringBytes("Oticon", 4);
			bw.Write((short)7);
			bw.Flush();
			Assert.Equal(2 + 32 + 4 + 2, ms.Length);

			BlobReader br = new BlobReader(new MemoryStream(ms.ToArray()));
			Assert.Equal(16, br.ReadUInt16());
			Assert.Equal("Headphones TDH39", br.ReadStringWChars(16));
			Assert.Equal("Otic", br.ReadStringBytes(4));
			Assert.Equal(7, br.ReadInt16());
		}
	}
}
