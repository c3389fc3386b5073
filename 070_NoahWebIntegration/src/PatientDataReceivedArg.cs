/*
 * Event arguments that carry one piece of incoming patient data as text, together with the
 * location, user, patient identifiers, inbox number and two enum values that came with it. All
 * members are plain get/set properties over private fields with no checks, so the strings start
 * null, InboxId starts at 0 and both enums start at their default value until a caller sets them.
 */
namespace NoahWebIntegration
{
    using NOAHBSIntegServerDBCore;
    using System;

    public class PatientDataReceivedArg : EventArgs
    {
        private string _NoahLocation;
        private string _BusinessSystemUser;
        private string _BesPid;
        /// <summary>
        /// Kept separately from BesPid; nothing here ties the two together or requires them to
        /// differ.
        /// </summary>
        private string _OldBesPid;
        private string _Data;
        private int _InboxId;
        private WebInputEnum _WebInputEnum;
        /// <summary>
        /// Exposed under the property name TypeOfConfiguration rather than the name of its type.
        /// </summary>
        private ConfigurationType _configurationType;

        public string Data
        {
            get
            {
                return this._Data;
            }
            set
            {
                this._Data = value;
            }
        }

        public string NoahLocation
        {
            get
            {
                return this._NoahLocation;
            }
            set
            {
                this._NoahLocation = value;
            }
        }

        public string BusinessSystemUser
        {
            get
            {
                return this._BusinessSystemUser;
            }
            set
            {
                this._BusinessSystemUser = value;
            }
        }

        public int InboxId
        {
            get
            {
                return this._InboxId;
            }
            set
            {
                this._InboxId = value;
            }
        }

        public string BesPid
        {
            get
            {
                return this._BesPid;
            }
            set
            {
                this._BesPid = value;
            }
        }

        public string OldBesPid
        {
            get
            {
                return this._OldBesPid;
            }
            set
            {
                this._OldBesPid = value;
            }
        }

        public WebInputEnum WebInputEnum
        {
            get
            {
                return this._WebInputEnum;
            }
            set
            {
                this._WebInputEnum = value;
            }
        }

        public ConfigurationType TypeOfConfiguration
        {
            get
            {
                return this._configurationType;
            }
            set
            {
                this._configurationType = value;
            }
        }
    }
}
