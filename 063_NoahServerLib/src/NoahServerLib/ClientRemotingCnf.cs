/*
 * A ping time for the client, zero until assigned.
 */
using System;

namespace NoahServerLib
{
  [Serializable()]
  public class ClientRemotingCnf
  {
    public int PingTime;
  }
}
