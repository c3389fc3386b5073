/*
 * Loads a custom metadata control from an assembly file by type name and hosts it in
 * CustomMetaDataContainer. CustomMetaData and BusinessSystemUserID must be set before
 * LoadCustomMetadataControl, which passes them to the control and initializes it with the view
 * model's business server. Export copies the edited values back from the control after it
 * validates.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using CommonControlsLibrary.Implementation;

namespace PatientManagerControlsLibrary
{
	/// <summary>
	/// Summary description for ManuelWebExportCustomDataWindow.
	/// </summary>
	public partial class ManuelWebExportCustomDataWindow : Window
	{
		#region Constructors

		public ManuelWebExportCustomDataWindow()
		{
			InitializeComponent();
		}

		public byte[] CustomMetaData
		{ get; set; }

		public string BusinessSystemUserID
		{ get; set; }

		#endregion

		#region Methods

		public void LoadCustomMetadataControl(string assemblyname, string controlname)
		{
			Assembly myassembly = Assembly.LoadFile(assemblyname);
			// If the type is missing or not a UIElement, element is null and the container is left
			// empty.
			UIElement element = myassembly.CreateInstance(controlname) as UIElement;
			CustomMetaDataContainer.Child = element;
			ICustomMetaDataCtrl activectrl = element as ICustomMetaDataCtrl;
			if (activectrl != null)
			{
				activectrl.CustomMetaData = this.CustomMetaData;
				activectrl.BusinessSystemUserID = this.BusinessSystemUserID;
				var vm = this.DataContext as ViewModel.ManuelWebExportCustomDataViewModel;
				if (vm != null)
				{
					activectrl.Initialize(vm._businessServer);
				}
			}
		}

		#endregion

		private void ExportButton_Click(object sender, RoutedEventArgs e)
		{
			var activectr = CustomMetaDataContainer.Child as ICustomMetaDataCtrl;
			if (activectr != null)
			{
				// A failed validation keeps the window open with nothing copied back.
				if (activectr.IsOkValidation())
				{
					CustomMetaData = activectr.CustomMetaData;
					BusinessSystemUserID = activectr.BusinessSystemUserID;
					DialogResult = true;
					this.Close();
				}
			}
			else
			{
				// Without a metadata control, the export proceeds with the properties unchanged.
				DialogResult = true;
				this.Close();
			}
			e.Handled = true;
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			this.Close();
		}

		private void Window_Closed(object sender, System.EventArgs e)
		{
		}
	}
}
