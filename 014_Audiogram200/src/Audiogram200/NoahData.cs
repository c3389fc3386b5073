using System;
using System.Collections.Specialized;

namespace Audiogram200
{
	/// <summary>
	/// Shared sentinel values for the short fields in these records.
	/// </summary>
	public class constants
	{
		public const short UndefInt = -32767;
		public const short UnKnown = 0;
	}

	// records

	#region TMeasCond
	/// <remarks> TMeasCond </remarks>
	public class TMeasCond
	{
		/// <summary>
		/// Wire layout: 35 signed 16-bit values in declaration order, then four strings, each a
		/// 2-byte length followed by 16 UTF-16 characters. The reader, the writer and the field
		/// order must stay in step.
		/// </summary>
		public TSignalType SignalType1;
		public TSignalType SignalType2;
		public short WarbleModFreq1;
		public short WarbleModFreq2;
		public short WarbleModSize1;
		public short WarbleModSize2;
		public TAUXParm AUXParm1;
		public TAUXParm AUXParm2;
		public TSignalOutput SignalOutput1;
		public TSignalOutput SignalOutput2;
		public TPresentType PresentType1;
		public TPresentType PresentType2;
		public short PulseModFreq1;
		public short PulseModFreq2;
		public short PulseDutyCycle1;
		public short PulseDutyCycle2;
		public short AMModSize1;
		public short AMModSize2;
		public short FMModSize1;
		public short FMModSize2;
		public short OnTime1;
		public short OnTime2;
		public short OffTime1;
		public short OffTime2;
		public short SiSiParm1;
		public short SiSiParm2;
		public TTransType TransType1;
		public TTransType TransType2;
		public TTransCalStand TransCalStand1;
		public TTransCalStand TransCalStand2;
		public TdBWeighting dBWeighting1;
		public TdBWeighting dBWeighting2;
		public THICondition Condition1;
		public THICondition Condition2;
		public TSpeechThresholdType SpeechThresType;
		public string TransDescr;
		public string HIDescr;
		public string AUXParmDescr;
		public string WordListName;

		public TMeasCond()
		{
			// These defaults are filler values used when a new record is built rather than read.
			SignalType1 = TSignalType.st_PN;
			SignalType2 = TSignalType.st_SN;
			WarbleModFreq1 = 100;
			WarbleModFreq2 = 100;
			WarbleModSize1 = 200;
			WarbleModSize2 = 200;
			AUXParm1 = TAUXParm.ta_SpondaicWords;
			AUXParm2 = TAUXParm.ta_SentenceMaterial;
			SignalOutput1 = TSignalOutput.so_ACR;
			SignalOutput2 = TSignalOutput.so_IPL;
			PresentType1 = TPresentType.pt_AM;
			PresentType2 = TPresentType.pt_FM;
			PulseModFreq1 = 300;
			PulseModFreq2 = 300;
			PulseDutyCycle1 = 400;
			PulseDutyCycle2 = 400;
			AMModSize1 = 123;
			AMModSize2 = 123;
			FMModSize1 = 123;
			FMModSize2 = 123;
			OnTime1 = 123;
			OnTime2 = 123;
			OffTime1 = 123;
			OffTime2 = 123;
			SiSiParm1 = 123;
			SiSiParm2 = 123;
			TransType1 = TTransType.tt_B71;
			TransType2 = TTransType.tt_Beoton;
			TransCalStand1 = TTransCalStand.tc_ANSIS36_FFEQ;
			TransCalStand2 = TTransCalStand.tc_ISO226;
			dBWeighting1 = TdBWeighting.dw_CSL;
			dBWeighting2 = TdBWeighting.dw_CSL;
			Condition1 = THICondition.hc_Aided2;
			Condition2 = THICondition.hc_UnAided;
			SpeechThresType = TSpeechThresholdType.th_SDT;
			TransDescr = "Test1";
			HIDescr = "Test2";
			AUXParmDescr = "Test3";
			WordListName = "Test4";
		}

