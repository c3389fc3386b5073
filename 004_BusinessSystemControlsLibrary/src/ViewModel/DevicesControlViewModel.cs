/*
 * Builds the view model for a devices panel that shows up to three device records (right ear, left
 * ear, remote) taken from a LatestActions object. InitDevices must be called with that record set.
 * Each record goes through GetDeviceAction, which converts the action's data to format 100 when
 * needed and then cuts a type name and a serial number out of the public data blob at fixed byte
 * offsets. The resulting DeviceAction properties raise change notifications for binding and feed
 * the clipboard text built by the copy command. The collapse and expand handlers resize the panel
 * through the shared ViewProperties, and each entry point logs and swallows its own exceptions.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BusinessSystemControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Implementation;
using CommonControlsLibrary.Implementation;
using CommonControlsLibrary.Model;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using log4net;
using static log4net.l;
using System.Data;
namespace BusinessSystemControlsLibrary.ViewModel
{
    public class DevicesControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Byte layout of the converted public data: the type name fills the first 40 bytes. The
        /// END value is also used as a length in the Array.Copy below.
        /// </summary>
        private const int TYPENAME_START_INDEX = 0;
        private const int TYPENAME_END_INDEX = 40;
        /// <summary>
        /// The serial number slice for the left and right selections covers bytes 112 to 132.
        /// </summary>
        private const int SERIAL_NUMBER_START_INDEX = 112;
        private const int SERIAL_NUMBER_END_INDEX = 132;
        /// <summary>
        /// The remote control record uses a different layout, so its serial slice covers bytes 41
        /// to 61.
        /// </summary>
        private const int SERIAL_NUMBER_REMOTE_START_INDEX = 41;
        private const int SERIAL_NUMBER_REMOTE_END_INDEX = 61;
        private LatestActions _latestActions;
        private DeviceAction _leftSelectionAction;
        private DeviceAction _rightSelectionAction;
        private DeviceAction _remoteControlAction;
        private ViewProperties _viewProperties;
        private ICommand _copyToClipboardCommand;
        /// <summary>
        /// The command is created on first access and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand CopyToClipboardCommand { get { if (_copyToClipboardCommand == null) { _copyToClipboardCommand = new DelegateCommand<object>(OnCopyToClipboardCommand, false); } return _copyToClipboardCommand; } }
        /// <summary>
        /// The collapse and expand handlers write DevicesControlHeight on this object, so it must
        /// be non-null before they run.
        /// </summary>
        public ViewProperties ViewProperties
        {
            get { return _viewProperties; }
            set
            {
                // This is a reference comparison, so assigning the same instance raises no
                // notification.
                if (_viewProperties != value)
                {
                    _viewProperties = value;
                    OnPropertyChanged("ViewProperties");
                }
            }
        }

        public DeviceAction LeftSelectionAction
        {
            get { return _leftSelectionAction; }
            set
            {
                if (_leftSelectionAction != value)
                {
                    _leftSelectionAction = value;
                    OnPropertyChanged("LeftSelectionAction");
                }
            }
        }

        public DeviceAction RightSelectionAction
        {
            get { return _rightSelectionAction; }
            set
            {
                if (_rightSelectionAction != value)
                {
                    _rightSelectionAction = value;
                    OnPropertyChanged("RightSelectionAction");
                }
            }
        }

        public DeviceAction RemoteControlAction
        {
            get { return _remoteControlAction; }
            set
            {
                if (_remoteControlAction != value)
                {
                    _remoteControlAction = value;
                    OnPropertyChanged("RemoteControlAction");
                }
            }
        }

        public DevicesControlViewModel(ViewProperties viewProperties)
        {
            ViewProperties = viewProperties;
        }

        /// <summary>
        /// A null argument returns early and leaves the previous selections in place. Any record
        /// that is missing, has no public data, has format 0 or fails conversion becomes null, so
        /// the view shows only the devices that could be read.
        /// </summary>
        public void InitDevices(LatestActions latestActions)
        {
            try
            {
                if (latestActions == null) return;

                _latestActions = latestActions;
                LeftSelectionAction = GetDeviceAction(_latestActions.LeftSelection, SERIAL_NUMBER_START_INDEX, SERIAL_NUMBER_END_INDEX);
                RightSelectionAction = GetDeviceAction(_latestActions.RightSelection, SERIAL_NUMBER_START_INDEX, SERIAL_NUMBER_END_INDEX);
                // The remote record is read with its own serial offsets (41–61) rather than
                // 112–132.
                RemoteControlAction = GetDeviceAction(_latestActions.RemoteControl, SERIAL_NUMBER_REMOTE_START_INDEX, SERIAL_NUMBER_REMOTE_END_INDEX);
            }
            catch (Exception ex)
            {
                log.Error("BusinessSystemControlsLibrary.ViewModel.DevicesControlViewModel.InitDevices(): " + ex);
            }
        }

        /// <summary>
        /// The text lists the right ear first, then the left ear, then the remote, and skips any
        /// null entry. Labels come from resources, and each ear block ends with a blank line.
        /// </summary>
        private void OnCopyToClipboardCommand(object obj)
        {
            try
            {
                var builder = new System.Text.StringBuilder();

                if (RightSelectionAction != null)
                {
                    builder.AppendFormat("{0}: {1}\n", DefaultConfigurationData.GetResourceByName(@"MiscRes:tbDevicesRightEar"), RightSelectionAction.TypeName);
                    builder.AppendFormat("{0}: {1}\n", DefaultConfigurationData.GetResourceByName(@"MiscRes:tbDevicesSN"), RightSelectionAction.SerialNumber);
                    // The fitting date is formatted with the current thread culture, so the month
                    // abbreviation follows the UI language.
                    builder.AppendFormat("{0}: {1}\n\n", DefaultConfigurationData.GetResourceByName(@"MiscRes:tbDevicesFitting"), RightSelectionAction.Action.CreateDate.ToString("dd/MMM/yyyy", System.Threading.Thread.CurrentThread.CurrentCulture));
                }

                if (LeftSelectionAction != null)
                {
                    builder.AppendFormat("{0}: {1}\n", DefaultConfigurationData.GetResourceByName(@"MiscRes:tbDevicesLeftEar"), LeftSelectionAction.TypeName);
                    builder.AppendFormat("{0}: {1}\n", DefaultConfigurationData.GetResourceByName(@"MiscRes:tbDevicesSN"), LeftSelectionAction.SerialNumber);
                    builder.AppendFormat("{0}: {1}\n\n", DefaultConfigurationData.GetResourceByName(@"MiscRes:tbDevicesFitting"), LeftSelectionAction.Action.CreateDate.ToString("dd/MMM/yyyy", System.Threading.Thread.CurrentThread.CurrentCulture));
                }

                if (RemoteControlAction != null)
                {
                    builder.AppendFormat("{0}:{1}\n", DefaultConfigurationData.GetResourceByName(@"MiscRes:tbDevicesRemote"), RemoteControlAction.TypeName);
                    builder.AppendFormat("{0}:{1}\n", DefaultConfigurationData.GetResourceByName(@"MiscRes:tbDevicesSN"), RemoteControlAction.SerialNumber);
                }

                // Trim removes the trailing blank line left by the last ear block. If all three
                // entries are null, the clipboard receives an empty string.
                Clipboard.SetText(builder.ToString().Trim());
            }
            catch (Exception ex)
            {
                log.Error("BusinessSystemControlsLibrary.ViewModel.DevicesControlViewModel.OnCopyToClipboardCommand(): " + ex);
            }
        }
        public void OnCollapsedAction(object obj)
        {
            try
            {
                // Collapsing fixes the panel at 35 pixels. Expanding gives it back a star share of
                // the remaining space.
                ViewProperties.DevicesControlHeight = new GridLength(35, GridUnitType.Pixel);
            }
            catch (Exception ex)
            {
                log.Error("BusinessSystemControlsLibrary.ViewModel.DevicesControlViewModel.OnCollapsedAction(): " + ex);
            }
        }

        public void OnExpandedAction(object obj)
        {
            try
            {
                ViewProperties.DevicesControlHeight = new GridLength(1, GridUnitType.Star);
            }
            catch (Exception ex)
            {
                log.Error("BusinessSystemControlsLibrary.ViewModel.DevicesControlViewModel.OnExpandedAction(): " + ex);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the action is null, has no public data or has
        /// format 0. A failed conversion is logged here and also returns null.
        /// </summary>
        private DeviceAction GetDeviceAction(Privevex.Noah.BusinessAPI.Action action, int serialStartIndex, int serialEndIndex)
        {
            DeviceAction result = null;
            if (null == action) return result;

            if (null == action.PublicData) return result;

            if (action.DataType.Format == 0) return null;

            Privevex.Noah.BusinessAPI.Action convertedAction;
            // Only formats 100 through 199 are used as they are; everything else is converted to
            // format 100 first. For example, format 150 skips conversion, while format 20 or 250
            // is converted.
            if (action.DataType.Format < 100 || 200 <= action.DataType.Format)
            {
                try
                {
                    action.ConvertData(100, out convertedAction);
                    if (convertedAction == null) return null;
                }
                catch (Exception ex)
                {
                    log.Error("BusinessSystemControlsLibrary.ViewModel.DevicesControlViewModel.GetDeviceAction(): " + ex);
                    return null;
                }
            }
            else
            {
                convertedAction = action;
            }

            byte[] actionData = convertedAction.PublicData;
            // The buffer has exactly 40 bytes, because the END constant serves as the length.
            var typenameData = new byte[TYPENAME_END_INDEX];
            var typeName = "";
            try
            {
                // If the blob holds fewer than 40 bytes, Array.Copy throws, and the catch block
                // falls back to the helper-based conversion over the same range.
                Array.Copy(actionData, TYPENAME_START_INDEX, typenameData, 0, TYPENAME_END_INDEX);
                typeName = System.Text.Encoding.Default.GetString(typenameData);
                // Removes the NUL padding at the end of the fixed-width name field.
                typeName= typeName.TrimEnd(new char[] { '\0' });
            }
                 
            catch(Exception ex)
            {
                log.Error("BusinessSystemControlsLibrary.ViewModel.DevicesControlViewModel.GetDeviceAction(): " + 
                    "Exception when reading TypeName from blob. Using old byte conversion only supporting single characters. " + ex);
                typeName = CommonControlsLibrary.Implementation.Helper.ByteArrayToString(actionData, TYPENAME_START_INDEX, TYPENAME_END_INDEX);
            }
            // This line has no local try. If the helper throws, the exception reaches the caller:
            // from InitDevices it is logged there, and the remaining selection assignments are
            // skipped.
            string serialNumber = CommonControlsLibrary.Implementation.Helper.ByteArrayToString(actionData, serialStartIndex, serialEndIndex);
            // The converted action is stored with the device, so the fitting date used in the
            // clipboard text comes from the converted action's CreateDate.
            result = new DeviceAction(typeName, serialNumber, convertedAction);
            return result;
        }
    }
}
