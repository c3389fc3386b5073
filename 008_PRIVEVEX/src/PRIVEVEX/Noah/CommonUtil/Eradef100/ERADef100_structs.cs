/*
 * Describes stimulus parameters as a 16-bit StimType followed by an 8-byte union that holds either
 * click or tone-burst settings in the same bytes.
 */
using System;
using System.Runtime.InteropServices;



namespace PRIVEVEX.Noah.CommonUtil.Eradef100
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TERAClickPar
    {
        public Int16 Polarity;
        public Int16 ClkType;
        public Int16 Duration;
        public Int16 StimDelay;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TERAToneBurstPar
    {
        public Int16 RiseTime;
        public Int16 DecayTime;
        public Int16 Durationr;
        public Int16 StimDelay;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TERAStimPar
    {
        public Int16 StimType;
        public U Union1;
    }
    
    /// <summary>
    /// Both members sit at offset 0 and are four shorts each, so U is 8 bytes and TERAStimPar is
    /// 10. Writing Click overwrites ToneBurst, and the reverse.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct U
    {
        [FieldOffset(0)]
        public TERAClickPar Click;
        [FieldOffset(0)]
        public TERAToneBurstPar ToneBurst;
    }
    

}