		/// <summary> Constructor </summary>
		/// <param name="br"> BlobReader used for reading in the data </param>
		public TMeasCond(NoahFrameworkUtility.BlobReader br)
		{
			// Enum values are cast straight from the stream, with no check that they are defined.
			SignalType1 = (TSignalType)br.ReadInt16();
			SignalType2 = (TSignalType)br.ReadInt16();
			WarbleModFreq1 = br.ReadInt16();
			WarbleModFreq2 = br.ReadInt16();
			WarbleModSize1 = br.ReadInt16();
			WarbleModSize2 = br.ReadInt16();
			AUXParm1 = (TAUXParm)br.ReadInt16();
			AUXParm2 = (TAUXParm)br.ReadInt16();
			SignalOutput1 = (TSignalOutput)br.ReadInt16();
			SignalOutput2 = (TSignalOutput)br.ReadInt16();
			PresentType1 = (TPresentType)br.ReadInt16();
			PresentType2 = (TPresentType)br.ReadInt16();
			PulseModFreq1 = br.ReadInt16();
			PulseModFreq2 = br.ReadInt16();
			PulseDutyCycle1 = br.ReadInt16();
			PulseDutyCycle2 = br.ReadInt16();
			AMModSize1 = br.ReadInt16();
			AMModSize2 = br.ReadInt16();
			FMModSize1 = br.ReadInt16();
			FMModSize2 = br.ReadInt16();
			OnTime1 = br.ReadInt16();
			OnTime2 = br.ReadInt16();
			OffTime1 = br.ReadInt16();
			OffTime2 = br.ReadInt16();
			SiSiParm1 = br.ReadInt16();
			SiSiParm2 = br.ReadInt16();
			TransType1 = (TTransType)br.ReadInt16();
			TransType2 = (TTransType)br.ReadInt16();
			TransCalStand1 = (TTransCalStand)br.ReadInt16();
			TransCalStand2 = (TTransCalStand)br.ReadInt16();
			dBWeighting1 = (TdBWeighting)br.ReadInt16();
			dBWeighting2 = (TdBWeighting)br.ReadInt16();
			Condition1 = (THICondition)br.ReadInt16();
			Condition2 = (THICondition)br.ReadInt16();
			SpeechThresType = (TSpeechThresholdType)br.ReadInt16();
			// Each string field takes 34 bytes: a 2-byte length plus 32 bytes of text. This holds
			// as long as the text fits in 16 characters.
			TransDescr = br.ReadStringWCharsWithLen(16);
			HIDescr = br.ReadStringWCharsWithLen(16);
			AUXParmDescr = br.ReadStringWCharsWithLen(16);
			WordListName = br.ReadStringWCharsWithLen(16);
		}

		/// <summary> Writes out the data to BlobWriter </summary>
		/// <param name="bw"> BlobWriter used for writing out the data </param>
		public void EncodeData(NoahFrameworkUtility.BlobWriter bw)
		{
			bw.Write((short)SignalType1);
			bw.Write((short)SignalType2);
			bw.Write((short)WarbleModFreq1);
			bw.Write((short)WarbleModFreq2);
			bw.Write((short)WarbleModSize1);
			bw.Write((short)WarbleModSize2);
			bw.Write((short)AUXParm1);
			bw.Write((short)AUXParm2);
			bw.Write((short)SignalOutput1);
			bw.Write((short)SignalOutput2);
			bw.Write((short)PresentType1);
			bw.Write((short)PresentType2);
			bw.Write((short)PulseModFreq1);
			bw.Write((short)PulseModFreq2);
			bw.Write((short)PulseDutyCycle1);
			bw.Write((short)PulseDutyCycle2);
			bw.Write((short)AMModSize1);
			bw.Write((short)AMModSize2);
			bw.Write((short)FMModSize1);
			bw.Write((short)FMModSize2);
			bw.Write((short)OnTime1);
			bw.Write((short)OnTime2);
			bw.Write((short)OffTime1);
			bw.Write((short)OffTime2);
			bw.Write((short)SiSiParm1);
			bw.Write((short)SiSiParm2);
			bw.Write((short)TransType1);
			bw.Write((short)TransType2);
			bw.Write((short)TransCalStand1);
			bw.Write((short)TransCalStand2);
			bw.Write((short)dBWeighting1);
			bw.Write((short)dBWeighting2);
			bw.Write((short)Condition1);
			bw.Write((short)Condition2);
			bw.Write((short)SpeechThresType);
			bw.WriteStringWCharsWithLen(TransDescr, 16);
			bw.WriteStringWCharsWithLen(HIDescr, 16);
			bw.WriteStringWCharsWithLen(AUXParmDescr, 16);
			bw.WriteStringWCharsWithLen(WordListName, 16);
		}

