/*
 * Pairs a patient-member identifier with its display text and raises PropertyChanged when either
 * value is reassigned, so a bound list item refreshes. The text comes from
 * PrintConfiguration.GetStringFromName for a bare identifier, or is copied from a stored combobox
 * selection.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.InternalComponents {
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
      _propertyChanged += value;
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    remove
    {
      _propertyChanged -= value;
    }
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  protected virtual void OnPropertyChanged(string propertyName)
  {
    // With no subscribers the null-conditional skips the call, so setting a property before
    // anything is bound is harmless.
    _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  public PatientMemberText(PatientMemberName id)
  {
    _Id = id;
    // The caption is looked up once here; a later language change does not update it unless
    // Translated is set.
    _Translated = PrintConfiguration.GetStringFromName(id);
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  public PatientMemberText(PrintConfigurationComboBoxSelection combocSelection)
  {
    // Takes the text already stored in the selection rather than looking it up again, so a saved
    // caption is kept as it was.
    _Id = combocSelection.PatientMember;
    _Translated = combocSelection.ComboboxText;
  }

  public PatientMemberName Id
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(_Id);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      _Id = value;
      OnPropertyChanged("Id");
    }
  }

  public string Translated
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(_Translated);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      _Translated = value;
      OnPropertyChanged("Translated");
    }
  }
}
}
