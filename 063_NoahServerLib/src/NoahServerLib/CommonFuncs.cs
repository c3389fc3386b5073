using System;
using System.Diagnostics;
using System.Security.Principal;
using log4net;
using System.Net.NetworkInformation;
using System.Xml.Serialization;

namespace NoahServerLib
{
  public class CommonFuncs
  { 
    // Conditional Attribute should ensure that this removed in Release
    [Conditional( "DEBUG" )]
    public static void LogMethodName( string arguments )
    { 
    }

    /// <summary>
    /// Two requirements match when AppId, DataType code, cardinality and the formats (as a
    /// multiset) agree; format order never matters. Null arguments, a null DataType or null
    /// format arrays throw rather than compare.
    /// </summary>
    public static bool IsEqual( NoahDataObjects.AppDataRequirements adr1, NoahDataObjects.AppDataRequirements adr2 )
    {
      if ( adr1.AppId != adr2.AppId )
        return false;
      if ( adr1.DataType.Code != adr2.DataType.Code )
        return false;
      if ( adr1.DataTypeCardinality != adr2.DataTypeCardinality )
        return false;
      // The sorted arrays are compared element by element, so counts matter: {1,1,2} and
      // {1,2,2} do not match.
      if ( adr1.DataTypeFormats.Length != adr2.DataTypeFormats.Length )
        return false;
      // Sorting works on clones so the callers' arrays keep their order.
      int[] df1 = (int[]) adr1.DataTypeFormats.Clone();
      int[] df2 = (int[]) adr2.DataTypeFormats.Clone();

      Array.Sort( df1 );
      Array.Sort( df2 );
      for ( var i=0; i<df1.Length; i++ )
      {
        if ( df1[i] != df2[i] )
          return false;
      }
      return true;
    }

    /// <summary>
    /// True when every value of each array occurs somewhere in the other; duplicates are not
    /// counted, so {1,1} and {1} count as equal here. Cost is quadratic in the array lengths.
    /// </summary>
    internal static bool HaveSameElements( int[] a1, int[] a2 )
    {
      for ( var i=0; i<a1.Length; i++ )
      {
        if ( !Array.Exists( a2,
                            x => x == a1[i]
                          )
           )
          return false;
      }
      foreach ( var ite in a2 )
      {
        if ( !Array.Exists( a1,
                            x => x == ite
                          )
           )
          return false;
      }
      return true;
    }
  }
}
