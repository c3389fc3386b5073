/*
 * Modal dialog window that asks the user to pick an option, opened through one of two static
 * ShowDialog overloads. Its texts, title and language id are dependency properties registered once
 * in the static constructor. The four IsXChecked flags hold the user's choice and are read after
 * the window closes. OnOkClicked turns those flags into a MessageBoxResult and sets DialogResult
 * to true, which ends the modal loop. The string overload ignores that result, reads the flags
 * directly and ranks them edit, then copy, then new.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

using Privevex.Noah.ExternalComponents;

namespace Privevex.Noah.InternalComponents
{
	/// <summary>
	/// Interaction logic for ReadOnlyModeDialogWindow
	/// </summary>
	public partial class ReadOnlyModeDialogWindow : Window
	{
		#region Properties

		#region DependencyProeprty

		/// <summary>
		/// Each field is assigned in the static constructor, and each matching CLR property below
		/// only forwards to GetValue/SetValue, so defaults and change behaviour come from the
		/// metadata given there.
		/// </summary>
		public static readonly DependencyProperty IsEditCheckedProperty;
		public static readonly DependencyProperty IsCopyCheckedProperty;
		public static readonly DependencyProperty IsNewCheckedProperty;
		public static readonly DependencyProperty IsCancelCheckedProperty;
		public static readonly DependencyProperty TitleProperty;
		public static readonly DependencyProperty LanguageIDProperty;
		public static readonly DependencyProperty ReadOnlyConfirmationCancelProperty;
		public static readonly DependencyProperty ReadOnlyConfirmationDescriptionProperty;
		public static readonly DependencyProperty ReadOnlyConfirmationOptionCopyProperty;
		public static readonly DependencyProperty ReadOnlyConfirmationOptionCopyToolTipProperty;
		public static readonly DependencyProperty ReadOnlyConfirmationOptionEditProperty;
		public static readonly DependencyProperty ReadOnlyConfirmationOptionEditToolTipProperty;
		public static readonly DependencyProperty ReadOnlyConfirmationOptionNewProperty;
		public static readonly DependencyProperty ReadOnlyConfirmationOptionNewToolTipProperty;
		public static readonly DependencyProperty ReadOnlyModeProperty;
		public static readonly DependencyProperty ReadOnlyModeDescriptionProperty;
		public static readonly DependencyProperty ReadOnlyModeOptionCancelProperty;
		public static readonly DependencyProperty ReadOnlyModeOptionNoProperty;
		public static readonly DependencyProperty ReadOnlyModeOptionYesProperty;

		#endregion  DependencyProeprty

		/// <summary>
		/// Stays default(MessageBoxResult), which is None, unless OnOkClicked runs, so a window
		/// closed any other way makes ShowDialog(int) return None.
		/// </summary>
		private MessageBoxResult _result; //Containts the result for this return.

		#region ReadWrite, ReadOnly

		/// <summary>
		/// *プロパティ*
		/// 
		/// Containts the result for this return.
		/// 
		/// </summary>
		public MessageBoxResult MessageBoxResult
		{
			get { return _result; }
			// Only this class sets the result; callers read it after the modal loop has ended.
			private set { _result = value; }
		}

		/// <summary>
		/// The choice flags default to false. If more than one is true, ShowDialog(string…) ranks
		/// edit over copy over new, while OnOkClicked ranks edit over the copy/new pair.
		/// </summary>
		public bool IsEditChecked
		{
			get { return (bool)GetValue(IsEditCheckedProperty); }
			set { SetValue(IsEditCheckedProperty, value); }
		}

		public bool IsCopyChecked
		{
			get { return (bool)GetValue(IsCopyCheckedProperty); }
			set { SetValue(IsCopyCheckedProperty, value); }
		}

		public bool IsNewChecked
		{
			get { return (bool)GetValue(IsNewCheckedProperty); }
			set { SetValue(IsNewCheckedProperty, value); }
		}

		public bool IsCancelChecked
		{
			get { return (bool)GetValue(IsCancelCheckedProperty); }
			set { SetValue(IsCancelCheckedProperty, value); }
		}

		/// <summary>
		/// Hides Window.Title. Assignments through a ReadOnlyModeDialogWindow reference go to the
		/// separately registered TitleProperty, while code holding a plain Window reference reads
		/// and writes the base window title instead.
		/// </summary>
		public new string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public int LanguageID
		{
			get { return (int)GetValue(LanguageIDProperty); }
			set { SetValue(LanguageIDProperty, value); }
		}

		public string ReadOnlyConfirmationCancel
		{
			get { return (string)GetValue(ReadOnlyConfirmationCancelProperty); }
			set { SetValue(ReadOnlyConfirmationCancelProperty, value); }
		}

		public string ReadOnlyConfirmationDescription
		{
			get { return (string)GetValue(ReadOnlyConfirmationDescriptionProperty); }
			set { SetValue(ReadOnlyConfirmationDescriptionProperty, value); }
		}

		public string ReadOnlyConfirmationOptionCopy
		{
			get { return (string)GetValue(ReadOnlyConfirmationOptionCopyProperty); }
			set { SetValue(ReadOnlyConfirmationOptionCopyProperty, value); }
		}

		public string ReadOnlyConfirmationOptionCopyToolTip
		{
			get { return (string)GetValue(ReadOnlyConfirmationOptionCopyToolTipProperty); }
			set { SetValue(ReadOnlyConfirmationOptionCopyToolTipProperty, value); }
		}

		public string ReadOnlyConfirmationOptionEdit
		{
			get { return (string)GetValue(ReadOnlyConfirmationOptionEditProperty); }
			set { SetValue(ReadOnlyConfirmationOptionEditProperty, value); }
		}

		public string ReadOnlyConfirmationOptionEditToolTip
		{
			get { return (string)GetValue(ReadOnlyConfirmationOptionEditToolTipProperty); }
			set { SetValue(ReadOnlyConfirmationOptionEditToolTipProperty, value); }
		}

		public string ReadOnlyConfirmationOptionNew
		{
			get { return (string)GetValue(ReadOnlyConfirmationOptionNewProperty); }
			set { SetValue(ReadOnlyConfirmationOptionNewProperty, value); }
		}

		public string ReadOnlyConfirmationOptionNewToolTip
		{
			get { return (string)GetValue(ReadOnlyConfirmationOptionNewToolTipProperty); }
			set { SetValue(ReadOnlyConfirmationOptionNewToolTipProperty, value); }
		}

		/// <summary>
		/// Neither ShowDialog overload assigns the ReadOnlyMode* texts, so unless something else
		/// sets them they keep their string.Empty default.
		/// </summary>
		public string ReadOnlyMode
		{
			get { return (string)GetValue(ReadOnlyModeProperty); }
			set { SetValue(ReadOnlyModeProperty, value); }
		}

		public string ReadOnlyModeDescription
		{
			get { return (string)GetValue(ReadOnlyModeDescriptionProperty); }
			set { SetValue(ReadOnlyModeDescriptionProperty, value); }
		}

		public string ReadOnlyModeOptionCancel
		{
			get { return (string)GetValue(ReadOnlyModeOptionCancelProperty); }
			set { SetValue(ReadOnlyModeOptionCancelProperty, value); }
		}

		public string ReadOnlyModeOptionNo
		{
			get { return (string)GetValue(ReadOnlyModeOptionNoProperty); }
			set { SetValue(ReadOnlyModeOptionNoProperty, value); }
		}

		public string ReadOnlyModeOptionYes
		{
			get { return (string)GetValue(ReadOnlyModeOptionYesProperty); }
			set { SetValue(ReadOnlyModeOptionYesProperty, value); }
		}

		#endregion ReadWrite, ReadOnly

		#endregion Properties

		#region Constructor

		/// <summary>
		/// Runs once, before the first instance is built or a static member is used, so every
		/// DependencyProperty field is non-null by the time InitializeComponent or a property
		/// wrapper touches it. Registering the same name twice for this owner type would throw.
		/// </summary>
		static ReadOnlyModeDialogWindow()
		{
			// With every flag defaulting to false, a freshly opened dialog has no option selected,
			// and pressing OK at once falls through to the Cancel mapping.
			IsEditCheckedProperty = DependencyProperty.Register(nameof(IsEditChecked), typeof(bool), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(false));
			IsCopyCheckedProperty = DependencyProperty.Register(nameof(IsCopyChecked), typeof(bool), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(false));
			IsNewCheckedProperty = DependencyProperty.Register(nameof(IsNewChecked), typeof(bool), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(false));
			IsCancelCheckedProperty = DependencyProperty.Register(nameof(IsCancelChecked), typeof(bool), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(false));
			// Registered with this type as owner, so it is a property apart from
			// Window.TitleProperty; its empty default does not change the window's own caption.
			TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
			// Defaults to 0 and, unlike its neighbours, uses plain PropertyMetadata; both
			// overloads overwrite it before showing the window.
			LanguageIDProperty = DependencyProperty.Register(nameof(LanguageID), typeof(int), typeof(ReadOnlyModeDialogWindow), new PropertyMetadata(0));
			ReadOnlyConfirmationCancelProperty = DependencyProperty.Register(nameof(ReadOnlyConfirmationCancel), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
			ReadOnlyConfirmationDescriptionProperty = DependencyProperty.Register(nameof(ReadOnlyConfirmationDescription), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
			ReadOnlyConfirmationOptionCopyProperty = DependencyProperty.Register(nameof(ReadOnlyConfirmationOptionCopy), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
			ReadOnlyConfirmationOptionCopyToolTipProperty = DependencyProperty.Register(nameof(ReadOnlyConfirmationOptionCopyToolTip), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
			ReadOnlyConfirmationOptionEditProperty = DependencyProperty.Register(nameof(ReadOnlyConfirmationOptionEdit), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
			ReadOnlyConfirmationOptionEditToolTipProperty = DependencyProperty.Register(nameof(ReadOnlyConfirmationOptionEditToolTip), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
			ReadOnlyConfirmationOptionNewProperty = DependencyProperty.Register(nameof(ReadOnlyConfirmationOptionNew), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
			ReadOnlyConfirmationOptionNewToolTipProperty = DependencyProperty.Register(nameof(ReadOnlyConfirmationOptionNewToolTip), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
			ReadOnlyModeProperty = DependencyProperty.Register(nameof(ReadOnlyMode), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
			ReadOnlyModeDescriptionProperty = DependencyProperty.Register(nameof(ReadOnlyModeDescription), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
			ReadOnlyModeOptionCancelProperty = DependencyProperty.Register(nameof(ReadOnlyModeOptionCancel), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
			ReadOnlyModeOptionNoProperty = DependencyProperty.Register(nameof(ReadOnlyModeOptionNo), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
			ReadOnlyModeOptionYesProperty = DependencyProperty.Register(nameof(ReadOnlyModeOptionYes), typeof(string), typeof(ReadOnlyModeDialogWindow), new UIPropertyMetadata(string.Empty));
		}

		public ReadOnlyModeDialogWindow()
		{
			// Loads the markup half of this partial class; the dependency properties already exist
			// at this point because the static constructor has run.
			InitializeComponent();
		}

		#endregion Constructor

		#region Show

		/// <summary>
		/// Shows the read-only mode dialog and returns the chosen answer.
		/// </summary>
		public static MessageBoxResult ShowDialog(int languageID)
		{
			// Only LanguageID is set here, so every text property keeps its empty default.
			ReadOnlyModeDialogWindow dialog = new ReadOnlyModeDialogWindow();
			dialog.LanguageID = languageID;
			// Blocks until the window closes. The bool? it returns is ignored; the answer is
			// whatever OnOkClicked left in MessageBoxResult, or None if it never ran.
			dialog.ShowDialog();
			return dialog.MessageBoxResult;
		}

		/// <summary>
		/// Shows the read-only confirmation dialog.
		/// Returns 1 for edit, 2 for copy, 3 for new and 0 for cancel.
		/// </summary>
		public static int ShowDialog(string ReadOnlyConfirmationDescription, string ReadOnlyConfirmationOptionEdit, string ReadOnlyConfirmationOptionEditToolTip, string ReadOnlyConfirmationOptionCopy, string ReadOnlyConfirmationOptionCopyToolTip, string ReadOnlyConfirmationOptionNew, string ReadOnlyConfirmationOptionNewToolTip, string ReadOnlyConfirmationCancel, string title, int langaugeId)
		{
			ReadOnlyModeDialogWindow dialog = new ReadOnlyModeDialogWindow();
			// The parameter names match the properties, so on the right-hand side they mean the
			// arguments; the dialog. prefix is what targets the properties.
			dialog.ReadOnlyConfirmationDescription = ReadOnlyConfirmationDescription;
			dialog.ReadOnlyConfirmationOptionEdit = ReadOnlyConfirmationOptionEdit;
			dialog.ReadOnlyConfirmationOptionEditToolTip = ReadOnlyConfirmationOptionEditToolTip;
			dialog.ReadOnlyConfirmationOptionCopy = ReadOnlyConfirmationOptionCopy;
			dialog.ReadOnlyConfirmationOptionCopyToolTip = ReadOnlyConfirmationOptionCopyToolTip;
			dialog.ReadOnlyConfirmationOptionNew = ReadOnlyConfirmationOptionNew;
			dialog.ReadOnlyConfirmationOptionNewToolTip = ReadOnlyConfirmationOptionNewToolTip;
			dialog.ReadOnlyConfirmationCancel = ReadOnlyConfirmationCancel;
			// This assigns the hiding Title property rather than Window.Title, because dialog is
			// typed as ReadOnlyModeDialogWindow.
			dialog.Title = title;
			dialog.LanguageID = langaugeId;

			// Any close other than DialogResult = true, such as the window's close button, counts
			// as cancel and returns 0 whatever the flags hold.
			if (dialog.ShowDialog() != true)
			{
				return 0;
			}

			// The checks run in a fixed priority. With IsCopyChecked and IsNewChecked both true
			// the result is 2. With every flag false, as when OK is pressed with nothing chosen,
			// it falls through to 0, the same as cancel. IsCancelChecked is never read here.
			if (dialog.IsEditChecked)
			{
				return 1;
			}
			if (dialog.IsCopyChecked)
			{
				return 2;
			}
			if (dialog.IsNewChecked)
			{
				return 3;
			}
			return 0;
		}

		#endregion Show

		#region Event

		/// <summary>
		/// Maps the selection onto a three-way answer. Edit gives Yes, and copy or new both give
		/// No, so ShowDialog(int) cannot tell those two apart. Anything else, including
		/// IsCancelChecked alone, gives Cancel.
		/// </summary>
		private void OnOkClicked(object sender, RoutedEventArgs e)
		{
			if (IsEditChecked)
			{
				MessageBoxResult = MessageBoxResult.Yes;
			}
			else if (IsCopyChecked || IsNewChecked)
			{
				MessageBoxResult = MessageBoxResult.No;
			}
			else
			{
				MessageBoxResult = MessageBoxResult.Cancel;
			}
			// Setting DialogResult on a modally shown window closes it and makes ShowDialog return
			// true. This happens even for the Cancel mapping, so the string overload still reaches
			// its flag checks.
			DialogResult = true;
		}

		#endregion Event
	}
}
