using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Privevex.Noah.InternalComponents {
  #region  PrintConfiguration
  /// <summary>
  /// Settings model for printed reports. It implements INotifyPropertyChanged so that bound
  /// controls can refresh when a setting changes.
  /// </summary>
  public class PrintConfig : PrintConfiguration, INotifyPropertyChanged
  {
  /// <summary>
  /// This public field sits beside the Signature property. WPF binding resolves properties, not
  /// fields, so bind to Signature. Writing this field directly skips the Signature setter.
  /// </summary>
  public BitmapImage _Signature;
  /// <summary>
  /// Readonly only fixes the list reference after construction. The entries can still be added or
  /// removed.
  /// </summary>
  private readonly List<PatientMemberText> _possibleComboSelections;
  /// <summary>
  /// Readonly fixes the array reference, but its elements can still be overwritten.
  /// </summary>
  private readonly string[] _possiblePatientNameFormatStrings;
  /// <summary>
  /// Backing store for IsDirty.
  /// </summary>
  private bool _IsDirty;
  private PropertyChangedEventHandler _propertyChanged;
  private int _MaxLabelLength;
  private int _MaxLabelHeadLine;
  /// <summary>
  /// Backing store for IncludeFooterOnAdditionalPages.
  /// </summary>
  private bool _includeFooterOnAdditionalPages;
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

  /// <summary>
  /// Protected virtual so that derived classes can extend change notification. The name passed must
  /// match the property name exactly, or bindings will not refresh.
  /// </summary>
  [MethodImpl (MethodImplOptions.NoInlining)]
  protected virtual void OnPropertyChanged(string propertyName)
  {
  }

  /// <summary>
  /// Converts a PatientMemberName to its PatientMemberText entry, and FindID goes the other way.
  /// The combo properties use PatientMemberText, not the bare identifier.
  /// </summary>
  [MethodImpl (MethodImplOptions.NoInlining)]
  private PatientMemberText FindTranslated(PatientMemberName value)
  {
    return((PatientMemberText)null);
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  private PatientMemberName FindID(PatientMemberText value)
  {
    return(default(PatientMemberName));
  }

  public int MaxLabelLength
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(0);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public int MaxLabelHeadLine
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(0);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public bool IsDirty
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(true);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public bool ResetButtonPressed
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(true);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public BitmapImage UserLogo
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((BitmapImage)null);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public BitmapImage Signature
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((BitmapImage)null);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public string HeadLine1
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

  public string HeadLine2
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

  public string PatientNameLabel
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

  public string PatientNameLabel2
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

  /// <summary>
  /// Has no setter, so bindings to it must be one-way.
  /// </summary>
  public string PatientNameContent
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((string)null);
    }
  }

  /// <summary>
  /// Has no setter, so bindings to it must be one-way.
  /// </summary>
  public string PatientNameContent2
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((string)null);
    }
  }

  /// <summary>
  /// This is the first of nine pairs, numbered 1 to 9. CmdDisplayMemberN picks a patient field and
  /// LabelN is its printed caption.
  /// </summary>
  public PatientMemberText CmdDisplayMember1
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((PatientMemberText)null);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public string Label1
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

  public PatientMemberText CmdDisplayMember2
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((PatientMemberText)null);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public string Label2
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

  public PatientMemberText CmdDisplayMember3
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((PatientMemberText)null);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public string Label3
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

  public PatientMemberText CmdDisplayMember4
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((PatientMemberText)null);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public string Label4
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

  public PatientMemberText CmdDisplayMember5
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((PatientMemberText)null);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public string Label5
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

  public PatientMemberText CmdDisplayMember6
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((PatientMemberText)null);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public string Label6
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

  public PatientMemberText CmdDisplayMember7
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((PatientMemberText)null);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public string Label7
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

  public PatientMemberText CmdDisplayMember8
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((PatientMemberText)null);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public string Label8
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

  [MethodImpl (MethodImplOptions.NoInlining)]
  private void TrimCnfData()
  {
  }

  public PatientMemberText CmdDisplayMember9
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((PatientMemberText)null);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  public string Label9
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

  /// <summary>
  /// Choices for CmdDisplayMember1 to CmdDisplayMember9. The getter is the only accessor, so
  /// callers cannot replace the list reference.
  /// </summary>
  public List<PatientMemberText> PossibleComboSelections
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((List<PatientMemberText>)null);
    }
  }

  /// <summary>
  /// Choices for PatientNameFormatString and PatientNameFormatString2. Only a getter is exposed.
  /// </summary>
  public string[] PossiblePatientNameFormatStrings
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((string[])null);
    }
  }

  /// <summary>
  /// Has a getter only. It is exposed next to the settable PatientNameFormatString.
  /// </summary>
  public PatientNameFormat PatientNameFormat
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((PatientNameFormat)null);
    }
  }

  public string PatientNameFormatString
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

  /// <summary>
  /// Has a getter only. It is exposed next to the settable PatientNameFormatString2.
  /// </summary>
  public PatientNameFormat PatientNameFormat2
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return((PatientNameFormat)null);
    }
  }

  public string PatientNameFormatString2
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

  public bool IncludeFooterOnAdditionalPages
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(true);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
    }
  }

  /// <summary>
  /// Private and sealed, so only PrintConfig can create or use it.
  /// </summary>
  private sealed class PatientNameFormatter
  {
    public int LanguageID;

    [MethodImpl (MethodImplOptions.NoInlining)]
    public PatientNameFormatter()
    {
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    internal string FormatPatientName(PatientNameFormat format)
    {
      return((string)null);
    }
  }
}
  #endregion
}
