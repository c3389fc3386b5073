// The XML element names of the REM/HIT 500 documents the converters write and read back (the
// resource tables they came from are absent). Each name is the table key without its prefix; where
// the writer and the reader use two keys for one element, both give the same name.
namespace Privevex.Noah.ActionConverters.RemHit.RemHit100
{
    internal static class Strings
    {
        internal const string RHM3_ManufCode = "ManufCode";
        internal const string RHM3_DevTypeCode = "DevTypeCode";
        internal const string RHM3_FittingRule = "FittingRule";
        internal const string RHM3_VentDiam = "VentDiam";
        internal const string RHM3_VentLen = "VentLen";
        internal const string RHM3_ResGain = "ResGain";
        internal const string RHM3_CouplerType = "CouplerType";
        internal const string RHM3_Target = "Target";
        internal const string RHM3_RuleName = "RuleName";
        internal const string RHM3_Output1Harm = "Output1Harm";
        internal const string RHM3_Output2Harm = "Output2Harm";
        internal const string RHM3_Output3Harm = "Output3Harm";
        internal const string RHM3_THDPct = "THDPct";
        internal const string RHM3_MeasCond = "MeasCond";
        internal const string RHM3_DistCrv = "DistCrv";
        internal const string RHM3_Freq1 = "Freq1";
        internal const string RHM3_Freq2 = "Freq2";
        internal const string RHM3_Input1 = "Input1";
        internal const string RHM3_Input2 = "Input2";
        internal const string RHM3_Output1 = "Output1";
        internal const string RHM3_Output2 = "Output2";
        internal const string RHM3_OutputDif1 = "OutputDif1";
        internal const string RHM3_OutputDif2 = "OutputDif2";
        internal const string RHM3_TIMPct = "TIMPct";
        internal const string RHM3_FreqResp = "FreqResp";
        internal const string COM_HIType = "HIType";
        internal const string COM_SignalLevel = "SignalLevel";
        internal const string COM_Freq = "Freq";
        internal const string COM_Input = "Input";
        internal const string COM_Output = "Output";
    }

    internal static class Literal
    {
        internal const string C025_信号音の波形 = "信号音の波形";
        internal const string C025_音響出力の種類 = "音響出力の種類";
        internal const string C025_バッテリの種類 = "バッテリの種類";
        internal const string C025_内蔵バッテリの型式 = "内蔵バッテリの型式";
        internal const string C025_測定方法 = "測定方法";
        internal const string C025_測定結果 = "測定結果";
        internal const string C025_周波数特性の測定条件 = "周波数特性の測定条件";
        internal const string C027_周波数特性のデータ = "周波数特性のデータ";
        internal const string C027_無負荷時の開耳による音響データ = "無負荷時の開耳による音響データ";
        internal const string C027_無負荷時の遮蔽音響データ = "無負荷時の遮蔽音響データ";
        internal const string C027_RECDのデータ = "RECDのデータ";
        internal const string Hz = "Hz";
        internal const string dB = "dB";
        internal const string V = "V";
        internal const string g = "g";
        // Read back as a boolean ("REC使用の有無").
        internal const string use = "true";
        internal const string unuse = "false";
    }
}

