/*
 * Wraps a merge-control view model for a merge window. It builds the inner model from the API, the
 * patient ids and the do-not-show-again option. It then relays the inner model's completion
 * through its own MergeFinished event, with the window attached, and closes the window when the
 * inner model asks. The window reference is set before the handlers are attached.
 */
using System.Collections.Generic;
using BusinessSystemExternalControlsLibrary;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using CommonControlsLibrary.ViewModel;
using PatientManagerControlsLibrary.View;


namespace PatientManagerControlsLibrary.ViewModel
{
    public class MergeWindowViewModel : ViewModelBase
    {
        #region Event Declarations
        public delegate void MergeFinishedEventHandler(MergeWindow mergeWindow, int masterPatientId, int[] duplicatePatientIds);
        public event MergeFinishedEventHandler MergeFinished;
        #endregion

        #region Private Fields
        private MergeWindow _mergeWindow;
        private MergeControlViewModel _mergeControlViewModel;
        #endregion

        public MergeWindowViewModel(BusinessAPI businessApi, MergeWindow mergeWindow, List<int> patientIds, bool showDoNotShowAgain = true)
        {
            _mergeWindow = mergeWindow;

            MergeControlViewModel = new MergeControlViewModel(businessApi, patientIds, showDoNotShowAgain);
            MergeControlViewModel.MergeFinished += MergeControlViewModel_MergeFinished;
            MergeControlViewModel.Close += MergeControlViewModel_Close;
        }

        #region Private Methods
        /// <summary>
        /// Subscribers get the window as well as the master and duplicate ids. With no subscribers
        /// nothing happens.
        /// </summary>
        private void MergeControlViewModel_MergeFinished(int masterPatientId, int[] duplicatePatientIds)
        {
            MergeFinished?.Invoke(_mergeWindow, masterPatientId, duplicatePatientIds);
        }

        private void MergeControlViewModel_Close()
        {
            _mergeWindow.Close();
        }
        #endregion

        #region Public Properties
        public MergeControlViewModel MergeControlViewModel
        {
            get { return _mergeControlViewModel; }
            set
            {
                // Notifies even when the same instance is assigned again. Handlers are attached
                // only to the instance built in the constructor.
                _mergeControlViewModel = value;
                OnPropertyChanged("MergeControlViewModel");
            }
        }
        #endregion
    }
}
