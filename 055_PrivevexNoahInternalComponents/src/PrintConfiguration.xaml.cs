/*
 * PrintConfig exposes the configuration the base class loads into CnfData as bindable properties
 * for a print-settings screen. Most setters write into CnfData and go through Changed, which sets
 * IsDirty and announces both the property and IsDirty. Nine combobox/label pairs map to indexes 0
 * to 8 of CnfData.SelectedPatientMember and CnfData.ComboBoxSelections through the shared
 * GetDisplayMember, SetDisplayMember and SetLabel helpers. The constructor builds the offered
 * fields and name-format strings once. MaxLabelLength and MaxLabelHeadLine cut the stored texts
 * only at the moment they are set, and the name formats are chosen by their localized text and
 * mapped back through FindFormat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Privevex.Noah.InternalComponents {
  #region  PrintConfiguration
  public class PrintConfig : PrintConfiguration, INotifyPropertyChanged
  {
  /// <summary>
  /// Filled in the constructor from UserSignature; the Signature setter announces only itself and
  /// leaves IsDirty untouched.
  /// </summary>
  public BitmapImage _Signature;
  /// <summary>
  /// Every combobox offers these same instances. PatientMemberText does not override Equals, so a
  /// bound selector matches the current value by reference against this list.
  /// </summary>
  private readonly List<PatientMemberText> _possibleComboSelections;
  /// <summary>
  /// Holds one string per PatientNameFormat.Formats entry, rendered with the constructor's
  /// languageID.
  /// </summary>
  private readonly string[] _possiblePatientNameFormatStrings;
  /// <summary>
  /// Only Changed sets this flag, and only the IsDirty setter can clear it.
  /// </summary>
  private bool _IsDirty;
  private PropertyChangedEventHandler _propertyChanged;
  /// <summary>
  /// A value of zero or less turns label trimming off, because TrimCnfData checks for a value
  /// greater than zero.
  /// </summary>
  private int _MaxLabelLength;
  private int _MaxLabelHeadLine;
  private bool _includeFooterOnAdditionalPages;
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
    _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }

  /// <summary>
  /// A setting the user changed: its property and IsDirty are announced.
  /// </summary>
  private void Changed(string propertyName)
  {
    // The flag is set before the notifications, so a handler that reads IsDirty while handling the
    // property's event already sees true.
    _IsDirty = true;
    OnPropertyChanged(propertyName);
    OnPropertyChanged("IsDirty");
  }

  /// <summary>
  /// Loads the configuration (see PrintConfiguration) and the current user's signature.
  /// </summary>
  public PrintConfig(IManufacturerDataAccess manufacturerDataAccess, int languageID, int regionID, ComponentName componentName, bool loadDefaultCnf, bool forceLoadXMLDefault, bool loadDefaultUserLogo)
    : base(manufacturerDataAccess, languageID, regionID, componentName, loadDefaultCnf, forceLoadXMLDefault, loadDefaultUserLogo)
  {
    // Keeps only the enum values that PrintConfigurationXML.PatientMemberUsedInXML accepts, and
    // gives each its translated caption.
    _possibleComboSelections = ((PatientMemberName[])Enum.GetValues(typeof(PatientMemberName))).Where(PrintConfigurationXML.PatientMemberUsedInXML).Select(n => new PatientMemberText(n)).ToList();
    _possiblePatientNameFormatStrings = PatientNameFormat.Formats.Select(f => f.ToString(languageID)).ToArray();
    _Signature = new UserSignature(manufacturerDataAccess).GetData();
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  private PatientMemberText FindTranslated(PatientMemberName value)
  {
    // Returns null when the stored id is not in the offered list, for example an id filtered out
    // in the constructor. The bound combobox then shows no selection.
    return(_possibleComboSelections.FirstOrDefault(t => t.Id == value));
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  private PatientMemberName FindID(PatientMemberText value)
  {
    // A cleared combobox (null item) is stored as PatientMemberName.None.
    return(value == null ? PatientMemberName.None : value.Id);
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  private PatientMemberText GetDisplayMember(int index)
  {
    // Reads the stored id for the slot and returns the shared list instance, which is what the
    // selector needs in order to recognise it.
    return(FindTranslated(CnfData.SelectedPatientMember[index]));
  }

  /// <summary>
  /// A new field in combobox N (index N - 1) gets that field's caption as its label.
  /// </summary>
  [MethodImpl (MethodImplOptions.NoInlining)]
  private void SetDisplayMember(int index, PatientMemberText value)
  {
    PatientMemberName id = FindID(value);
    CnfData.SelectedPatientMember[index] = id;
    // Replaces the whole selection entry, so any label the user typed for this slot is overwritten
    // by GetLabelTextFromName(id). The new label is not cut to MaxLabelLength here.
    CnfData.ComboBoxSelections[index] = new PrintConfigurationComboBoxSelection(id, GetStringFromName(id), GetLabelTextFromName(id));
    // For index 2 this announces "CmdDisplayMember3" and then "Label3". IsDirty is already
    // announced by Changed, and the label is re-announced so its text box shows the new caption.
    Changed("CmdDisplayMember" + (index + 1));
    OnPropertyChanged("Label" + (index + 1));
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  private void SetLabel(int index, string value)
  {
    // Changes the existing selection object in place and does not trim to MaxLabelLength. Index 0
    // announces "Label1".
    CnfData.ComboBoxSelections[index].LabelText = value;
    Changed("Label" + (index + 1));
  }

  public int MaxLabelLength
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(_MaxLabelLength);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      _MaxLabelLength = value;
      // Trimming runs after the field is assigned, so it uses the new limit. The trimmed texts are
      // neither announced nor marked dirty; only MaxLabelLength itself is announced.
      TrimCnfData();
      OnPropertyChanged("MaxLabelLength");
    }
  }

  public int MaxLabelHeadLine
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(_MaxLabelHeadLine);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      _MaxLabelHeadLine = value;
      // Runs the same trim as MaxLabelLength, so setting either limit applies both limits that are
      // above zero.
      TrimCnfData();
      OnPropertyChanged("MaxLabelHeadLine");
    }
  }

  public bool IsDirty
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(_IsDirty);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      _IsDirty = value;
      // Changed can only set the flag, so assigning false here is the only way to clear it.
      OnPropertyChanged("IsDirty");
    }
  }

  /// <summary>
  /// A plain auto-property: it raises no PropertyChanged and does not affect IsDirty.
  /// </summary>
  public bool ResetButtonPressed { get; set; }

  public BitmapImage UserLogo
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.UserLogo);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      CnfData.UserLogo = value;
      // Stored in CnfData, so unlike Signature, changing the logo marks the configuration dirty.
      Changed("UserLogo");
    }
  }

  public BitmapImage Signature
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(_Signature);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      _Signature = value;
      OnPropertyChanged("Signature");
    }
  }

  public string HeadLine1
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.HeadLine1);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      CnfData.HeadLine1 = value;
      Changed("HeadLine1");
    }
  }

  public string HeadLine2
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.HeadLine2);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      CnfData.HeadLine2 = value;
      Changed("HeadLine2");
    }
  }

  public string PatientNameLabel
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.PatientNameLabel);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      CnfData.PatientNameLabel = value;
      Changed("PatientNameLabel");
    }
  }

  public string PatientNameLabel2
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.PatientNameLabel2);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      CnfData.PatientNameLabel2 = value;
      Changed("PatientNameLabel2");
    }
  }

  public string PatientNameContent
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      // Recomputed on every read from the current format and LanguageID. Having no setter, it is
      // refreshed only when PatientNameFormatString announces it.
      return(new PatientNameFormatter { LanguageID = LanguageID }.FormatPatientName(CnfData.PatientNameFormat));
    }
  }

  public string PatientNameContent2
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(new PatientNameFormatter { LanguageID = LanguageID }.FormatPatientName(CnfData.PatientNameFormat2));
    }
  }

  /// <summary>
  /// CmdDisplayMemberN and LabelN (N from 1 to 9) all delegate to slot N - 1, which is why the
  /// helpers take a zero-based index.
  /// </summary>
  public PatientMemberText CmdDisplayMember1
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(GetDisplayMember(0));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetDisplayMember(0, value);
    }
  }

  public string Label1
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      // Reads LabelText straight from the stored selection, so it reflects both SetLabel and the
      // caption written by SetDisplayMember.
      return(CnfData.ComboBoxSelections[0].LabelText);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetLabel(0, value);
    }
  }

  public PatientMemberText CmdDisplayMember2
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(GetDisplayMember(1));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetDisplayMember(1, value);
    }
  }

  public string Label2
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.ComboBoxSelections[1].LabelText);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetLabel(1, value);
    }
  }

  public PatientMemberText CmdDisplayMember3
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(GetDisplayMember(2));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetDisplayMember(2, value);
    }
  }

  public string Label3
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.ComboBoxSelections[2].LabelText);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetLabel(2, value);
    }
  }

  public PatientMemberText CmdDisplayMember4
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(GetDisplayMember(3));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetDisplayMember(3, value);
    }
  }

  public string Label4
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.ComboBoxSelections[3].LabelText);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetLabel(3, value);
    }
  }

  public PatientMemberText CmdDisplayMember5
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(GetDisplayMember(4));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetDisplayMember(4, value);
    }
  }

  public string Label5
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.ComboBoxSelections[4].LabelText);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetLabel(4, value);
    }
  }

  public PatientMemberText CmdDisplayMember6
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(GetDisplayMember(5));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetDisplayMember(5, value);
    }
  }

  public string Label6
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.ComboBoxSelections[5].LabelText);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetLabel(5, value);
    }
  }

  public PatientMemberText CmdDisplayMember7
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(GetDisplayMember(6));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetDisplayMember(6, value);
    }
  }

  public string Label7
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.ComboBoxSelections[6].LabelText);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetLabel(6, value);
    }
  }

  public PatientMemberText CmdDisplayMember8
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(GetDisplayMember(7));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetDisplayMember(7, value);
    }
  }

  public string Label8
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.ComboBoxSelections[7].LabelText);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetLabel(7, value);
    }
  }

  [MethodImpl (MethodImplOptions.NoInlining)]
  private void TrimCnfData()
  {
    // Headlines use their own limit. The patient-name labels and every combobox label share
    // MaxLabelLength. For example, with a limit of 5, "Hearing" becomes "Heari".
    if (_MaxLabelHeadLine > 0)
    {
      CnfData.HeadLine1 = Trim(CnfData.HeadLine1, _MaxLabelHeadLine);
      CnfData.HeadLine2 = Trim(CnfData.HeadLine2, _MaxLabelHeadLine);
    }
    if (_MaxLabelLength > 0)
    {
      CnfData.PatientNameLabel = Trim(CnfData.PatientNameLabel, _MaxLabelLength);
      CnfData.PatientNameLabel2 = Trim(CnfData.PatientNameLabel2, _MaxLabelLength);
      foreach (PrintConfigurationComboBoxSelection selection in CnfData.ComboBoxSelections)
        selection.LabelText = Trim(selection.LabelText, _MaxLabelLength);
    }
  }

  private static string Trim(string text, int maxLength)
  {
    // A null text passes through unchanged, as does a text no longer than the limit; only a longer
    // one is cut to its first maxLength characters.
    return(text != null && text.Length > maxLength ? text.Substring(0, maxLength) : text);
  }

  public PatientMemberText CmdDisplayMember9
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(GetDisplayMember(8));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetDisplayMember(8, value);
    }
  }

  public string Label9
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.ComboBoxSelections[8].LabelText);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      SetLabel(8, value);
    }
  }

  public List<PatientMemberText> PossibleComboSelections
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      // Returns the same list instance on every read, so the items a selector binds to stay the
      // ones GetDisplayMember returns.
      return(_possibleComboSelections);
    }
  }

  public string[] PossiblePatientNameFormatStrings
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(_possiblePatientNameFormatStrings);
    }
  }

  public PatientNameFormat PatientNameFormat
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.PatientNameFormat);
    }
  }

  public string PatientNameFormatString
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.PatientNameFormat.ToString(LanguageID));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      // Text that matches no offered format leaves the format unchanged, but Changed still marks
      // the configuration dirty. The format and its preview text are announced so bound displays
      // refresh.
      CnfData.PatientNameFormat = FindFormat(value) ?? CnfData.PatientNameFormat;
      Changed("PatientNameFormatString");
      OnPropertyChanged("PatientNameFormat");
      OnPropertyChanged("PatientNameContent");
    }
  }

  public PatientNameFormat PatientNameFormat2
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.PatientNameFormat2);
    }
  }

  public string PatientNameFormatString2
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.PatientNameFormat2.ToString(LanguageID));
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      // Works like PatientNameFormatString but for the second format and its preview text.
      CnfData.PatientNameFormat2 = FindFormat(value) ?? CnfData.PatientNameFormat2;
      Changed("PatientNameFormatString2");
      OnPropertyChanged("PatientNameFormat2");
      OnPropertyChanged("PatientNameContent2");
    }
  }

  public bool IncludeFooterOnAdditionalPages
{
    [MethodImpl (MethodImplOptions.NoInlining)]
    get
    {
      return(CnfData.IncludeFooterOnAdditionalPages);
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    set
    {
      CnfData.IncludeFooterOnAdditionalPages = value;
      Changed("IncludeFooterOnAdditionalPages");
    }
  }

  /// <summary>
  /// The offered format shown as the text; null for another text.
  /// </summary>
  private PatientNameFormat FindFormat(string formatString)
  {
    // Compares each format rendered with LanguageID against the given text. If two formats render
    // the same, the first one wins.
    return(PatientNameFormat.Formats.FirstOrDefault(f => f.ToString(LanguageID) == formatString));
  }

  /// <summary>
  /// Wraps PatientNameFormat.ToString with a LanguageID; the preview getters create a new one on
  /// each read.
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
      return(format.ToString(LanguageID));
    }
  }
}
  #endregion
}