		/// <summary> Compares 2 instances. Used by the compare routines </summary>
		/// <param name="tMeasCond"> Instance to compare with </param>
		/// <param name="CurveTypeAndNumber"> identifier. Is used when returning differences </param>
		/// <param name="sc"> StringCollection of the differences </param>
		internal void Compare(TMeasCond tMeasCond, string CurveTypeAndNumber, ref StringCollection sc)
		{
			// Each difference adds a line of the form "prefix.Field thisValue otherValue". An
			// empty collection means the two records match.
			if (this.AMModSize1 != tMeasCond.AMModSize1)
				sc.Add(CurveTypeAndNumber + ".AMModSize1 " + AMModSize1.ToString() + " " + tMeasCond.AMModSize1.ToString());
			if (this.AMModSize2 != tMeasCond.AMModSize2)
				sc.Add(CurveTypeAndNumber + ".AMModSize2 " + AMModSize2.ToString() + " " + tMeasCond.AMModSize2.ToString());
			if (this.AUXParm1 != tMeasCond.AUXParm1)
				sc.Add(CurveTypeAndNumber + ".AUXParm1 " + AUXParm1.ToString() + " " + tMeasCond.AUXParm1.ToString());
			// The label written here differs from the field name, so anything that parses the
			// output has to match this exact text.
			if (this.AUXParm2 != tMeasCond.AUXParm2)
				sc.Add(CurveTypeAndNumber + ".AUXPart " + AUXParm2.ToString() + " " + tMeasCond.AUXParm2.ToString());
			if (this.AUXParmDescr != tMeasCond.AUXParmDescr)
				sc.Add(CurveTypeAndNumber + ".AUXParmDescr " + AUXParmDescr + " " + tMeasCond.AUXParmDescr);
			if (this.Condition1 != tMeasCond.Condition1)
				sc.Add(CurveTypeAndNumber + ".Condition1 " + Condition1.ToString() + " " + tMeasCond.Condition1.ToString());
			if (this.Condition2 != tMeasCond.Condition2)
				sc.Add(CurveTypeAndNumber + ".Condition2 " + Condition2.ToString() + " " + tMeasCond.Condition2.ToString());
			if (this.dBWeighting1 != tMeasCond.dBWeighting1)
				sc.Add(CurveTypeAndNumber + ".dBWeighting1 " + dBWeighting1.ToString() + " " + tMeasCond.dBWeighting1.ToString());
			if (this.dBWeighting2 != tMeasCond.dBWeighting2)
				sc.Add(CurveTypeAndNumber + ".dBWeighting2 " + dBWeighting2.ToString() + " " + tMeasCond.dBWeighting2.ToString());
			if (this.FMModSize1 != tMeasCond.FMModSize1)
				sc.Add(CurveTypeAndNumber + ".FMModSize1 " + FMModSize1.ToString() + " " + tMeasCond.FMModSize1.ToString());
			if (this.FMModSize2 != tMeasCond.FMModSize2)
				sc.Add(CurveTypeAndNumber + ".FMModSize2 " + FMModSize2.ToString() + " " + tMeasCond.FMModSize2.ToString());
			if (this.HIDescr != tMeasCond.HIDescr)
				sc.Add(CurveTypeAndNumber + ".HIDescr " + HIDescr + " " + tMeasCond.HIDescr);
			if (this.OffTime1 != tMeasCond.OffTime1)
				sc.Add(CurveTypeAndNumber + ".OffTime1 " + OffTime1.ToString() + " " + tMeasCond.OffTime1.ToString());
			if (this.OffTime2 != tMeasCond.OffTime2)
				sc.Add(CurveTypeAndNumber + ".OffTime2 " + OffTime2.ToString() + " " + tMeasCond.OffTime2.ToString());
			if (this.OnTime1 != tMeasCond.OnTime1)
				sc.Add(CurveTypeAndNumber + ".OnTime1 " + OnTime1.ToString() + " " + tMeasCond.OnTime1.ToString());
			if (this.OnTime2 != tMeasCond.OnTime2)
				sc.Add(CurveTypeAndNumber + ".OnTime2 " + OnTime2.ToString() + " " + tMeasCond.OnTime2.ToString());
			if (this.PresentType1 != tMeasCond.PresentType1)
				sc.Add(CurveTypeAndNumber + ".PresentType1 " + PresentType1.ToString() + " " + tMeasCond.PresentType1.ToString());
			if (this.PresentType2 != tMeasCond.PresentType2)
				sc.Add(CurveTypeAndNumber + ".PresentType2 " + PresentType2.ToString() + " " + tMeasCond.PresentType2.ToString());
			if (this.PulseDutyCycle1 != tMeasCond.PulseDutyCycle1)
				sc.Add(CurveTypeAndNumber + ".PulseDutyCycle1 " + PulseDutyCycle1.ToString() + " " + tMeasCond.PulseDutyCycle1.ToString());
			if (this.PulseDutyCycle2 != tMeasCond.PulseDutyCycle2)
				sc.Add(CurveTypeAndNumber + ".PulseDutyCycle2 " + PulseDutyCycle2.ToString() + " " + tMeasCond.PulseDutyCycle2.ToString());
			if (this.PulseModFreq1 != tMeasCond.PulseModFreq1)
				sc.Add(CurveTypeAndNumber + ".PulseModFreq1 " + PulseModFreq1.ToString() + " " + tMeasCond.PulseModFreq1.ToString());
			if (this.PulseModFreq2 != tMeasCond.PulseModFreq2)
				sc.Add(CurveTypeAndNumber + ".PulseModFreq2 " + PulseModFreq2.ToString() + " " + tMeasCond.PulseModFreq2.ToString());
			if (this.SignalOutput1 != tMeasCond.SignalOutput1)
				sc.Add(CurveTypeAndNumber + ".SignalOutput1 " + SignalOutput1.ToString() + " " + tMeasCond.SignalOutput1.ToString());
			if (this.SignalOutput2 != tMeasCond.SignalOutput2)
				sc.Add(CurveTypeAndNumber + ".SignalOutput2 " + SignalOutput2.ToString() + " " + tMeasCond.SignalOutput2.ToString());
			if (this.SignalType1 != tMeasCond.SignalType1)
				sc.Add(CurveTypeAndNumber + ".SignalType1 " + SignalType1.ToString() + " " + tMeasCond.SignalType1.ToString());
			if (this.SignalType2 != tMeasCond.SignalType2)
				sc.Add(CurveTypeAndNumber + ".SignalType2 " + SignalType2.ToString() + " " + tMeasCond.SignalType2.ToString());
			if (this.SiSiParm1 != tMeasCond.SiSiParm1)
				sc.Add(CurveTypeAndNumber + ".SiSiParm1 " + SiSiParm1.ToString() + " " + tMeasCond.SiSiParm1.ToString());
			// The label written here differs from the field name, so anything that parses the
			// output has to match this exact text.
			if (this.SiSiParm2 != tMeasCond.SiSiParm2)
				sc.Add(CurveTypeAndNumber + ".SiSiPart " + SiSiParm2.ToString() + " " + tMeasCond.SiSiParm2.ToString());
			if (this.SpeechThresType != tMeasCond.SpeechThresType)
				sc.Add(CurveTypeAndNumber + ".SpeechThresType " + SpeechThresType.ToString() + " " + tMeasCond.SpeechThresType.ToString());
			if (this.TransCalStand1 != tMeasCond.TransCalStand1)
				sc.Add(CurveTypeAndNumber + ".TransCalStand1 " + TransCalStand1.ToString() + " " + tMeasCond.TransCalStand1.ToString());
			if (this.TransCalStand2 != tMeasCond.TransCalStand2)
				sc.Add(CurveTypeAndNumber + ".TransCalStand2 " + TransCalStand2.ToString() + " " + tMeasCond.TransCalStand2.ToString());
			if (this.TransDescr != tMeasCond.TransDescr)
				sc.Add(CurveTypeAndNumber + ".TransDescr " + TransDescr + " " + tMeasCond.TransDescr);
			if (this.TransType1 != tMeasCond.TransType1)
				sc.Add(CurveTypeAndNumber + ".TransType1 " + TransType1.ToString() + " " + tMeasCond.TransType1.ToString());
			if (this.TransType2 != tMeasCond.TransType2)
				sc.Add(CurveTypeAndNumber + ".TransType2 " + TransType2.ToString() + " " + tMeasCond.TransType2.ToString());
			if (this.WarbleModFreq1 != tMeasCond.WarbleModFreq1)
				sc.Add(CurveTypeAndNumber + ".WarbleModFreq1 " + WarbleModFreq1.ToString() + " " + tMeasCond.WarbleModFreq1.ToString());
			if (this.WarbleModFreq2 != tMeasCond.WarbleModFreq2)
				sc.Add(CurveTypeAndNumber + ".WarbleModFreq2 " + WarbleModFreq2.ToString() + " " + tMeasCond.WarbleModFreq2.ToString());
			if (this.WarbleModSize1 != tMeasCond.WarbleModSize1)
				sc.Add(CurveTypeAndNumber + ".WarbleModSize1 " + WarbleModSize1.ToString() + " " + tMeasCond.WarbleModSize1.ToString());
			if (this.WarbleModSize2 != tMeasCond.WarbleModSize2)
				sc.Add(CurveTypeAndNumber + ".WarbleModSize2 " + WarbleModSize2.ToString() + " " + tMeasCond.WarbleModSize2.ToString());
			if (this.WordListName != tMeasCond.WordListName)
				sc.Add(CurveTypeAndNumber + ".WordListName " + WordListName + " " + tMeasCond.WordListName);
		}
	}
	#endregion
	
