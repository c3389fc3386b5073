using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.InternalComponents {
  /// <summary>
  /// Pairs a PatientMemberName with a display string. It implements INotifyPropertyChanged so that
  /// a list showing it can refresh after a change.
  /// </summary>
  public class PatientMemberText : INotifyPropertyChanged
  {
  private PropertyChangedEventHandler _propertyChanged;
  private PatientMemberName _Id;
  private string _Translated;
  public event PropertyChangedEventHandler PropertyChanged
  {
    [MethodImpl (MethodImplOptions.NoInlining)]
    add
    {
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    remove
    {
    }
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  protected virtual void OnPropertyChanged(string propertyName)
  {
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  public PatientMemberText(PatientMemberName id)
  {
  }

  /// <summary>
  /// Builds an entry from a PrintConfigurationComboBoxSelection.
  /// </summary>
  [MethodImpl (MethodImplOptions.NoInlining)]
  public PatientMemberText(PrintConfigurationComboBoxSelection combocSelection)
  {
  }

  public PatientMemberName Id
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(default(PatientMemberName));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public string Translated
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((string)null);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }
}
}
