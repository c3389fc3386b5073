/*
 * Modal dialog that holds a Description text and an EvaluationDate and ends in one of three
 * outcomes. The constructor builds three commands that wrap private handlers. Each handler sets
 * DiscardButtonPressed and then DialogResult, which closes the window. A caller tells OK (true)
 * apart from cancel and discard (both false) by the dialog result, then tells cancel from discard
 * by DiscardButtonPressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.CompilerServices;

using Privevex.Noah.ExternalComponents;

namespace Privevex.Noah.InternalComponents
{
	/// <summary>
	/// Interaction logic for SaveDescriptionWindow.xaml
	/// </summary>
	public partial class SaveDescriptionWindow : Window
	{
		#region Properties

		#region Command

		/// <summary>
		/// Each command field is set once in the constructor and exposed through a getter-only
		/// property that raises no change notification.
		/// </summary>
		private ICommand _okCommand;

		private ICommand _cancelButtonCommand;
		private ICommand _discardButtonCommand;

		#endregion Command

		#region DependencyProperty

		public static readonly DependencyProperty LanguageIDProperty;
		public static readonly DependencyProperty DescriptionProperty;
		public static readonly DependencyProperty EvaluationDateProperty;
		public static readonly DependencyProperty CancelButtonTextProperty;
		public static readonly DependencyProperty DiscardButtonTextProperty;
		public static readonly DependencyProperty DiscardButtonPressedProperty;

		#endregion DependencyProperty

		public ICommand OkCommand { get {  return _okCommand; } }
		public ICommand CancelCommand { get { return _cancelButtonCommand; } }
		public ICommand DiscardCommand { get { return _discardButtonCommand; } }

		public int LanguageID
		{
			get { return (int)GetValue(LanguageIDProperty); }
			set { SetValue(LanguageIDProperty, value); }
		}

		public string Description
		{
			get { return (string)GetValue(DescriptionProperty); }
			set { SetValue(DescriptionProperty, value); }
		}

		public DateTime EvaluationDate
		{
			get { return (DateTime)GetValue(EvaluationDateProperty); }
			set { SetValue(EvaluationDateProperty, value); }
		}

		public string CancelButtonText
		{
			get { return (string)GetValue(CancelButtonTextProperty); }
			set { SetValue(CancelButtonTextProperty, value); }
		}

		public string DiscardButtonText
		{
			get { return (string)GetValue(DiscardButtonTextProperty); }
			set { SetValue(DiscardButtonTextProperty, value); }
		}

		public bool DiscardButtonPressed
		{
			get { return (bool)GetValue(DiscardButtonPressedProperty); }
			set { SetValue(DiscardButtonPressedProperty, value); }
		}

		#region Constructor

		static SaveDescriptionWindow()
		{
			LanguageIDProperty = DependencyProperty.Register(nameof(LanguageID), typeof(int), typeof(SaveDescriptionWindow), new PropertyMetadata(0));
			// Description and the two button texts default to null, not string.Empty, so readers
			// must allow null. EvaluationDate defaults to DateTime.MinValue.
			DescriptionProperty = DependencyProperty.Register(nameof(Description), typeof(string), typeof(SaveDescriptionWindow), new PropertyMetadata(null));
			EvaluationDateProperty = DependencyProperty.Register(nameof(EvaluationDate), typeof(DateTime), typeof(SaveDescriptionWindow), new PropertyMetadata(default(DateTime)));
			CancelButtonTextProperty = DependencyProperty.Register(nameof(CancelButtonText), typeof(string), typeof(SaveDescriptionWindow), new PropertyMetadata(null));
			DiscardButtonTextProperty = DependencyProperty.Register(nameof(DiscardButtonText), typeof(string), typeof(SaveDescriptionWindow), new PropertyMetadata(null));
			// Stays false unless the discard handler runs, so a window closed by its own close
			// button reports no discard.
			DiscardButtonPressedProperty = DependencyProperty.Register(nameof(DiscardButtonPressed), typeof(bool), typeof(SaveDescriptionWindow), new PropertyMetadata(false));
		}

		public SaveDescriptionWindow()
		{
			// The commands are created before InitializeComponent, so anything reading OkCommand,
			// CancelCommand or DiscardCommand while the markup loads gets a command rather than
			// null; the getters would not announce a later assignment.
			_okCommand = new RelayCommand(OnOkCommand);
			_cancelButtonCommand = new RelayCommand(OnCancelCommand);
			_discardButtonCommand = new RelayCommand(OnDiscardCommand);

			InitializeComponent();
		}

		#endregion Constructor

		#region Command処理

		/// <summary>
		/// Process RelayCommand　for the ok button.
		/// </summary>
		/// <param name="obj"></param>
		private void OnOkCommand(object obj)
		{
			// Every handler writes both values, so the flag always matches the last outcome.
			DiscardButtonPressed = false;
			// Setting DialogResult works only when the window was opened with ShowDialog; on a
			// window opened with Show it throws InvalidOperationException.
			DialogResult = true;
		}

		/// <summary>
		/// Process RelayCommand　for the cancel button.
		/// </summary>
		/// <param name="obj"></param>
		private void OnCancelCommand(object obj)
		{
			DiscardButtonPressed = false;
			DialogResult = false;
		}

		/// <summary>
		/// Process RelayCommand　for the discard button.
		/// </summary>
		/// <param name="obj"></param>
		private void OnDiscardCommand(object obj)
		{
			// Discard shares the false result with cancel, and setting this flag to true is the
			// only thing that separates the two for the caller.
			DiscardButtonPressed = true;
			DialogResult = false;
		}

		#endregion Command処理

		#endregion Properties
	}
}