	#region TNOAHDateAndTime
	/// <summary> TNOAHDateAndTime </summary>
	public class TNOAHDateAndTime
	{
		/// <summary>
		/// Layout: a 2-byte length and 25 words, then a 2-byte length and 7 words, 66 bytes in all.
		/// The length words are stored as they are and do not limit how many words are written.
		/// </summary>
		public ushort LenDateAndTime;
		public ushort[] DateAndTime;
		public ushort lenTimeDifferential;
		public ushort[] timeDifferential;

		public TNOAHDateAndTime()
		{			
			LenDateAndTime = 0;
			// A new record has every length and word set to zero.
			DateAndTime = new ushort[25];
			for (int i=0;i<25;i++)
			{
				DateAndTime[i] = 0;
			}
			lenTimeDifferential = 0;
			timeDifferential = new ushort[7];
			for (int i=0;i<7;i++)
			{
				timeDifferential[i] = 0;
			}
		}

		/// <summary> Constructor </summary>
		/// <param name="br"> BlobReader used for reading in the data </param>
		public TNOAHDateAndTime(NoahFrameworkUtility.BlobReader br)
		{
			LenDateAndTime = br.ReadUInt16();
			DateAndTime = new ushort[25];
			for (int i=0;i<25;i++)
			{
				DateAndTime[i] = br.ReadUInt16();
			}
			lenTimeDifferential = br.ReadUInt16();
			timeDifferential = new ushort[7];
			for (int i=0;i<7;i++)
			{
				timeDifferential[i] = br.ReadUInt16();
			}
		}

