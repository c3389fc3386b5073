/*
 * Declares the tool's exit codes, numbered 0 to 5 in order, and an ICMP packet's header fields.
 */
using System;

namespace NoahNetworkTool
{
	public enum ExitCode : int
	{
		Ok,
		NoConnection,
		TCPOpenFailure,
		PingFailure,
		OptionError,
		BadArguments
	};

	public class IcmpPacket
	{
		public Byte Type ;   
		public Byte SubCode ; 
		public UInt16 CheckSum ;
		public UInt16 Identifier  ;  
		public UInt16 SequenceNumber ;
		public Byte[] Data ;
	}

}
