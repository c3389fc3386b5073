/*
 * Pairs a file path with the FileStream opened on it, as the value type of ClientData's
 * fileDescriptors dictionary, where CloseOpenFiles closes each Stream. Both members are plain
 * settable fields with no checks.
 */
using System.IO;

namespace Privevex.Noah.NoahServerRESTApi.Model
{
  /// <summary>
  /// Manage persistent file list
  /// </summary>
  class FileDescriptor
  {
    string path;
    FileStream stream;

    /// <summary>
    /// Path to file
    /// </summary>
    public string Path { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => path; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => path = value; }

    /// <summary>
    /// Open file stream
    /// </summary>
    public FileStream Stream { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => stream; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => stream = value; }
  }
}