		/// <summary> Writes out the data to BlobWriter </summary>
		/// <param name="bw"> BlobWriter used for writing out the data </param>
		public void EncodeData(NoahFrameworkUtility.BlobWriter bw)
		{
			bw.Write(LenDateAndTime);
			for (int i=0;i<25;i++)
			{
				bw.Write(DateAndTime[i]);
			}
			bw.Write(lenTimeDifferential);
			for (int i=0;i<7;i++)
			{
				bw.Write(timeDifferential[i]);
			}
		}

		/// <summary> Compares 2 instances. Used by the compare routines </summary>
		/// <param name="tNOAHDateAndTime"> Instance to compare with </param>
		/// <param name="sc"> StringCollection of the differences </param>
		internal void Compare(TNOAHDateAndTime tNOAHDateAndTime, ref StringCollection sc)
		{
			// The labels here are fixed to the DateOfLastCalibration path, whichever field holds
			// this instance.
			if (this.LenDateAndTime != tNOAHDateAndTime.LenDateAndTime)
				sc.Add("TMeasurementNotes.DateOfLastCalibration.LenDateAndTime " + LenDateAndTime.ToString() + " " + tNOAHDateAndTime.LenDateAndTime.ToString());

			// The arguments are passed with the other instance first, so arr1 is the other record
			// and arr2 is this one.
			CompareArray("TMeasurementNotes.DateOfLastCalibration.DateAndTime ", tNOAHDateAndTime.DateAndTime, this.DateAndTime, ref sc);
			if (this.lenTimeDifferential != tNOAHDateAndTime.lenTimeDifferential)
				sc.Add("TMeasurementNotes.DateOfLastCalibration.lenTimeDifferential " + lenTimeDifferential.ToString() + " " + tNOAHDateAndTime.lenTimeDifferential.ToString());
			CompareArray("TMeasurementNotes.DateOfLastCalibration.TimeDifferential ", tNOAHDateAndTime.timeDifferential, this.timeDifferential, ref sc);
		}

		/// <summary> Used by the Compare routines to compare short arrays. One character per array cell </summary>
		/// <param name="arr1"> Array to compare </param>
		/// <param name="arr2"> Array to compare </param>
		/// <param name="str"> Identifier </param>
		/// <param name="sc"> StringCollection of the differences </param>
		internal void CompareArray(string str, ushort[] arr1, ushort[] arr2, ref StringCollection sc)
		{
			// Builds one string from each array and compares the strings, not the cells. The walk
			// runs over arr1, so arr2 must be at least as long.
			int i=0;
			string strArr1="";
			string strArr2="";
			foreach(ushort u1 in arr1)
			{
				strArr1 += System.Convert.ToString(u1);
				strArr2 += System.Convert.ToString(arr2[i]);
				i++;
			}
			if (strArr1 != strArr2)
				sc.Add(str + (strArr1 + strArr2));
		}

	}
	#endregion

	#region TMeasurementNotes
	/// <summary> TMeasurementNotes </summary>
	public class TMeasurementNotes
	{
		public string MakeModel;
		public string SerialNo;
		public TNOAHDateAndTime DateOfLastCalibration;
		public string TestMethod;
		public string TestReliability;

		public TMeasurementNotes()
		{
			MakeModel = "MakeModel";
			SerialNo = "SerialNo";
			DateOfLastCalibration = new TNOAHDateAndTime();
			TestMethod = "TestMethod";
			TestReliability = "TestReliability";
		}

