using System;
using System.Net.Sockets;
using NoahDataInterfaces;
using System.Runtime.InteropServices;
using interop.NoahErrorDef;
using NOAHErrorLib;

namespace NoahServerLib
{
  /// CResult is a class wrapper around either a managed exception or a native result code
  [Serializable()]
  public class CResult
  {
    private int         m_ErrorCode;
    private Exception   m_Exception;
    private string      m_Message;
    private string      m_Stack;
    private bool          m_Succeeded;
    private NOAHErrorType m_ErrorType;

    /// <summary>
    /// Private so a result cannot be built without an error source.
    /// </summary>
    private CResult()
    {
    }

    /// Constructor that takes a managed .NET exception as input
    public CResult( Exception e )
    { 
      m_Exception = e;
      m_Message   = e.Message;
      m_Stack     = e.StackTrace;
    }

    /// <summary>
    /// Each overload takes a more specific exception type, so overload resolution picks it over the
    /// general Exception constructor.
    /// </summary>
    public CResult( SocketException e )
    {   
      SetResultCode( e.ErrorCode, e );
    }

    public CResult( NoahException e )
    {
      SetResultCode( e.ErrorCode, e );
    }

    public CResult( COMException e )
    {
      SetResultCode( e.ErrorCode, e );
    }

    /// Outcome of an operation: whether it succeeded, its message and its error type
    public CResult( bool succeeded, string message, NOAHErrorType errorType )
    {
      m_Succeeded = succeeded;
      m_Message   = message;
      m_ErrorType = errorType;
    }

    private void SetResultCode( int errorCode, Exception e )
    {
      m_ErrorCode = errorCode;
      m_Message   = e.Message;
      m_Stack     = e.StackTrace;
    }

    public bool Succeeded
    {
      get { return m_Succeeded; }
    }

    public NOAHErrorType ErrorType
    {
      get { return m_ErrorType; }
    }

    /// Exception property returns null if no managed exception is encapsulated
    public Exception exception
    {
      get { return m_Exception; }
      set { m_Exception = value; }
    }

    /// ErrorCode property return 0 if a managed exception is encapsulated
    public int ErrorCode
    {
      get { return m_ErrorCode; }
      set { m_ErrorCode = value; }
    }

    public string Message
    {
      get { return m_Message; }
      set { m_Message = value; }
    }

    /// <summary>
    /// Read-only; only the constructors can set the stored stack text.
    /// </summary>
    public string StackTrace
    {
      get { return m_Stack; }
    }
  }
}
