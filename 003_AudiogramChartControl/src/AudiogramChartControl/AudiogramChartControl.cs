/*
 * Defines the value sets an audiogram chart works with: marker symbols, line styles, ears, test
 * kinds and their side-free labels. It also defines a BinaryReader subclass that reads fixed-width
 * text fields out of a byte blob. Two further namespaces hold 16-bit enums for two record layouts,
 * 100 and 200, which use the same type names with different member sets and numbering. Nothing in
 * the file links the chart enums to the layout enums, so any mapping between them lives elsewhere.
 */
using System;
using System.IO;
using System.Text;
namespace AudiogramChartControl { using System.Runtime.CompilerServices;
/// <summary>
/// Only None is pinned to 0, and every later member takes the previous value plus one. Inserting or
/// removing a member therefore renumbers everything after it, so new members go at the end if
/// stored integers must keep their meaning. Identifiers such as Ø and the pair M and m are distinct
/// C# names, because identifiers are case-sensitive and may contain Unicode letters.
/// </summary>
public 
enum CurveMarkers{
None = 0,
Same,
NoSymbol,
Empty,
circle,
cross,
LessThan,
GreaterThan,
M,
m,
Ø,
crosshash,
LeftStart,
RightStart,
OpenLeft,
AC_Left_Free_Field_Aided_Response_l093,
AC_Left_Masked_Noresponse_116,
AC_Left_Masked_Response_115,
AC_Left_Masked_Response_AUS,
AC_Left_Noresponse_024,
AC_Left_Noresponse_035,
AC_Left_Noresponse_106,
AC_Left_Response_013,
AC_Left_Response_104,
AC_Left_Response_l013,
AC_Left_Unmasked_Unmeasureable_057,
AC_Masked_Unmeasureable_119,
AC_Right_Free_Field_Aided_Response_094,
AC_Right_Masked_Noresponse_128,
AC_Right_Masked_Response_126,
AC_Right_Norepsonse_124,
AC_Right_Response_107,
AC_Right_ShadowPoint_Unmasked_Response_049,
AC_Right_Unmasked_200,
AC_Right_Unmasked_Unmeasurable_135,
AcousticReflex_Threshold_Contralateral_Left_003,
AcousticReflex_Threshold_Contralateral_Noresponse_Left_004,
AcousticReflex_Threshold_Contralateral_Right_006,
AcousticReflex_Threshold_Ipsilateral_Left_009,
AcousticReflex_Threshold_Ipsilateral_Left_l001,
AcousticReflex_Threshold_Ipsilateral_Right_199,
AcousticReflex_Threshold_Ipsilateral_Rightl012,
AcousticReflex_Threshold_Noresponse_Ipsilateral_Left_010,
AcousticReflex_Threshold_Noresponse_Ipsilateral_Right_014,
AcousticReflex_Threshold__Noresponse_Contralateral_Right_l007,
Acoustic_Reflex_Contralateral_Noresponse_Left_194,
Acoustic_Reflex_Contralateral_Noresponse_Right_197,
Acoustic_Reflex_Contralateral_Response_Left_193,
Acoustic_Reflex_Contralateral_Response_Right_196,
Aided_Response_053,
Aided_Response_Aid1_054,
Aided_Response_Aid2_055,
BC_Left_Forehead_Masked_Response_188,
BC_Left_Masked_175,
BC_Left_Masked_Noresponse_176,
BC_Left_Masked_Unmeasurable_177,
BC_Left_Masked_Unmeasurable_177_2,
BC_Left_Noresponse_l127,
BC_Left_Older_Response_089,
BC_Left_Unmasked_166,
BC_Left_Unmasked_Noresponse_169,
BC_Left_Unmeasurable_130,
BC_Right_Forehead_Masked_Response_189,
BC_Right_Masked_181,
BC_Right_Masked_Noresponse_l182,
BC_Right_Masked_Unmeasurable_183,
BC_Right_Masked_Unmeasurable_183_2,
BC_Right_Unmasked_152,
BC_Right_Unmasked_Noresponse_153,
BC_Right_Unmasked_Unmeasurable_129,
BC_Right_Older_Response_088,
BC_Unmasked_Forehead_Response_161,
BC_Unspecified_Ear_Mastoid_Placement_Response_Unmasked_171,
BC_Unspecified_Ear_Mastoid_Placement_Response_Unmasked_172,
MCL_Bianural_Noresponse_026,
MCL_Noresponse_026,
MCL_Noresponse_l025,
MCL_Response_l023,
MCL_Right_Or_Left_Noresponse_025,
MCL_Right_Or_Left_Response_023,
MCL_Unmeasureable_027,
Noresponse_Sound_Field_Right_108,
Soundfield_Aided_Nosidespecified_Response_053,
Soundfield_Unaided_Left_Response_l013,
Soundfield_Unaided_NoSize_Specified_Response_073,
Soundsfieldtest_Aided_Binaural_056,
Symbol002,
Symbol005,
Symbol007,
Symbol008,
Symbol017,
Symbol019,
Symbol020,
Symbol021,
Symbol022,
Symbol027,
Symbol028,
Symbol029,
Symbol030,
Symbol031,
Symbol032,
Symbol033,
Symbol034,
Symbol036,
Symbol038,
Symbol039,
Symbol040,
Symbol041,
Symbol042,
Symbol043,
Symbol044,
Symbol045,
Symbol046,
Symbol047,
Symbol048,
Symbol050,
Symbol051,
Symbol052,
Symbol054,
Symbol055,
Symbol058,
Symbol059,
Symbol060,
Symbol061,
Symbol062,
Symbol063,
Symbol064,
Symbol065,
Symbol066,
Symbol068,
Symbol070,
Symbol071,
Symbol074,
Symbol075,
Symbol077,
Symbol078,
Symbol079,
Symbol080,
Symbol081,
Symbol082,
Symbol083,
Symbol084,
Symbol085,
Symbol086,
Symbol090,
Symbol091,
Symbol095,
Symbol096,
Symbol097,
Symbol098,
Symbol099,
Symbol100,
Symbol101,
Symbol103,
Symbol105,
Symbol111,
Symbol112,
Symbol112_Filled,
Symbol113,
Symbol114,
Symbol117,
Symbol118,
Symbol120,
Symbol121,
Symbol122,
Symbol123,
Symbol125,
Symbol131,
Symbol132,
Symbol133,
Symbol134,
Symbol136,
Symbol137,
Symbol138,
Symbol139,
Symbol140,
Symbol141,
Symbol142,
Symbol143,
Symbol144,
Symbol145,
Symbol146,
Symbol146_Filled,
Symbol147,
Symbol150,
Symbol151,
Symbol154,
Symbol155,
Symbol156,
Symbol157,
Symbol158,
Symbol159,
Symbol160,
Symbol162,
Symbol163,
Symbol164,
Symbol165,
Symbol168,
Symbol173,
Symbol174,
Symbol178,
Symbol179,
Symbol180,
Symbol184,
Symbol185,
Symbol186,
Symbol187,
Symbol190,
Symbol191,
Symbol192,
Symbol195,
Symbol198,
UCL_Left_016,
UCL_Left_Noresponse_017,
UCL_Left_Unmeasureable_019,
UCL_Left_Response_109,
UCL_Noresponse_Binaural_018,
UCL_Response_Binaural_102,
UCL_Right_Or_Left_ForSpeech_Response_076,
UCL_Right_Or_Left_Noresponse_018,
UCL_Right_Or_Left_Older_Response_092,
UCL_Right_Or_Left__Noresponse_037,
UCL_Right_Response_110,
AC_Left_Masked_NoResponse_AUS,
UCL_Bin_Noresponse_DK,
AC_Left_Masked_Noresponse_DK,
BC_Left_Unmasked_NoResponse_AUS,
BC_Right_Unmasked_NoResponse_AUS,
AC_Left_Masked_Unmeasureable,
Speech_Right_Aided,
Speech_Left_Aided
}
/// <summary>
/// None is 0, so a default-initialised field or array slot reads as no curve rather than as Line.
/// </summary>
public enum CurveType{
None = 0,
Line,
Dash,
ThickLine
}
/// <summary>
/// None is 0, so an unset ear defaults to None. Binural is a single value, not a combination of
/// Left and Right.
/// </summary>
public enum Ear{
None = 0,
Left,
Right,
Binural
}
/// <summary>
/// Members run in blocks of eight per ear and transducer, from AC_Left_Noresponse at 1 to
/// AC_Left_Masked_Unmeasureable at 8, then AC_Right_Noresponse at 9. Adding a member in the middle
/// shifts every later value.
/// </summary>
public enum TestType{
None = 0,
AC_Left_Noresponse,
AC_Left_Response,
AC_Left_Masked_Noresponse,
AC_Left_Unmasked_Noresponse,
AC_Left_Masked_Response,
AC_Left_Unmasked_Response,
AC_Left_Unmeasureable,
AC_Left_Masked_Unmeasureable,
AC_Right_Noresponse,
AC_Right_Response,
AC_Right_Masked_Noresponse,
AC_Right_Unmasked_Noresponse,
AC_Right_Masked_Response,
AC_Right_Unmasked_Response,
AC_Right_Unmeasureable,
AC_Right_Masked_Unmeasureable,
BC_Left_Noresponse,
BC_Left_Response,
BC_Left_Masked_Noresponse,
BC_Left_Unmasked_Noresponse,
BC_Left_Masked_Response,
BC_Left_Unmasked_Response,
BC_Left_Unmeasureable,
BC_Left_Masked_Unmeasureable,
BC_Right_Noresponse,
BC_Right_Response,
BC_Right_Masked_Noresponse,
BC_Right_Unmasked_Noresponse,
BC_Right_Masked_Response,
BC_Right_Unmasked_Response,
BC_Right_Unmeasureable,
BC_Right_Masked_Unmeasureable,
UCL_Right_Response,
UCL_Right_Masked_Response,
UCL_Left_Response,
UCL_Left_Masked_Response,
UCL_Right_Noresponse,
UCL_Right_Masked_Noresponse,
UCL_Left_Noresponse,
UCL_Left_Masked_Noresponse,
UCL_Right_Unmeasureable,
UCL_Right_Masked_Unmeasureable,
UCL_Left_Unmeasureable,
UCL_Left_Masked_Unmeasureable,
IP_Left_Noresponse,
IP_Left_Response,
IP_Left_Masked_Noresponse,
IP_Left_Unmasked_Noresponse,
IP_Left_Masked_Response,
IP_Left_Unmasked_Response,
IP_Left_Unmeasureable,
IP_Left_Masked_Unmeasureable,
IP_Right_Noresponse,
IP_Right_Response,
IP_Right_Masked_Noresponse,
IP_Right_Unmasked_Noresponse,
IP_Right_Masked_Response,
IP_Right_Unmasked_Response,
IP_Right_Unmeasureable,
IP_Right_Masked_Unmeasureable,
Speech_Left_SDu_Response,
Speech_Left_SDu_Masked_Response,
Speech_Right_SDu_Response,
Speech_Right_SDu_Masked_Response,
Speech_Left_SDa_Response,
Speech_Left_SDa_Masked_Response,
Speech_Right_SDa_Response,
Speech_Right_SDa_Masked_Response,
Speech_Left_SRT_Response,
Speech_Left_SRT_Masked_Response,
Speech_Right_SRT_Response,
Speech_Right_SRT_Masked_Response,
Speech_Left_SRTa_Response,
Speech_Left_SRTa_Masked_Response,
Speech_Right_SRTa_Response,
Speech_Right_SRTa_Masked_Response,
Speech_Left_DL_DV_Response,
Speech_Left_DL_DV_Masked_Response,
Speech_Right_DL_DV_Response,
Speech_Right_DL_DV_Masked_Response,
Speech_Left_UCL_Response,
Speech_Right_UCL_Response,
Speech_Left_MCL_Response,
Speech_Right_MCL_Response
}
/// <summary>
/// Uses the TestType names with the ear part removed, but the numbers do not line up with TestType.
/// For example, AC_Response is 2 here, while TestType.AC_Left_Response is 2 and AC_Right_Response
/// is 10, so any conversion between the two must go by name or an explicit map, not by casting.
/// </summary>
public enum TestTypeText{
None = 0,
AC_Noresponse,
AC_Response,
AC_Masked_Noresponse,
AC_Unmasked_Noresponse,
AC_Masked_Response,
AC_Unmasked_Response,
AC_Unmeasureable,
AC_Masked_Unmeasureable,
BC_Noresponse,
BC_Response,
BC_Masked_Noresponse,
BC_Unmasked_Noresponse,
BC_Masked_Response,
BC_Unmasked_Response,
BC_Unmeasureable,
BC_Masked_Unmeasureable,
UCL_Response,
UCL_Masked_Response,
UCL_Noresponse,
UCL_Masked_Noresponse,
UCL_Unmeasureable,
UCL_Masked_Unmeasureable,
IP_Noresponse,
IP_Response,
IP_Masked_Noresponse,
IP_Unmasked_Noresponse,
IP_Masked_Response,
IP_Unmasked_Response,
IP_Unmeasureable,
IP_Masked_Unmeasureable,
Speech_SDu_Response,
Speech_SDu_Masked_Response,
Speech_SDa_Response,
Speech_SDa_Masked_Response,
Speech_SRT_Response,
Speech_SRT_Masked_Response,
Speech_SRTa_Response,
Speech_SRTa_Masked_Response,
Speech_DL_DV_Response,
Speech_DL_DV_Masked_Response,
Speech_UCL_Response,
Speech_MCL_Response
}
/// <summary>
/// The three constructors pass their arguments straight to BinaryReader. The encoding argument
/// affects only the inherited ReadString and ReadChar methods, because the two methods below always
/// choose their own encoding.
/// </summary>
public class BlobReader:BinaryReader{
/// <summary>
/// Reads exactly count bytes, or fewer if the stream ends, decodes them as code page 1252 and keeps
/// only the text before the first NUL. For example, with count 6 and bytes 41 42 00 43 00 00 the
/// result is "AB", and the stray C after the NUL is dropped. With no NUL the whole field is
/// returned, and count 0 gives an empty string. On .NET Core and later, GetEncoding(1252) throws
/// unless CodePagesEncodingProvider has been registered.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]public String ReadStringBytes(int count)
{
// Windows-1252, cut at the first NUL, as 014's NoahFrameworkUtility.BlobReader.
return Encoding.GetEncoding(1252).GetString(ReadBytes(count)).Split('\0')[0];
}
/// <summary>
/// count is a number of UTF-16 characters, not bytes, so count 4 consumes 8 bytes. The bytes are
/// decoded little-endian, as Encoding.Unicode does, and the text is cut at the first NUL character,
/// as in ReadStringBytes.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]public String ReadStringwchars(int count)
{
return Encoding.Unicode.GetString(ReadBytes(count * 2)).Split('\0')[0];
}public BlobReader(Stream input):base(input){}public BlobReader(Stream input, Encoding encoding):base(input, encoding){}public BlobReader(Stream input, Encoding encoding, bool leaveOpen):base(input, encoding, leaveOpen){}static BlobReader(){}}
}

  namespace AudiogramChartControlFormat100 {public 
enum TAUXParm:short{NoAUXParm=1,
/// <summary>
/// The sentinel NoAUXParm is pinned to 1, so the real members start at 2 (MonoSyllabicWords) and no
/// member has the value 0. A zeroed field therefore matches no named member.
/// </summary>
MonoSyllabicWords,
MultiSyllabicWords,
DichoticWords,
Freiburger,
Reim,
Numerals,
LastAUXParm}
/// <summary>
/// Values are NoCondition 1, UnAided 2, Aided 3 and LastCondition 4. The Last member marks the end
/// of the range, and every other enum in this namespace follows the same pattern.
/// </summary>
public 
enum TCondition:short{NoCondition=1,UnAided,Aided,LastCondition}
/// <summary>
/// The member is spelled NoResponce here but NoResponse in the layout 200 enum, although both have
/// the value 3.
/// </summary>
public 
enum TPointStatus:short{NoStatus=1,AlwaysResponse,NoResponce,LastPointStatus}
public 
enum TPresentType:short{NoPresentType=1,Continous,Pulse,ABLB,AM,FM,Impulse,
SiSi,LastPresentType}
/// <summary>
/// Runs from NoSignal at 1 through MIC at 10 to LastSignal at 11. Layout 200 renames this type
/// TSignalType and adds st_Unknown at 0.
/// </summary>
public 
enum TSignal:short{NoSignal=1,Tone,Warble,NBN,SN,WN,PN,AUX,MIC,LastSignal}
public 
enum TSignalOutput:short{NoSignalOutput=1,ACL,ACR,ACBin,BCL,BCR,BCBin,FFL,FFR,FFBin,
IPL,IPR,IPBin,LastSignalOutput}
/// <summary>
/// The trailing comma after LastTransCalStand is allowed by C# and adds no member.
/// </summary>
public 
enum TTransCalStand:short{NoTransCalStand=1,ISO389,ISO389_FFEQ,ISO7566,ISO7566_FFEQ,ISO8798,ISO8798_FFEQ,ISO226,ISO226_FFEQ,ANSIS36,
ANSIS36_FFEQ,LastTransCalStand,}
public 
enum TTransType:short{NoTransType=1,TDH39,HDA200,EARTONE3A,DT48,TDH49,B71,B72,Beoton,Holmberg,
LastTransType}
public 
enum TdbWeighting:short{NodBWeighting=1,HTL,SPL,ABS,CSL,LastdBWeighting}
}
 namespace AudiogramChartControlFormat200 {public 
enum TAUXParm:short{ta_Unknown,ta_NoAUXParm=1,ta_MonoSyllabicWords,ta_MultiSyllabicWords,ta_DichoticWords,ta_Freiburger,ta_Reim,
/// <summary>
/// Here ta_Unknown is 0 and the explicit 1 on ta_NoAUXParm matches what it would get anyway. The
/// named members reach ta_BodyParts at 12. ta_User1 restarts at 21, leaving 13 to 20 unnamed, so
/// ta_User2 is 22 and ta_User3 is 23.
/// </summary>
ta_Numerals,ta_SpondaicWords,ta_ConversationalSpeech,ta_PhoneticallyBalanced,ta_SentenceMaterial,ta_BodyParts,ta_User1=21,ta_User2,
ta_User3}
/// <summary>
/// THICondition splits the aided case into hc_Aided1 at 3 and hc_Aided2 at 4, where layout 100 has
/// a single Aided value.
/// </summary>
public 
enum THICondition:short{hc_Unknown,hc_NoCondition,hc_UnAided,hc_Aided1,hc_Aided2,hc_User1=21,hc_User2,hc_User3}
/// <summary>
/// Adds ps_Unknown at 0 and three statuses after ps_NoResponse at 3: ps_NotMeasureable at 4,
/// ps_DidNotTest at 5 and ps_CouldNotTest at 6. The user values sit at 21 to 23.
/// </summary>
public 
enum TPointStatus:short{ps_Unknown,ps_NoStatus,ps_AlwaysResponse,ps_NoResponse,ps_NotMeasureable,ps_DidNotTest,ps_CouldNotTest,
ps_User1=21,ps_User2,ps_User3}
public 
enum TPresentType:short{pt_Unknown,pt_NoPresentType,pt_Continuos,pt_Pulse,pt_ABLB,pt_AM,pt_FM,pt_Impulse,pt_SiSi,pt_User1=21,
pt_User2,pt_User3}
public 
enum TSignalOutput:short{so_Unknown,so_NoSignalOutput,so_ACL,so_ACR,so_ACBin,so_BCL,so_BCR,so_BCBin,so_FFL,so_FFR,
so_FFBin,so_IPL,so_IPR,so_IPBin,so_User1=21,so_User2,so_User3}
public 
enum TSignalType:short{st_Unknown,st_NoSignal,st_Tone,st_Warble,st_NBN,st_SN,st_WN,st_PN,st_AUX,st_MIC,st_User1=21,st_User2,
st_User3}
public 
enum TSpeechThresholdType:short{th_Unknown,th_NotUsed,th_SRT,th_SDT,th_SAT,th_User1=21,th_User2,th_User3}
/// <summary>
/// Each member is a distinct power of two, so several frequencies can be combined with bitwise OR
/// into one short. For example, pta_500 | pta_1000 | pta_2000 gives 4 + 16 + 64 = 84. The type has
/// no Flags attribute, so ToString on such a combination prints the number. The next power of two,
/// 32768, would not fit in a short, so pta_User2 at 16384 is the last bit available.
/// </summary>
public 
enum TToneAvg:short{pta_125=1,pta_250=2,pta_500=4,pta_750=8,pta_1000=16,pta_1500=32,pta_2000=64,pta_3000=128,pta_4000=256,pta_6000=512,
pta_8000=1024,pta_12000=2048,pta_16000=4096,pta_User1=8192,pta_User2=16384,}
/// <summary>
/// Follows the layout 100 order shifted up by one, because tc_Unknown takes 0. tc_ISO389 is
/// therefore 2 here, while ISO389 is 2 in layout 100 as well, since there NoTransCalStand is pinned
/// to 1.
/// </summary>
public 
enum TTransCalStand:short{tc_Unknown,tc_NoTransCalStand,tc_ISO389,tc_ISO389_FFEQ,tc_ISO7566,tc_ISO7566_FFEQ,tc_ISO8798,tc_ISO8798_FFEQ,tc_ISO226,tc_ISO226_FFEQ,
tc_ANSIS36,tc_ANSIS36_FFEQ,tc_User1=21,tc_User2,tc_User3}
public 
enum TTransType:short{tt_Unknown,tt_NoTransType,tt_TDH39,tt_HDA200,tt_EARTONE3A,tt_DT48,tt_TDH49,tt_B71,tt_B72,tt_Beoton,
tt_Holmberg,tt_User1=21,tt_User2,tt_User3}
/// <summary>
/// Mirrors TdbWeighting from layout 100, but the type name uses a capital B and adds dw_Unknown at
/// 0. dw_HTL is 2 in both layouts.
/// </summary>
public 
enum TdBWeighting:short{dw_Unknown,dw_NodBWeighting,dw_HTL,dw_SPL,dw_ABS,dw_CSL,dw_User1=21,dw_User2,dw_User3}
}