		/// <summary> Constructor </summary>
		/// <param name="br"> BlobReader used for reading in the data </param>
		public TMeasurementNotes(NoahFrameworkUtility.BlobReader br)
		{
			// Each text field takes 84 bytes: a 2-byte length plus 41 UTF-16 characters. The date
			// block sits between SerialNo and TestMethod, in the same order on read and write.
			MakeModel = br.ReadStringWCharsWithLen(41);
			SerialNo = br.ReadStringWCharsWithLen(41);
			DateOfLastCalibration = new TNOAHDateAndTime(br);
			TestMethod = br.ReadStringWCharsWithLen(41);
			TestReliability = br.ReadStringWCharsWithLen(41);
		}

		/// <summary> Writes out the data to BlobWriter </summary>
		/// <param name="bw"> BlobWriter used for writing out the data </param>
		public void EncodeData(NoahFrameworkUtility.BlobWriter bw)
		{
			bw.WriteStringWCharsWithLen(MakeModel, 41);
			bw.WriteStringWCharsWithLen(SerialNo, 41);
			DateOfLastCalibration.EncodeData(bw);
			bw.WriteStringWCharsWithLen(TestMethod, 41);
			bw.WriteStringWCharsWithLen(TestReliability, 41);
		}

		/// <summary> Compares 2 instances. Used by the compare routines </summary>
		/// <param name="tMeasurementNotes"> Instance to compare with </param>
		/// <param name="sc"> StringCollection of the differences </param>
		internal void Compare(TMeasurementNotes tMeasurementNotes, ref StringCollection sc)
		{
			// Date differences are listed first, ahead of the text fields.
			DateOfLastCalibration.Compare(tMeasurementNotes.DateOfLastCalibration, ref sc);
			if (this.MakeModel != tMeasurementNotes.MakeModel)
				sc.Add("TMeasurementNotes.MakeModel " + MakeModel + " " + tMeasurementNotes.MakeModel);
			if (this.SerialNo != tMeasurementNotes.SerialNo)
				sc.Add("TMeasurementNotes.SerialNo " + SerialNo + " " + tMeasurementNotes.SerialNo);
			if (this.TestMethod != tMeasurementNotes.TestMethod)
				sc.Add("TMeasurementNotes.TestMethod " + TestMethod + " " + tMeasurementNotes.TestMethod);
			if (this.TestReliability != tMeasurementNotes.TestReliability)
				sc.Add("TMeasurementNotes.TestReliability " + TestReliability + " " + tMeasurementNotes.TestReliability);
		}
	}
	#endregion

	#region  TToneAvgCalcValues

	/// <summary> TToneAvgCalcValues </summary>
	public class TToneAvgCalcValues
	{
		public TToneAvg LeftEar1;
		public TToneAvg LeftEar2;
		public TToneAvg RightEar1;
		public TToneAvg RightEar2;

		public TToneAvgCalcValues()
		{
			LeftEar1 = TToneAvg.pta_16000;
			LeftEar2 = TToneAvg.pta_8000;
			RightEar1 = TToneAvg.pta_500;
			RightEar2 = TToneAvg.pta_4000;
		}

		/// <summary> Constructor </summary>
		/// <param name="br"> BlobReader used for reading in the data </param>
		public TToneAvgCalcValues(NoahFrameworkUtility.BlobReader br)
		{
			// Each value is stored unsigned here, while the TMeasCond enums are stored signed.
			LeftEar1 = (TToneAvg)br.ReadUInt16();
			LeftEar2 = (TToneAvg)br.ReadUInt16();
			RightEar1 = (TToneAvg)br.ReadUInt16();
			RightEar2 = (TToneAvg)br.ReadUInt16();
		}

		/// <summary> Writes out the data to BlobWriter </summary>
		/// <param name="bw"> BlobWriter used for writing out the data </param>
		public void EncodeData(NoahFrameworkUtility.BlobWriter bw)
		{
			bw.Write((ushort)LeftEar1);
			bw.Write((ushort)LeftEar2);
			bw.Write((ushort)RightEar1);
			bw.Write((ushort)RightEar2);
		}

		/// <summary> Compares 2 instances. Used by the compare routines </summary>
		/// <param name="tToneAvgCalcValues"> Instance to compare with </param>
		/// <param name="sc"> StringCollection of the differences </param>
		internal void Compare(TToneAvgCalcValues tToneAvgCalcValues, ref StringCollection sc)
		{
			if (this.LeftEar1 != tToneAvgCalcValues.LeftEar1)
				sc.Add("TToneAvgCalcValues.LeftEar1 " + LeftEar1.ToString() + " " + tToneAvgCalcValues.LeftEar1.ToString());
			if (this.LeftEar2 != tToneAvgCalcValues.LeftEar2)
				sc.Add("TToneAvgCalcValues.LeftEar2 " + LeftEar2.ToString() + " " + tToneAvgCalcValues.LeftEar2.ToString());
			if (this.RightEar1 != tToneAvgCalcValues.RightEar1)
				sc.Add("TToneAvgCalcValues.RightEar1 " + RightEar1.ToString() + " " + tToneAvgCalcValues.RightEar1.ToString());
			if (this.RightEar2 != tToneAvgCalcValues.RightEar2)
				sc.Add("TToneAvgCalcValues.RightEar2 " + RightEar2.ToString() + " " + tToneAvgCalcValues.RightEar2.ToString());
		}

	}
	#endregion

