/*
 * Scans every session of a patient and keeps the newest non-removed action for each of four
 * tracked data types. Callers call Init with the active patient and then read the four selection
 * properties. A property stays null when no matching action exists.
 */
using System;
using System.Collections.Generic;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using Action = Privevex.Noah.BusinessAPI.Action;

namespace BusinessSystemControlsLibrary.Implementation
{
    public class LatestActions
    {
        List<Action> _Actions;

        public Action LeftSelection { get; set; }
        public Action RightSelection { get; set; }
        public Action RemoteControl { get; set; }
        public Action LatestAudiogramAction { get; set; }
        

        public LatestActions()
        {
        }

        /// <summary>
        /// A null patient returns at once and leaves the results of any earlier Init untouched.
        /// Otherwise all four results are cleared before the scan, so actions from a previous
        /// patient never survive.
        /// </summary>
        public void Init(Patient activePatient)
        {
            if (activePatient == null)
                return;

            _Actions = new List<Action>();
            LeftSelection = null;
            RightSelection = null;
            RemoteControl = null;
            LatestAudiogramAction = null;

            foreach (Session session in activePatient.Sessions)
                foreach (Action action in session.Actions)
                    if (!action.Removed)
                        switch (action.DataType.Code)
                        {
                            case DataTypes.Audiogram:
                                // A later action replaces the held one only when its CreateDate is
                                // strictly greater, so among equal dates the first one met in
                                // session order wins; audiograms created on day 1 and day 3 leave
                                // the day 3 one.
                                if (LatestAudiogramAction == null ||
                                    action.CreateDate > LatestAudiogramAction.CreateDate)
                                    LatestAudiogramAction = action;
                                break;

                            case DataTypes.DeviceSelectionLeft:
                                if (LeftSelection == null ||
                                    action.CreateDate > LeftSelection.CreateDate)
                                    LeftSelection = action;
                                break;

                            case DataTypes.DeviceSelectionRight:
                                if (RightSelection == null ||
                                    action.CreateDate > RightSelection.CreateDate)
                                    RightSelection = action;
                                break;

                            // Actions of type LeftControl are the ones stored in RemoteControl.
                            case DataTypes.LeftControl:
                                if (RemoteControl == null ||
                                    action.CreateDate > RemoteControl.CreateDate)
                                    RemoteControl = action;
                                break;
                        }
        }
    }
}
