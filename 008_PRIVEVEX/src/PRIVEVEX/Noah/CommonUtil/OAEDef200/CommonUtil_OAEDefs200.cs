/*
 * Two int-backed code lists numbered from 1, with the same member names and values as
 * _TSignalOutput and _TSignalType in the remhit100 namespace, so a member cast to int gives the
 * same number in either namespace.
 */
namespace PRIVEVEX.Noah.CommonUtil.OAEDef200
{
    public enum _TSignalOutput : int
    { 
        so_InternalBox = 1, 
        so_ExternalBox = 2, 
        so_FF = 3, 
        so_InternalBoxCoil = 4, 
        so_ExternalBoxCoil = 5, 
        so_FFCoil = 6, 
        so_AC = 7, 
        so_User1 = 8, 
        so_User2 = 9, 
        so_User3 = 10, 
    }

    public enum _TSignalType : int
    { 
        st_Tone = 1, 
        st_Warble = 2, 
        st_NarrNoise = 3, 
        st_TwoTone = 4, 
        st_WhiteNoise = 5, 
        st_PinkNoise = 6, 
        st_SpeechNoise = 7, 
        st_Patient = 8, 
        st_User1 = 9, 
        st_User2 = 10, 
        st_User3 = 11, 
    }

};
