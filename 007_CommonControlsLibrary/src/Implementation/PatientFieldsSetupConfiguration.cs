/*
 * Loads an XML list of patient demographic fields for a region, turns it into PatientField objects
 * and builds WPF input forms from it, bound to a BindablePatient. The constructor first asks the
 * server for the patient-numbering mode and then parses the XML. InitCollections uses that mode to
 * force the patient-number field into view, and it applies custom labels from the configuration
 * store. GetNormalViewFieldsUI and GetAdvancedViewFieldsUI filter and order the active fields;
 * GetUI lays them out two per four-column row, and FieldToTextBox picks the control for each
 * field. AddEditConfigData writes edited field settings back into the same XmlDocument and the app
 * permissions before saving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using Microsoft.Win32;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.Model;
using CommonControlsLibrary.Controls;
using CommonControlsLibrary.Model;
using CommonUtil;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using NoahSystemCS_SharedLib;
using log4net;
using log4net.Config;
using static log4net.l;
using System.Windows.Data;
using DatePickerControl = Privevex.Noah.InternalComponents.DatePickerControl;

namespace CommonControlsLibrary.Implementation
{
	public class PatientFieldsSetupConfiguration : ConfigurationBase
	{
		#region Constants


		#endregion

		#region Fields
		/// <summary>
		/// The current subscriber list of this event is handed to each CategoryControl when it is
		/// built. Because delegates are immutable, handlers added after the form is built are not
		/// seen by that control.
		/// </summary>
		public delegate void CategoryFieldsChanged(object sender);
		public event CategoryFieldsChanged CategoryFieldsChangedEvent;
		/// <summary>
		/// Handed to each PatientGroupControl in the same way, so subscribe before calling the UI
		/// builders.
		/// </summary>
		public delegate void GroupFieldsChanged(object sender);
		public event GroupFieldsChanged GroupFieldsChangedEvent;
		/// <summary>
		/// Data type key passed to the base configuration constructor.
		/// </summary>
		private const string DATA_TYPE = "PFS";

		/// <summary>
		/// Passed to the category and group controls when they are built, so it must be set before
		/// the UI builders are called.
		/// </summary>
		private int? _patientId;

		/// <summary>
		/// Node list returned by _doc.GetElementsByTagName. It is the list AddEditConfigData walks
		/// when writing edited values back into the document.
		/// </summary>
		private XmlNodeList _fieldNodes;
		private XmlDocument _doc;

		private ObservableCollection<PatientField> _patientFields;

		/// <summary>
		/// Passed to the category and group controls when they are built, like _patientId.
		/// </summary>
		private bool _isEdit;

		/// <summary>
		/// Holds only the most recently built gender border. rbIsChecked clears the brush on this
		/// one, so with two forms built only the later one is affected.
		/// </summary>
		private Border _genderBorder;
		private Border _activePatientBorder;

		private bool _isImageChanged;

		/// <summary>
		/// One Image instance shared by every Image field built, by the file dialog handler and by
		/// the remove handler, so all of them update the same thumbnail.
		/// </summary>
		private Image _imageToBind = new Image();

		/// <summary>
		/// Receives the compressed full image chosen in the file dialog, while _imageToBind only
		/// shows a thumbnail. Callers read it together with IsImageChanged.
		/// </summary>
		private Image _imageToSave;

		private bool _isAutomaticNumbering;

		private BusinessAPI _businessApi;
		private BindableUserRights _noahUserRights;

		#endregion

		#region Properties

		public int? PatientId
		{
			get
			{
				return _patientId;
			}
			set
			{
				_patientId = value;
			}
		}

		public bool IsEdit
		{
			get
			{
				return _isEdit;
			}
			set
			{
				_isEdit = value;
			}
		}

		public ObservableCollection<PatientField> PatientFields
		{
			get
			{
				return _patientFields;
			}
		}

		public bool IsImageChanged
		{
			get
			{
				return _isImageChanged;
			}
			set
			{
				_isImageChanged = value;
			}
		}

		public Image ImageToSave
		{
			get
			{
				return _imageToSave;
			}
			set
			{
				_imageToSave = value;
			}
		}

		/// <summary>
		/// Must be assigned before an Image field marked required is built or an image is picked,
		/// because both paths set ImageBackgroundColor on it without a null check.
		/// </summary>
		public ButtonBackground ObjButtonBackground
		{
			get;
			set;
		}
		#endregion

		#region Constructor

		public PatientFieldsSetupConfiguration(BusinessAPI businessServer, byte[] configData, BindableUserRights noahUserRights)
			: base(businessServer, DATA_TYPE, 0, businessServer.RegionID)
		{
			try
			{
				_noahUserRights = noahUserRights;

				// When no data is passed in, the region's built-in default XML string is handed to
				// the base GetConfigDataByCountry.
				byte[] patientFieldsSetupConfigArray = configData ?? GetConfigDataByCountry(GetDefaultConfigDataByCountry(businessServer.RegionID));
				_businessApi = businessServer;

				// With no configuration the constructor returns early, leaving _patientFields,
				// _doc and ImageToSave unset.
				if (patientFieldsSetupConfigArray == null)
				{
					return;
				}

				// Must run before InitCollections, which reads _isAutomaticNumbering. The server
				// puts its result in the command argument it receives by reference, and that
				// result is unboxed here; anything other than a bool throws InvalidCastException.
				_isAutomaticNumbering = (bool)DatabaseCommandHandler(new Noah4SystemCommand
				{
					Command = Noah4SystemCommandEnum.GetPatientNumbering
				}, businessServer);

				InitCollections(patientFieldsSetupConfigArray);
				ImageToSave = new Image();
			}
			catch (Exception ex)
			{
				log.Error("CommonControlsLibrary.Implementation.PatientFieldsSetupConfiguration.ctor() " + ex);
				throw;
			}
		}
		#endregion

		#region private methods


		/// <summary>
		/// Sends a command through HandleNoahDataWrapper and returns whatever the server left in
		/// the by-ref variable. That may be a different object than the command sent in, and
		/// callers cast it to the type they expect. It throws ApplicationException when no
		/// BusinessAPI is given.
		/// </summary>
		private object DatabaseCommandHandler(object cmd, BusinessAPI businessServer)
		{
			if (businessServer != null)
			{
				object cmd0 = cmd;
				businessServer.HandleNoahDataWrapper(ref cmd0);
				return cmd0;
			}

			throw new ApplicationException("BusinessAPI object not set in PatientManager");
		}

		/// <summary>
		/// Maps a region ID to one of the DefaultConfigurationData default strings. Any ID not
		/// listed falls back to the United States default, so the result is never the initial empty
		/// string.
		/// </summary>
		private string GetDefaultConfigDataByCountry(int countryID)
		{
			string res = "";

			switch (countryID)
			{
				case 3081: res = DefaultConfigurationData.PatientFieldsSetupDefaultAustralia; break;
				case 1046: res = DefaultConfigurationData.PatientFieldsSetupDefaultBrazil; break;
				case 4105: res = DefaultConfigurationData.PatientFieldsSetupDefaultCanada; break;
				case 2052: res = DefaultConfigurationData.PatientFieldsSetupDefaultChina; break;
				case 1030: res = DefaultConfigurationData.PatientFieldsSetupDefaultDenmark; break;
				case 1035: res = DefaultConfigurationData.PatientFieldsSetupDefaultFinland; break;
				case 1036: res = DefaultConfigurationData.PatientFieldsSetupDefaultFrance; break;
				case 1031: res = DefaultConfigurationData.PatientFieldsSetupDefaultGermany; break;
				case 1038: res = DefaultConfigurationData.PatientFieldsSetupDefaultHungary; break;
				case 1040: res = DefaultConfigurationData.PatientFieldsSetupDefaultItaly; break;
				case 1041: res = DefaultConfigurationData.PatientFieldsSetupDefaultJapan; break;
				case 1042: res = DefaultConfigurationData.PatientFieldsSetupDefaultKorea; break;
				case 1043: res = DefaultConfigurationData.PatientFieldsSetupDefaultNetherlands; break;
				case 5129: res = DefaultConfigurationData.PatientFieldsSetupDefaultNewZealand; break;
				case 1044: res = DefaultConfigurationData.PatientFieldsSetupDefaultNorway; break;
				case 1045: res = DefaultConfigurationData.PatientFieldsSetupDefaultPoland; break;
				case 2070: res = DefaultConfigurationData.PatientFieldsSetupDefaultPortugal; break;
				case 1049: res = DefaultConfigurationData.PatientFieldsSetupDefaultRussia; break;
				case 1051: res = DefaultConfigurationData.PatientFieldsSetupDefaultSlovakia; break;
				case 1034: res = DefaultConfigurationData.PatientFieldsSetupDefaultSpain; break;
				case 1053: res = DefaultConfigurationData.PatientFieldsSetupDefaultSweden; break;
				case 4108: res = DefaultConfigurationData.PatientFieldsSetupDefaultSwitzerland; break;
				case 1028: res = DefaultConfigurationData.PatientFieldsSetupDefaultTaiwan; break;
				case 1055: res = DefaultConfigurationData.PatientFieldsSetupDefaultTurkey; break;
				case 2057: res = DefaultConfigurationData.PatientFieldsSetupDefaultUnitedKingdom; break;
				default: res = DefaultConfigurationData.PatientFieldsSetupDefaultUnitedStates; break;
			}

			return res;
		}

		private List<PatientField> GetNormalViewFields()
		{
			try
			{
				// Keeps active fields with a nonzero NormalView and sorts them ascending by that
				// value. OrderBy is stable, so fields with equal positions keep their XML order.
				// Inactive fields are hidden even if they have a position.
				return _patientFields.Where(field => field.NormalView != 0 && field.IsActive)
				   .OrderBy(field => field.NormalView).Select(m => m).ToList();
			}
			catch (Exception ex)
			{
				log.Error("CommonControlsLibrary.Implementation.PatientFieldsSetupConfiguration.GetNormalViewFields() " + ex);
				throw;
			}
		}

		private List<PatientField> GetAdvancedViewFields()
		{
			try
			{
				// Same rule as the normal view, using the AdvancedView position.
				return _patientFields.Where(field => field.AdvancedView != 0 && field.IsActive)
				   .OrderBy(field => field.AdvancedView).Select(m => m).ToList();
			}
			catch (Exception ex)
			{
				log.Error("CommonControlsLibrary.Implementation.PatientFieldsSetupConfiguration.GetAdvancedViewFields() " + ex);
				throw;
			}
		}

		/// <summary>
		/// Rebuilds the field list from scratch. Callers that kept the old PatientFields collection
		/// keep the stale one.
		/// </summary>
		private void InitCollections(byte[] byteArray)
		{
			_patientFields = new ObservableCollection<PatientField>();
			_doc = ObjectConverter.GetXmlDocument(byteArray);
			_fieldNodes = _doc.GetElementsByTagName("Field");
			// A document with no Field elements leaves an empty collection, but _doc is still
			// replaced.
			if (_fieldNodes.Count == 0)
			{
				return;
			}

			foreach (XmlNode node in _fieldNodes)
			{
				var patientFieldTmp = new PatientField();
				// Attributes are read in document order. The TranslatedName case ignores the
				// attribute's value and looks up a resource keyed by the ID already read, so ID
				// must come before TranslatedName in each element.
				foreach (XmlAttribute attribute in node.Attributes)
					switch (attribute.Name)
					{
						case "ID":
							patientFieldTmp.ID = attribute.Value;
							break;
						case "TranslatedName":
							patientFieldTmp.TranslatedName = DefaultConfigurationData.GetResourceByName("PatientDataRes:field" + patientFieldTmp.ID);
							break;
						case "Active":
							// Convert.ToBoolean accepts "true" or "false" in any case and throws
							// FormatException on other text. Convert.ToInt32 below also throws on
							// non-numeric text.
							patientFieldTmp.IsActive = Convert.ToBoolean(attribute.Value);
							break;
						case "Required":
							patientFieldTmp.IsRequired = Convert.ToBoolean(attribute.Value);
							break;
						case "NormalView":
							patientFieldTmp.NormalView = Convert.ToInt32(attribute.Value);
							break;
						case "AdvancedView":
							patientFieldTmp.AdvancedView = Convert.ToInt32(attribute.Value);
							break;
						case "Customizable":
							patientFieldTmp.IsCustomizable = Convert.ToBoolean(attribute.Value);
							break;
						default:
							break;
					}

				_patientFields.Add(patientFieldTmp);
			}
			foreach (PatientField patientField in _patientFields)
			{
				// When numbers are entered by hand and PatientNo has no normal-view slot, it
				// becomes required and is appended after the highest NormalView of all fields,
				// inactive ones included. For example, a maximum of 12 gives PatientNo position
				// 13. Its advanced-view slot is cleared.
				if (patientField.ID == "PatientNo" && !_isAutomaticNumbering && (patientField.NormalView == 0))
				{
					patientField.IsRequired = true;
					patientField.NormalView = _patientFields.Max(f => f.NormalView) + 1;
					patientField.AdvancedView = 0;
				}

				// Only customizable fields query the store, with one server round trip per such
				// field.
				if (!patientField.IsCustomizable)
				{
					continue;
				}

				// Custom labels are stored under the scope "CustomLabels_" followed by the field
				// ID.
				var cmd = new Noah4SystemCommand
				{
					Command = Noah4SystemCommandEnum.GetAllConfigurationDataByScope,
					Data = new Noah4ConfigurationDataByPropertyValue { Scope = "CustomLabels_" + patientField.ID }
				};

				var res = (Noah4ConfigurationDataByPropertyValue[])DatabaseCommandHandler(cmd, _businessApi);

				if (res == null)
				{
					continue;
				}

				// Any entry whose Property equals the field ID replaces the resource label. If
				// several match, the last one wins.
				foreach (Noah4ConfigurationDataByPropertyValue decp in res)
				{
					if (patientField.ID == decp.Property)
					{
						patientField.TranslatedName = decp.Value;
					}
				}
			}
		}

		/// <summary>
		/// Lays fields out two per row in four-column grids: label and control in columns 0 and 1,
		/// then the next field in columns 2 and 3. Comments and Category take a row of their own,
		/// with the control spanning columns 1 to 3. Stepping back with i = i - 1 cancels half of
		/// the loop's +2 step. For example, [A, Comments, B, C] gives the rows [A], [Comments] and
		/// [B, C].
		/// </summary>
		private StackPanel GetUI(List<PatientField> listFields, BindablePatient bindablePatient)
		{
			var spPatientFields = new StackPanel();
			bool isSpan = false;
			bool isFirstGrid = true;
			for (int i = 0; i < listFields.Count; i = i + 2)
			{
				int next = i + 1;

				Grid uniformGrid = GetGrid();

				PatientField field = listFields[i];
				TextBlock textBlock = this.FieldToTextBlock(field.TranslatedName);
				Grid.SetColumn(textBlock, 0);

				// Only the first row gets the Loaded handler, so focus goes to the first field's
				// control.
				if (isFirstGrid)
				{
					uniformGrid.Loaded += new RoutedEventHandler(myGrid_Loaded);
					isFirstGrid = false;
				}

				if (field.ID == "Gender")
				{
					Border genderRadioButton = this.FieldToGenderRadioButton(field, bindablePatient);
					Grid.SetColumn(genderRadioButton, 1);
					uniformGrid.Children.Add(textBlock);
					uniformGrid.Children.Add(genderRadioButton);
				}
				else if (field.ID == "ActivePatient")
				{
					Border activePatientRadioButton = this.FieldToActivePatientRadioButton(field, bindablePatient);
					Grid.SetColumn(activePatientRadioButton, 1);
					uniformGrid.Children.Add(textBlock);
					uniformGrid.Children.Add(activePatientRadioButton);
				}
				else
				{
					Control textBox = this.FieldToTextBox(field, bindablePatient);
					Grid.SetColumn(textBox, 1);
					// Spanning three columns from column 1 fills the rest of the row, so no second
					// field can be placed beside it.
					if (field.ID == "Comments" || field.ID == "Category")
					{
						Grid.SetColumnSpan(textBox, 3);
						isSpan = true;
					}
					if (field.ID == "Category")
					{
						// The category label is blanked, but the TextBlock stays in the grid so
						// that the control remains child 1.
						textBlock.Text = string.Empty;
					}

					// The label is added before the control. myGrid_Loaded relies on this order
					// and focuses child 1.
					uniformGrid.Children.Add(textBlock);
					uniformGrid.Children.Add(textBox);
				}
				if (next < listFields.Count)
				{
					// After a spanning field, stepping back by one makes the next iteration start
					// at the very next field instead of skipping it.
					if (isSpan)
					{
						isSpan = false;
						if (field.ID == "Comments" || field.ID == "Category")
							i = i - 1;
					}
					else
					{
						PatientField fieldNext = listFields[next];
						// When the following field needs a full row, this row keeps only one field
						// and the loop restarts at that following field.
						if (fieldNext.ID == "Comments" || fieldNext.ID == "Category")
						{
							i = i - 1;
						}
						else if (fieldNext.ID == "Gender")
						{
							TextBlock genderTextBlock = this.FieldToTextBlock(fieldNext.TranslatedName);
							Grid.SetColumn(genderTextBlock, 2);
							Border genderRadioButton = this.FieldToGenderRadioButton(fieldNext, bindablePatient);
							Grid.SetColumn(genderRadioButton, 3);
							uniformGrid.Children.Add(genderTextBlock);
							uniformGrid.Children.Add(genderRadioButton);
						}

						else if (fieldNext.ID == "ActivePatient")
						{
							TextBlock activeTextBlock = this.FieldToTextBlock(fieldNext.TranslatedName);
							Grid.SetColumn(activeTextBlock, 2);
							Border activeRadioButton = this.FieldToActivePatientRadioButton(fieldNext, bindablePatient);
							Grid.SetColumn(activeRadioButton, 3);
							uniformGrid.Children.Add(activeTextBlock);
							uniformGrid.Children.Add(activeRadioButton);
						}
						else
						{
							TextBlock nextTextBlock = this.FieldToTextBlock(fieldNext.TranslatedName);
							Grid.SetColumn(nextTextBlock, 2);
							Control nextTextBox = this.FieldToTextBox(fieldNext, bindablePatient);
							Grid.SetColumn(nextTextBox, 3);
							uniformGrid.Children.Add(nextTextBlock);
							uniformGrid.Children.Add(nextTextBox);
						}
					}
				}
				spPatientFields.Children.Add(uniformGrid);
			}

			return spPatientFields;
		}

		/// <summary>
		/// Focuses the second child of the first row, which GetUI always adds as the first field's
		/// input control.
		/// </summary>
		private void myGrid_Loaded(object sender, RoutedEventArgs e)
		{
			Grid grid = sender as Grid;
			if (grid != null && grid.Children.Count >= 2)
			{
				grid.Children[1].Focus();
			}
		}


		/// <summary>
		/// Once either gender option is checked, the required-field highlight on the gender border
		/// is removed.
		/// </summary>
		private void rbIsChecked(object sender, RoutedEventArgs e)
		{
			if ((sender as RadioButton).GroupName == "PatientGender")
			{
				_genderBorder.BorderBrush = null;
			}
		}
		/// <summary>
		/// Builds a bordered pair of Male and Female radio buttons bound two-way to IsMale and
		/// IsFemale. A required field starts with the InvalidBorderBrush outline, and checking an
		/// option clears it.
		/// </summary>
		private Border FieldToGenderRadioButton(PatientField field, BindablePatient bindablePatient)
		{
			_genderBorder = new Border();
			_genderBorder.BorderThickness = new Thickness(1);

			if (field.IsRequired)
			{
				_genderBorder.BorderBrush = Application.Current.Resources["InvalidBorderBrush"] as Brush;
			}

			StackPanel spGender = new StackPanel { Orientation = Orientation.Horizontal };

			RadioButtonExtended rbMale = new RadioButtonExtended();
			rbMale.Content = this.FieldToTextBlock(DefaultConfigurationData.GetResourceByName("PatientDataRes:fieldMale"));
			rbMale.Margin = new Thickness(15, 0, 0, 0);
			rbMale.Style = Application.Current.Resources["NoahRadioButton"] as Style;
			rbMale.GroupName = "PatientGender";

			Binding male = GetBinding(bindablePatient, "IsMale");
			rbMale.SetBinding(RadioButtonExtended.IsCheckedRealProperty, male);
			rbMale.Checked += new RoutedEventHandler(rbIsChecked);

			RadioButtonExtended rbFemale = new RadioButtonExtended();
			rbFemale.Content = this.FieldToTextBlock(DefaultConfigurationData.GetResourceByName("PatientDataRes:fieldFemale"));
			rbFemale.Margin = new Thickness(15, 0, 0, 0);
			rbFemale.Style = Application.Current.Resources["NoahRadioButton"] as Style;
			rbFemale.GroupName = "PatientGender";

			Binding female = GetBinding(bindablePatient, "IsFemale");
			rbFemale.SetBinding(RadioButtonExtended.IsCheckedRealProperty, female);
			rbFemale.Checked += new RoutedEventHandler(rbIsChecked);

			spGender.Children.Add(rbMale);
			spGender.Children.Add(rbFemale);
			_genderBorder.Child = spGender;
			return _genderBorder;
		}

		/// <summary>
		/// Same layout as the gender pair, bound to IsActive and IsNotActive. It has no required
		/// outline and no Checked handler.
		/// </summary>
		private Border FieldToActivePatientRadioButton(PatientField field, BindablePatient bindablePatient)
		{
			_activePatientBorder = new Border();
			_activePatientBorder.BorderThickness = new Thickness(1);

			StackPanel spGender = new StackPanel { Orientation = Orientation.Horizontal };

			RadioButtonExtended rbActive = new RadioButtonExtended();
			rbActive.Content = this.FieldToTextBlock(DefaultConfigurationData.GetResourceByName("PatientDataRes:fieldActive"));
			rbActive.Margin = new Thickness(15, 0, 0, 0);
			rbActive.Style = Application.Current.Resources["NoahRadioButton"] as Style;
			rbActive.GroupName = "ActivePatient";

			Binding active = GetBinding(bindablePatient, "IsActive");
			rbActive.SetBinding(RadioButtonExtended.IsCheckedRealProperty, active);

			RadioButtonExtended rbNotActive = new RadioButtonExtended();
			rbNotActive.Content = this.FieldToTextBlock(DefaultConfigurationData.GetResourceByName("PatientDataRes:fieldNotActive"));
			rbNotActive.Margin = new Thickness(15, 0, 0, 0);
			rbNotActive.Style = Application.Current.Resources["NoahRadioButton"] as Style;
			rbNotActive.GroupName = "ActivePatient";

			Binding notActive = GetBinding(bindablePatient, "IsNotActive");
			rbNotActive.SetBinding(RadioButtonExtended.IsCheckedRealProperty, notActive);

			spGender.Children.Add(rbActive);
			spGender.Children.Add(rbNotActive);
			_activePatientBorder.Child = spGender;
			return _activePatientBorder;
		}


		/// <summary>
		/// Four star-sized columns alternating label and control, with minimum widths of 190 and
		/// 210 pixels, so each row holds two label and control pairs.
		/// </summary>
		private Grid GetGrid()
		{
			var grid = new Grid()
			{
				HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Top,
				Margin = new System.Windows.Thickness(4, 0, 4, 10)
			};

			var col1 = new ColumnDefinition()
			{
				MinWidth = 190,
				Width = new GridLength(1, GridUnitType.Star)
			};
			var col2 = new ColumnDefinition()
			{
				MinWidth = 210,
				Width = new GridLength(1, GridUnitType.Star)
			};
			var col3 = new ColumnDefinition()
			{
				MinWidth = 190,
				Width = new GridLength(1, GridUnitType.Star)
			};
			var col4 = new ColumnDefinition()
			{
				MinWidth = 210,
				Width = new GridLength(1, GridUnitType.Star)
			};

			grid.ColumnDefinitions.Add(col1);
			grid.ColumnDefinitions.Add(col2);
			grid.ColumnDefinitions.Add(col3);
			grid.ColumnDefinitions.Add(col4);

			return grid;
		}

		/// <summary>
		/// Finds the date picker's PART_Popup in its template and switches the calendar inside it
		/// to decade view when it opens.
		/// </summary>
		private void DatePicker_CalendarOpened(object sender, RoutedEventArgs e)
		{
			DatePicker dp = sender as DatePicker;
			if (dp != null)
			{
				Popup popup = dp.Template.FindName("PART_Popup", dp) as Popup;
				if (popup != null)
				{
					if (popup.Child is Calendar)
					{
						((Calendar)popup.Child).DisplayMode = CalendarMode.Decade;
					}
				}
			}
		}
		/// <summary>
		/// Chooses the input control from the field ID and binds it two-way to the property of the
		/// same name on bindablePatient. IDs not handled by a special branch become a TextBox whose
		/// length is set by GetLength.
		/// </summary>
		private Control FieldToTextBox(PatientField field, BindablePatient bindablePatient)
		{
			Control textBox;
			Binding binding = GetBinding(bindablePatient, field.ID);

			if (field.ID == "BirthDate")
			{
				var dp = new DatePickerControl();
				dp.CalendarOpened += new RoutedEventHandler(DatePicker_CalendarOpened);
				dp.SelectedDateFormat = DatePickerFormat.Short;
				// The calendar opens on today's date minus 50 years. If the binding cannot resolve
				// its path, the fallback is today's date.
				dp.DisplayDate = DateTime.Today.AddYears(-50);
				binding.FallbackValue = DateTime.Today;
				dp.SetBinding(DatePicker.SelectedDateProperty, binding);
				if (field.IsRequired)
				{
					dp.Style = Application.Current.Resources["RequiredValidationTextBoxesTemplate"] as Style;
				}
				else
				{
					dp.Style = Application.Current.Resources["TextBoxesTemplate"] as Style;
				}
				textBox = dp;
			}
			else if (field.ID == "PatientNo")
			{
				textBox = new TextBox { Name = field.ID, MaxLength = 20 };
				// The patient number can be edited and is required only when automatic numbering
				// is off. Setting IsRequired here changes the shared PatientField, so
				// GetRequiredFields and AddEditConfigData see the new value once the form is
				// built.
				bool isEnabled = !bindablePatient.IsAutomaticNumbering;
				textBox.IsEnabled = isEnabled;
				field.IsRequired = isEnabled;
				textBox.SetBinding(TextBox.TextProperty, binding);
				if (field.IsRequired)
				{
					textBox.Style = Application.Current.Resources["RequiredValidationTextBoxesTemplate"] as Style;
				}
				else
				{
					textBox.Style = Application.Current.Resources["TextBoxesTemplate"] as Style;
				}
			}
			else if (field.ID == "Comments")
			{
				textBox = new TextBox { Name = field.ID };
				((TextBox)textBox).ContextMenu = null;
				textBox.SetBinding(TextBox.TextProperty, binding);
				if (field.IsRequired)
				{
					textBox.Style = Application.Current.Resources["RequiredValidationCommentTextBoxesTemplate"] as Style;
				}
				else
				{
					textBox.Style = Application.Current.Resources["CommentTextBoxesTemplate"] as Style;
				}
			}
			else if (field.ID == "Category")
			{
				// The read-only flag comes from the SetupClientDemographicData right's visibility
				// and is passed to the control together with the event's current subscribers.
				bool isReadOnly = _noahUserRights.SetupClientDemographicData == Visibility.Visible;
				var categoryControl = new CategoryControl(_businessApi, _patientId, _isEdit, isReadOnly, CategoryFieldsChangedEvent);
				if (field.IsRequired)
				{
					categoryControl.IsRequiredField = true;
				}
				else
				{
					categoryControl.IsRequiredField = false;
				}

				textBox = categoryControl;
				textBox.SetBinding(CategoryControl.CategoriesSelectedProperty, binding);
			}
			else if (field.ID == "PatientGroup")
			{
				bool isReadOnly = _noahUserRights.SetupClientDemographicData == Visibility.Visible;
				var patientGroupControl = new PatientGroupControl(_businessApi, _patientId, _isEdit, isReadOnly, GroupFieldsChangedEvent);
				if (field.IsRequired)
				{
					patientGroupControl.IsRequiredField = true;
				}
				else
				{
					patientGroupControl.IsRequiredField = false;
				}

				textBox = patientGroupControl;
				textBox.SetBinding(PatientGroupControl.GroupsSelectedProperty, binding);
			}
			else if (field.ID == "Image")
			{
				// Every Image field reuses the same _imageToBind. The placeholder icon is set
				// after the binding and is what shows until a picture is chosen.
				_imageToBind.Name = field.ID;

				_imageToBind.SetBinding(Image.SourceProperty, binding);

				_imageToBind.Source = new BitmapImage(new Uri("pack://application:,,,/BusinessSystemExternalControlsLibrary;Component/Icons/no_image.png"));
				_imageToBind.Width = 130;

				var button = new Button()
				{
					Command  = new DelegateCommand<object>(OnImageOpenCommand, false),
					Content  = _imageToBind,
					HorizontalAlignment = HorizontalAlignment.Left,
					Margin = new Thickness(15, 0, 0, 0),
					Style = Application.Current.Resources["ImageButtonStyle"] as Style,
				};

				var changeImage = new MenuItem();
				changeImage.Header = DefaultConfigurationData.GetResourceByName("MiscRes:tbChangeImage");
				// "Change image" opens the same file dialog as clicking the button.
				changeImage.Click += delegate(Object sender, RoutedEventArgs args)
				{
					OnImageOpenCommand(null);
				};

				var removeImage = new MenuItem();
				removeImage.Header = DefaultConfigurationData.GetResourceByName("MiscRes:tbRemoveImage");
				removeImage.Click += OnMenuRemoveImageCommand;

				var contextMenubutton = new ContextMenu();
				contextMenubutton.Style = Application.Current.Resources["ModuleBarButtonsContextMenuStyle"] as Style;

				contextMenubutton.Items.Add(changeImage);
				contextMenubutton.Items.Add(removeImage);

				button.ContextMenu = contextMenubutton;

				textBox = button;
				if (field.IsRequired)
				{
					// Requires ObjButtonBackground to be set. Its brush is bound to the button
					// background so OnImageOpenCommand can change it later.
					ObjButtonBackground.ImageBackgroundColor = new SolidColorBrush(Colors.Transparent);
					var binding2 = new Binding("ImageBackgroundColor")
					{
						Source = ObjButtonBackground
					};
					button.SetBinding(Button.BackgroundProperty, binding2);
				}
				else
				{
					_imageToBind.Style = Application.Current.Resources["ImageTemplate"] as Style;
				}
			}
			else
			{
				int length = GetLength(field.ID);

				// GetLength returns 0 for unlisted IDs, and a TextBox MaxLength of 0 means no
				// limit.
				textBox = new TextBox { Name = field.ID, MaxLength = length };

				SetFieldToReadOnly(ref textBox, field);

				textBox.SetBinding(TextBox.TextProperty, binding);

				if (field.IsRequired)
				{
					textBox.Style = Application.Current.Resources["RequiredValidationTextBoxesTemplate"] as Style;
				}
				else
				{
					textBox.Style = Application.Current.Resources["TextBoxesTemplate"] as Style;
				}
			}

			textBox.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;

			return textBox;


		}


		/// <summary>
		/// After OK is confirmed, the thumbnail is reset to the placeholder. For a current patient,
		/// PutPatientData is then sent with data type 1 and null data. IsImageChanged and
		/// ImageToSave are left as they are.
		/// </summary>
		private void OnMenuRemoveImageCommand(Object sender, RoutedEventArgs e)
		{
			try
			{
				string messageBoxTitle = DefaultConfigurationData.GetResourceByName("MiscRes:tbRemoveImage");

				if (CustomMessageBox.Show(DefaultConfigurationData.GetResourceByName("MiscRes:tbConfirmRemoveImage"), messageBoxTitle,
										  MessageBoxButton.OKCancel, MessageBoxImage.None) == MessageBoxResult.OK)
				{
					_imageToBind.Source = new BitmapImage(new Uri("pack://application:,,,/BusinessSystemExternalControlsLibrary;Component/Icons/no_image.png"));

					var patient = _businessApi.CurrentPatient;

					if (patient == null)
					{
						return;
					}

					byte[] oldData = null;
					int oldDataType = 1;
					var wrapper = new Noah4SystemCommand
					{
						Command = Noah4SystemCommandEnum.PutPatientData,
						Data = new Noah4PatientData
						{
							PatientID = patient.Id,
							DataType = oldDataType,
							Data = oldData,
						}
					};

					DatabaseCommandHandler(wrapper, _businessApi);
				}
			}
			catch (Exception ex)
			{
				log.Error("CommonControlsLibrary.Implementation.PatientFieldsSetupConfiguration.OnMenuRemoveImageCommand() " + ex);
				throw;
			}
		}

		/// <summary>
		/// Opens a single-file picker for image types. On OK the file is read again, the compressed
		/// image goes to ImageToSave and a thumbnail to the shared Image. IsImageChanged is set for
		/// the caller, and the button background is made transparent.
		/// </summary>
		private void OnImageOpenCommand(object obj)
		{
			var dlg = new OpenFileDialog();
			dlg.CheckFileExists = true;
			dlg.CheckPathExists = true;
			dlg.Filter = "*.bmp;*.gif;*.ico;*.jpg;*.png;*.tif;*.tiff|*.bmp;*.gif;*.ico;*.jpg;*.png;*.tif;*.tiff";
			dlg.Multiselect = false;
			dlg.ReadOnlyChecked = true;
			dlg.ShowReadOnly = false;
			// dlg_FileOk checks the chosen file before the dialog closes.
			dlg.FileOk += new System.ComponentModel.CancelEventHandler(dlg_FileOk);

			bool? res = dlg.ShowDialog();

			if (res == true)
			{
				var stream = ImageUtility.GetMemoryStreem(dlg.FileName);
				if (stream != null)
				{
					ImageToSave.Source = ImageUtility.GetCompressedImage(stream);
					_imageToBind.Source = ImageUtility.GetThumbnail(stream);

					IsImageChanged = true;
					ObjButtonBackground.ImageBackgroundColor = new SolidColorBrush(Colors.Transparent);
				}
			}
		}

		/// <summary>
		/// Checks the chosen file by running the same compress and thumbnail steps used after OK.
		/// Any exception cancels the FileOk, so the dialog stays open and an unreadable file never
		/// reaches OnImageOpenCommand.
		/// </summary>
		private void dlg_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			var fileDialog = sender as OpenFileDialog;
			if (fileDialog != null)
			{
				try
				{
					var stream = ImageUtility.GetMemoryStreem(fileDialog.FileName);
					ImageUtility.GetCompressedImage(stream);
					ImageUtility.GetThumbnail(stream);
				}
				catch (Exception)
				{
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Maximum text length per field ID: 30 for names, addresses, phones and similar fields, 20
		/// for number-like fields, 50 for e-mail. Comments, blank IDs and unlisted IDs return 0.
		/// </summary>
		private int GetLength(string fieldID)
		{
			if (string.IsNullOrWhiteSpace(fieldID))
			{
				return 0;
			}
			int length = 0;

			switch (fieldID)
			{
				case "FirstName":
				case "LastName":
				case "MiddleName":
				case "Salutation":
				case "Title":
				case "Address1":
				case "Address2":
				case "Address3":
				case "Province":
				case "City":
				case "Country":
				case "HomeTelephone":
				case "WorkTelephone":
				case "MobileTelephone":
				case "Physician":
				case "Referral":
				case "Insurance1":
				case "Insurance2":
				case "Other1":
				case "Other2":
					length = 30;
					break;
				case "PatientNo":
				case "ZipCode":
				case "SSNumber":
					length = 20;
					break;
				case "EMail":
					length = 50;
					break;
				case "Comments":
					break;
			}

			return length;
		}

		/// <summary>
		/// Disables the control for system-managed IDs. Other IDs are left unchanged.
		/// </summary>
		private void SetFieldToReadOnly(ref Control control, PatientField field)
		{
			string fieldID = field.ID;

			switch (fieldID)
			{
				case "PatientGuid":
				case "PatientID":
				case "PatientNo":
				case "CreateDate":
				case "CreatedBy":
					control.IsEnabled = false;
					break;
			}
		}

		private TextBlock FieldToTextBlock(string field)
		{
			var textBlock = new TextBlock
			{
				Text = field,
				HorizontalAlignment = HorizontalAlignment.Right,
				Margin = new Thickness(0, 0, 3, 0)
			};
			textBlock.Style = Application.Current.Resources["TBNormalUseStyle"] as Style;
		   
			return textBlock;
		}

		/// <summary>
		/// Two-way binding to the named property that updates the patient on every change, not only
		/// when focus is lost.
		/// </summary>
		private Binding GetBinding(BindablePatient bindablePatient, string field)
		{
			return new Binding
			{
				Source = bindablePatient,
				Path = new PropertyPath(field),
				Mode = BindingMode.TwoWay,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			};
		}
		#endregion

		#region public methods


		/// <summary>
		/// Copies Active, Required and both view positions from each PatientField onto the XML node
		/// with the same ID. Each required flag is copied onto the matching app permission. The
		/// permissions are stored first, then the edited XML is saved. Labels and Customizable are
		/// not written back.
		/// </summary>
		public object AddEditConfigData()
		{
			try
			{
				var appPermissions = _businessApi.GetAppPermissions();
				foreach (var field in _patientFields)
				{
					foreach (XmlNode node in _fieldNodes)
					{
						// Every field is compared with every node. A node without an ID, Active,
						// Required or view attribute throws NullReferenceException here.
						if (node.Attributes["ID"].Value.Equals(field.ID))
						{
							node.Attributes["Active"].Value = field.IsActive.ToString();
							node.Attributes["Required"].Value = field.IsRequired.ToString();
							node.Attributes["NormalView"].Value = field.NormalView.ToString();
							node.Attributes["AdvancedView"].Value = field.AdvancedView.ToString();
							// SingleOrDefault throws InvalidOperationException if more than one
							// permission name matches a field.
							AppPermission ap = appPermissions.SingleOrDefault(x => this.PatientFieldNameEqualsAppPermissionName(field.ID, x.Name));
							if (ap != null)
							{
								ap.Required = field.IsRequired;
							}
						}
					}
				}
				_businessApi.PutAppPermissions(appPermissions);
				return this.SaveConfigData(this.GetDocAsXmlString());
			}
			catch (Exception ex)
			{
				log.Error("CommonControlsLibrary.Implementation.PatientFieldsSetupConfiguration.AddEditConfigData() " + ex);
				throw;
			}
		}

		/// <summary>
		/// Renames four field IDs to their permission names, then compares case-insensitively. For
		/// example, "ZipCode" against "ZIP" becomes "zip" against "zip", which is true.
		/// </summary>
		private bool PatientFieldNameEqualsAppPermissionName(string pf, string ap)
		{
			if (pf.Equals("ZipCode"))
			{
				pf = "Zip";
			}
			if (pf.Equals("HomeTelephone"))
			{
				pf = "HomePhone";
			}
			if (pf.Equals("WorkTelephone"))
			{
				pf = "WorkPhone";
			}
			if (pf.Equals("MobileTelephone"))
			{
				pf = "MobilePhone";
			}
			pf = pf.ToLower();
			ap = ap.ToLower();
			return pf.Equals(ap);
		}

		/// <summary>
		/// Returns the current document, including any values AddEditConfigData has already written
		/// into it.
		/// </summary>
		public string GetDocAsXmlString()
		{
			return _doc.OuterXml;
		}

		public StackPanel GetNormalViewFieldsUI(BindablePatient bindablePatient)
		{
			try
			{
				List<PatientField> listNormalViewFields = this.GetNormalViewFields();
				return this.GetUI(listNormalViewFields, bindablePatient);
			}
			catch (Exception ex)
			{
				log.Error("CommonControlsLibrary.Implementation.PatientFieldsSetupConfiguration.GetNormalViewFieldsUI() " + ex);
				throw;
			}
		}

		/// <summary>
		/// Gets all required fields.
		/// </summary>
		public List<PatientField> GetRequiredFields()
		{
			try
			{
				// IsRequired can be changed for PatientNo by InitCollections and FieldToTextBox,
				// so the result can differ before and after a form is built.
				return this.PatientFields.Where(field => field.IsRequired).ToList();
			}
			catch (Exception ex)
			{
				log.Error("CommonControlsLibrary.Implementation.PatientFieldsSetupConfiguration.GetRequiredFields() " + ex);
				throw;
			}
		}

		public StackPanel GetAdvancedViewFieldsUI(BindablePatient bindablePatient)
		{
			try
			{
				List<PatientField> listAdvancedViewFields = this.GetAdvancedViewFields();
				return this.GetUI(listAdvancedViewFields, bindablePatient);
			}
			catch (Exception ex)
			{
				log.Error("CommonControlsLibrary.Implementation.PatientFieldsSetupConfiguration.GetAdvancedViewFieldsUI() " + ex);
				throw;
			}
		}

		/// <summary>
		/// Reloads the base class default configuration into a new field list. Forms built earlier
		/// still hold the old PatientField objects. A null default leaves everything unchanged.
		/// </summary>
		public void GetDefaultSettings()
		{
			try
			{
				byte[] defaultConfig = this.GetDefaultConfigData();
				if (defaultConfig == null)
				{
					return;
				}

				this.InitCollections(defaultConfig);
			}
			catch (Exception ex)
			{
				log.Error("CommonControlsLibrary.Implementation.PatientFieldsSetupConfiguration.GetAdvancedViewFieldsUI() " + ex);
				throw;
			}
		}
		#endregion
	}
}