	#region TTonePoint
	/// <summary> TTonePoint </summary>
	public class TTonePoint
	{
		/// <summary>
		/// Layout: four signed 16-bit values and a 16-bit status, 10 bytes per point.
		/// </summary>
		public short Freq1;
		public short Intensity1;
		public short Freq2;
		public short Intensity2;
		public TPointStatus Status;

		public TTonePoint()
		{
			Freq1 = 125;
			Intensity1 = 12;
			Freq2 = 250;
			Intensity2 = 24;
			Status = TPointStatus.ps_AlwaysResponse;
		}

		/// <summary> Constructor </summary>
		/// <param name="br"> BlobReader used for reading in the data </param>
		public TTonePoint(NoahFrameworkUtility.BlobReader br)
		{
			Freq1 = br.ReadInt16();
			Intensity1 = br.ReadInt16();
			Freq2 = br.ReadInt16();
			Intensity2 = br.ReadInt16();
			// The status is read as unsigned but written as signed. Both use the same 16 bits, so
			// values round-trip.
			Status = (TPointStatus)br.ReadUInt16();
		}

		/// <summary> Writes out the data to BlobWriter </summary>
		/// <param name="bw"> BlobWriter used for writing out the data </param>
		public void EncodeData(NoahFrameworkUtility.BlobWriter bw)
		{
			bw.Write(Freq1);
			bw.Write(Intensity1);
			bw.Write(Freq2);
			bw.Write(Intensity2);
			bw.Write((short)Status);
		}

		/// <summary> Compares 2 instances. Used by the compare routines </summary>
		/// <param name="tTonePoint"> Instance to compare with </param>
		/// <param name="s"> Identifier </param>
		/// <param name="sc"> StringCollection of the differences </param>
		internal void Compare(TTonePoint tTonePoint, string s, ref StringCollection sc)
		{
			if (this.Freq1 != tTonePoint.Freq1)
				sc.Add(s + ".Freq1 " + Freq1.ToString() + " " + tTonePoint.Freq1.ToString());
			if (this.Freq2 != tTonePoint.Freq2)
				sc.Add(s + ".Freq2 " + Freq2.ToString() + " " + tTonePoint.Freq2.ToString());
			if (this.Intensity1 != tTonePoint.Intensity1)
				sc.Add(s + ".Intensity1 " + Intensity1.ToString() + " " + tTonePoint.Intensity1.ToString());
			if (this.Intensity2 != tTonePoint.Intensity2)
				sc.Add(s + ".Intensity2 " + Intensity2.ToString() + " " + tTonePoint.Intensity2.ToString());
			if (this.Status != tTonePoint.Status)
				sc.Add(s + ".Status " + Status.ToString() + " " + tTonePoint.Status.ToString());
		}

	}
	#endregion

	#region TToneTHRAudiogram
	/// <summary> TToneTHRAudiogram </summary>
	public class TToneTHRAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint [] Curve;

		public TToneTHRAudiogram()
		{
			MeasCond = new TMeasCond();
			// Every curve has exactly 24 points, both in memory and on the wire.
			Curve = new TTonePoint[24];
			for(int i = 0;i<24;i++)
				Curve[i] = new TTonePoint();
		}

		/// <summary> Constructor </summary>
		/// <param name="br"> BlobReader used for reading in the data </param>
		public TToneTHRAudiogram(NoahFrameworkUtility.BlobReader br)
		{
			// The measurement conditions come first, then 24 points of 10 bytes each.
			MeasCond = new TMeasCond(br);
			Curve = new TTonePoint[24];
			for(int i = 0;i<24;i++)
				Curve[i] = new TTonePoint(br);
		}

		/// <summary> Writes out the data to BlobWriter </summary>
		/// <param name="bw"> BlobWriter used for writing out the data </param>
		public void EncodeData(NoahFrameworkUtility.BlobWriter bw)
		{
			MeasCond.EncodeData(bw);
			for(int i = 0; i < 24; i++)
			{
				Curve[i].EncodeData(bw);
			}
		}

