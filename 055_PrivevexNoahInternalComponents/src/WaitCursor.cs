/*
 * While an instance is alive, Mouse.OverrideCursor shows the wait cursor. Dispose restores the
 * override that was in effect before, so nested instances unwind correctly when disposed in
 * reverse order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Privevex.Noah.InternalComponents {

  public class WaitCursor : IDisposable
  {
  private Cursor _previousCursor;
  [MethodImpl (MethodImplOptions.NoInlining)]
  public WaitCursor()
  {
    _previousCursor = Mouse.OverrideCursor;
    Mouse.OverrideCursor = Cursors.Wait;
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  public void Dispose()
  {
    Mouse.OverrideCursor = _previousCursor;
  }
}
}
