/*
 * Makes a read-only, serializable snapshot of a caller's name and IP address, copied once when it
 * is built.
 */
using System;
using TorreRex;

namespace NoahServerLib
{
  [Serializable()]
  public class CallerInfo : ICallerInfo
  {
    private string name;
    private string ipaddress;

    public CallerInfo( ICallerInfo callerInfo )
    {
      // A null source leaves both values null rather than throwing.
      if ( callerInfo != null )
      {
        name = callerInfo.Name;
        ipaddress = callerInfo.IPAddress;
      }
    }

    public string Name
    {
      get { return name; }
    }

    public string IPAddress
    {
      get { return ipaddress; }
    }
  }
}