namespace Privevex.Noah.ActionConverters.RemHit.RemHit200
{
    internal static class Resources
    {
        internal const string TAG_ManufCode = "ManufCode";
        internal const string TAG_DevTypeCode = "DevTypeCode";
        internal const string TAG_FittingRule = "FittingRule";
        internal const string TAG_HIType = "HIType";
        internal const string TAG_VentDiam = "VentDiam";
        internal const string TAG_VentLen = "VentLen";
        internal const string TAG_ResGain = "ResGain";
        internal const string TAG_CouplerType = "CouplerType";
        internal const string TAG_ExtraGain = "ExtraGain";
        internal const string TAG_Target = "Target";
        internal const string TAG_FittingRuleName = "FittingRuleName";
        internal const string TAG_Freq = "Freq";
        internal const string TAG_Input = "Input";
        internal const string TAG_Output = "Output";
        internal const string TAG_Output1Harm = "Output1Harm";
        internal const string TAG_Output2Harm = "Output2Harm";
        internal const string TAG_Output3Harm = "Output3Harm";
        internal const string TAG_THDPct = "THDPct";
        internal const string TAG_Freq1 = "Freq1";
        internal const string TAG_Freq2 = "Freq2";
        internal const string TAG_Input1 = "Input1";
        internal const string TAG_Input2 = "Input2";
        internal const string TAG_Output1 = "Output1";
        internal const string TAG_Output2 = "Output2";
        internal const string TAG_OutputDif1 = "OutputDif1";
        internal const string TAG_OutputDif2 = "OutputDif2";
        internal const string TAG_TIMPct = "TIMPct";
        internal const string TAG_MeasCond = "MeasCond";
        // The intermodulation conditions are written under this key and read under TAG_MeasCond.
        internal const string TAG_Cond = TAG_MeasCond;
        internal const string TAG_DistCurve = "DistCurve";
    }

    /// <summary>
    /// REM element names (Tag, written) and the XPath that finds each under its parent (Path, read).
    /// </summary>
    internal static class NoahConst
    {
        internal const string RemHitMeasTag = "RealEarHitData";
        internal const string RemHitMeasPath = RemHitMeasTag;
        internal const string RemHitTargetCurveTag = "TargetCurve";
        internal const string RemHitTargetCurvePath = RemHitTargetCurveTag;
        internal const string RemHitREURTag = "REUR";
        internal const string RemHitREURPath = RemHitREURTag;
        internal const string RemHitREORTag = "REOR";
        internal const string RemHitREORPath = RemHitREORTag;
        internal const string RemHitREIRTag = "REIR";
        internal const string RemHitREIRPath = RemHitREIRTag;
        internal const string RemHitREARTag = "REAR";
        internal const string RemHitREARPath = RemHitREARTag;
        internal const string RemHitIOMeasTag = "IOMeas";
        internal const string RemHitIOMeasPath = RemHitIOMeasTag;
        internal const string RemHitIOCrvTag = "IOPoint";
        internal const string RemHitIOCrvPath = RemHitIOCrvTag;
        internal const string RemHitMeasCondTag = "MeasCond";
        internal const string RemHitMeasCondPath = RemHitMeasCondTag;
        internal const string RemHitHrmDistTag = "HarmDistortion";
        internal const string RemHitHrmDistPath = RemHitHrmDistTag;
        internal const string RemHitOcclusionTag = "Occlusion";
        internal const string RemHitOcclusionPath = RemHitOcclusionTag;
        internal const string RemHitRECouplerTag = "RECoupler";
        internal const string RemHitRECouplerPath = RemHitRECouplerTag;
        internal const string RemHitExtensionDataTag = "ExtensionData";
        internal const string RemHitExtensionDataPath = RemHitExtensionDataTag;
    }

    /// <summary>
    /// HIT element names; each is written and read under the same name.
    /// </summary>
    internal static class Noah
    {
        internal const string TRHMEASCOND = "MeasCond";
        internal const string STEPSIZE = "StepSize";
        internal const string RHEVENT_ATkCRV = "AttackCurve";
        internal const string RHEVENT_RECCRV = "ReleaseCurve";
        internal const string EINPOINT = "EINPoint";
        internal const string EINRMS = "EINRMS";
        internal const string RHEVENT_HITGROUP = "HitGroup";
        internal const string RHEVENT_SPL90 = "SPL90";
        internal const string RHEVENT_FULLONGAIN = "FullOnGain";
        internal const string RHEVENT_FREQRESP = "FreqResp";
        internal const string RHEVENT_BATTERY = "Battery";
        internal const string RHEVENT_THD = "HarmDistortion";
        internal const string RHEVENT_TID = "InterDistortion";
        internal const string RHEVENT_EIN = "EquivInputNoise";
        internal const string RHEVENT_IO = "IOMeas";
        internal const string RHEVENT_ATTRECREP = "AttackRecover";
        internal const string RHEVENT_INDUCTIONCOIL = "InductionCoil";
        internal const string EXTENSIONDATA = "ExtensionData";
    }
}