		/// <summary> Compares 2 instances. Used by the compare routines </summary>
		/// <param name="tToneTHRAudiogram"> Instance to compare with </param>
		/// <param name="sc"> StringCollection of the differences </param>
		internal void Compare(TToneTHRAudiogram tToneTHRAudiogram, int i, ref StringCollection sc)
		{
			// The index i is used only to build the labels. Both curves must have 24 points.
			MeasCond.Compare(tToneTHRAudiogram.MeasCond, "TToneTHRAudiogram[" + i.ToString() + "].TMeasCond", ref sc);
			int ii=0;
			string s;
			foreach (TTonePoint tTonePoint in Curve)
			{
				s = "TToneTHRAudiogram[" + i.ToString() + "].Curve[" + ii.ToString() + "]";
				tTonePoint.Compare(tToneTHRAudiogram.Curve[ii], s, ref sc);
				ii++;
			}
		}
	}
	#endregion

	#region TToneMCLAudiogram
	/// <summary> TToneMCLAudiogram </summary>
	public class TToneMCLAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint [] Curve;

		public TToneMCLAudiogram()
		{
			// This has the same layout as TToneTHRAudiogram and differs only in its type and its
			// labels.
			MeasCond = new TMeasCond();
			Curve = new TTonePoint[24];
			for(int i = 0;i<24;i++)
				Curve[i] = new TTonePoint();
		}

		/// <summary> Constructor </summary>
		/// <param name="br"> BlobReader used for reading in the data </param>
		public TToneMCLAudiogram(NoahFrameworkUtility.BlobReader br)
		{
			MeasCond = new TMeasCond(br);
			Curve = new TTonePoint[24];
			for(int i = 0;i<24;i++)
				Curve[i] = new TTonePoint(br);
		}

		/// <summary> Writes out the data to BlobWriter </summary>
		/// <param name="bw"> BlobWriter used for writing out the data </param>
		public void EncodeData(NoahFrameworkUtility.BlobWriter bw)
		{
			MeasCond.EncodeData(bw);
			for(int i = 0; i < 24; i++)
			{
				Curve[i].EncodeData(bw);
			}
		}

		/// <summary> Compares 2 instances. Used by the compare routines </summary>
		/// <param name="tToneMCLAudiogram"> Instance to compare with </param>
		/// <param name="sc"> StringCollection of the differences </param>
		internal void Compare(TToneMCLAudiogram tToneMCLAudiogram, int i, ref StringCollection sc)
		{
			MeasCond.Compare(tToneMCLAudiogram.MeasCond, "TToneMCLAudiogram[" + i.ToString() + "].TMeasCond", ref sc);
			int ii=0;
			string s;
			foreach (TTonePoint tTonePoint in Curve)
			{
				s = "TToneMCLAudiogram[" + i.ToString() + "].Curve[" + ii.ToString() + "]";
				tTonePoint.Compare(tToneMCLAudiogram.Curve[ii], s, ref sc);
				ii++;
			}
		}
	}
	#endregion

	#region TToneUCLAudiogram
	/// <summary> TToneUCLAudiogram </summary>
	public class TToneUCLAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint [] Curve;

		public TToneUCLAudiogram()
		{
			// This has the same layout as TToneTHRAudiogram and differs only in its type and its
			// labels.
			MeasCond = new TMeasCond();
			Curve = new TTonePoint[24];
			for(int i = 0;i<24;i++)
				Curve[i] = new TTonePoint();
		}

		/// <summary> Constructor </summary>
		/// <param name="br"> BlobReader used for reading in the data </param>
		public TToneUCLAudiogram(NoahFrameworkUtility.BlobReader br)
		{
			MeasCond = new TMeasCond(br);
			Curve = new TTonePoint[24];
			for(int i = 0;i<24;i++)
				Curve[i] = new TTonePoint(br);
		}

		/// <summary> Writes out the data to BlobWriter </summary>
		/// <param name="bw"> BlobWriter used for writing out the data </param>
		public void EncodeData(NoahFrameworkUtility.BlobWriter bw)
		{
			MeasCond.EncodeData(bw);
			for(int i = 0; i < 24; i++)
			{
				Curve[i].EncodeData(bw);
			}
		}

		/// <summary> Compares 2 instances. Used by the compare routines </summary>
		/// <param name="tToneUCLAudiogram"> Instance to compare with </param>
		/// <param name="sc"> StringCollection of the differences </param>
		internal void Compare(TToneUCLAudiogram tToneUCLAudiogram, int i, ref StringCollection sc)
		{
			MeasCond.Compare(tToneUCLAudiogram.MeasCond, "TToneUCLAudiogram[" + i.ToString() + "].TMeasCond", ref sc);
			int ii=0;
			string s;
			foreach (TTonePoint tTonePoint in Curve)
			{
				s = "TToneUCLAudiogram[" + i.ToString() + "].Curve[" + ii.ToString() + "]";
				tTonePoint.Compare(tToneUCLAudiogram.Curve[ii], s, ref sc);
				ii++;
			}
		}
	}
	#endregion
}
