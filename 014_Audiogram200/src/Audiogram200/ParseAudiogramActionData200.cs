/*
 * Declares the short-backed code sets for a later audiogram format. Most enums keep 0 for Unknown
 * and 1 for an explicit none value, number their standard members upward from there, and reserve
 * 21, 22 and 23 for three user codes, leaving the values in between unassigned. TToneAvg instead
 * uses single-bit values so several frequencies can be packed into one number.
 */
using NoahFrameworkUtility;

namespace Audiogram200
{
  /// <summary>
  /// Each member is a distinct power of two, so a set of frequencies combines with bitwise OR:
  /// pta_500 | pta_1000 | pta_2000 = 4 + 16 + 64 = 84. pta_User2 = 16384 is bit 14; the next bit,
  /// 32768, would not fit in the signed short.
  /// </summary>
  public enum TToneAvg : short
  {
    pta_125 = 1,
    pta_250 = 2,
    pta_500 = 4,
    pta_750 = 8,
    pta_1000 = 16,
    pta_1500 = 32,
    pta_2000 = 64,
    pta_3000 = 128,
    pta_4000 = 256,
    pta_6000 = 512,
    pta_8000 = 1024,
    pta_12000 = 2048,
    pta_16000 = 4096,
    pta_User1 = 8192,
    pta_User2 = 16384
  };

  public enum TSignalType : short
  {
    /// <summary>
    /// st_NoSignal = 1 through st_MIC = 9 follow implicitly, and no member uses 10 to 20.
    /// </summary>
    st_Unknown = 0,
    st_NoSignal,
    st_Tone,
    st_Warble,
    st_NBN,
    st_SN,
    st_WN,
    st_PN,
    st_AUX,
    st_MIC,
    st_User1 = 21,
    st_User2,
    st_User3
  };

  public enum TSignalOutput : short
  {
    so_Unknown = 0,
    so_NoSignalOutput,
    so_ACL,
    so_ACR,
    so_ACBin,
    so_BCL,
    so_BCR,
    so_BCBin,
    so_FFL,
    so_FFR,
    so_FFBin,
    so_IPL,
    so_IPR,
    so_IPBin,
    so_User1 = 21,
    so_User2,
    so_User3    
  };

  public enum TPresentType : short
  {
    pt_Unknown = 0,
    pt_NoPresentType = 1,
    pt_Continuos,
    pt_Pulse,
    pt_ABLB,
    pt_AM,
    pt_FM,
    pt_Impulse,
    pt_SiSi,
    pt_User1 = 21,
    pt_User2,
    pt_User3
  };

  public enum TPointStatus : short
  {
    ps_Unknown = 0,
    ps_NoStatus = 1,
    ps_AlwaysResponse,
    ps_NoResponse,
    ps_NotMeasureable,
    ps_DidNotTest,
    ps_CouldNotTest,
    ps_User1 = 21,
    ps_User2,
    ps_User3
  };

  public enum TAUXParm : short
  {
    ta_Unknown=0,
    ta_NoAUXParm = 1,
    ta_MonoSyllabicWords,
    ta_MultiSyllabicWords,
    ta_DichoticWords,
    ta_Freiburger,
    ta_Reim,
    ta_Numerals,
    ta_SpondaicWords,
    ta_ConversationalSpeech,
    ta_PhoneticallyBalanced,
    ta_SentenceMaterial,
    ta_BodyParts,
    ta_User1 = 21,
    ta_User2,
    ta_User3
  };

  public enum THICondition : short
  {
    hc_Unknown = 0,
    hc_NoCondition = 1,
    hc_UnAided,
    hc_Aided1,
    hc_Aided2,
    hc_User1 = 21,
    hc_User2,
    hc_User3
  };

  public enum TdBWeighting : short
  {
    dw_Unknown = 0,
    dw_NodBWeighting = 1,
    dw_HTL,
    dw_SPL,
    dw_ABS,
    dw_CSL,
    dw_User1 = 21,
    dw_User2,
    dw_User3
  };
  public enum TTransType : short
  {
    tt_Unknown = 0,
    tt_NoTransType=1,
    tt_TDH39,
    tt_HDA200,
    tt_EARTONE3A,
    tt_DT48,
    tt_TDH49,
    tt_B71,
    tt_B72,
    tt_Beoton,
    tt_Holmberg,
    tt_User1 = 21,
    tt_User2,
    tt_User3
  };

  public enum TTransCalStand : short
  {
    tc_Unknown=0,
    tc_NoTransCalStand = 1,
    tc_ISO389,
    tc_ISO389_FFEQ,
    tc_ISO7566,
    tc_ISO7566_FFEQ,
    tc_ISO8798,
    tc_ISO8798_FFEQ,
    tc_ISO226,
    tc_ISO226_FFEQ,
    tc_ANSIS36,
    tc_ANSIS36_FFEQ,
    tc_User1 = 21,
    tc_User2,
    tc_User3
  };

  public enum TSpeechThresholdType : short
  {
    th_Unknown = 0,
    th_NotUsed = 1,
    th_SRT,
    th_SDT,
    th_SAT,
    th_User1 = 21,
    th_User2,
    th_User3
  };
}
