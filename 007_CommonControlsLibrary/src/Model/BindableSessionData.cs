/*
 * Holds one session's ID, owning patient ID, creation date and list of bindable actions for data
 * binding. Each setter stores the new value and raises PropertyChanged with the property's name
 * only when it differs from the current one. The int and DateTime fields compare by value, while
 * Actions compares list references, so changes made inside the existing list raise nothing.
 */
using System;
using System.Collections.Generic;
using NoahSystemCS_SharedLib;
using BusinessSystemExternalControlsLibrary;

namespace CommonControlsLibrary.Model
{
    public class BindableSessionData : ViewModelBase
    {
        /// <summary>
        /// Null until the Actions setter is called; nothing in this class creates the list.
        /// </summary>
        private List<BindableActionData> _actions;
        private DateTime _createDate;
        private int _id;
        private int _patientID;

        public int ID
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        public int PatientID
        {
            get { return _patientID; }
            set
            {
                if (_patientID != value)
                {
                    _patientID = value;
                    OnPropertyChanged("PatientID");
                }
            }
        }
        public DateTime CreateDate
        {
            get { return _createDate; }
            set
            {
                if (_createDate != value)
                {
                    _createDate = value;
                    OnPropertyChanged("CreateDate");
                }
            }
        }
        public List<BindableActionData> Actions
        {
            get { return _actions; }
            set
            {
                if (_actions != value)
                {
                    _actions = value;
                    OnPropertyChanged("Actions");
                }
            }
        }
    }
}
