/*
 * Holds a NOAH user's initials, name and setup data, read from the host IUser object when it is
 * built. Setup writes go to the host first and then to the local copy. Unless flagged as internal,
 * they also make the module's user collection refresh its active users.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Modules
{
    /// <summary>
    /// Representing the read only parts of an user in NOAH.
    /// </summary>
    public class User
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string _initials;
        private Guid _userGUID;
        private string _name;
        private byte[] _setup;

        internal readonly IUser _noahUserReference;
        private readonly Dictionary<string, bool> _propertyCached;

        /// <summary>
        /// Leaves every field at its default and sets no host reference.
        /// </summary>
        internal User()
        {
        }

        internal User(IUser user)
        {
            _noahUserReference = user;
            _initials = user.Initials;
            _name = user.Name;
            _setup = user.GetSetupData();
        }

        public string Initials
        {
            get
            {
                return _initials;
            }
            internal set
            {
                _initials = value;
            }
        }

        public Guid UserGUID
        {
            get
            {
                return _userGUID;
            }
            internal set
            {
                _userGUID = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                _name = value;
            }
        }
        
        /// <summary>
        /// Returns the cached array itself, so changes the caller makes to it alter this user's
        /// copy.
        /// </summary>
        public byte[] GetSetupData()
        {
            return _setup;
        }

        public void SetSetupData(byte[] data)
        {
            SetSetupData(data, false);
        }

        internal void SetSetupData(byte[] data, bool internalUpdate)
        {
            // The host is written first. If that call throws, the cached copy keeps its old value.
            _noahUserReference.SetSetupData(data);
            // Cloning keeps later changes to the caller's array out of the cache.
            _setup = (byte[])data.Clone();
            if (!internalUpdate)
            {
                Module.GetInstance().UserCollection.UpdateActiveUsers();
            }
        }

        public void DeleteSetupData()
        {
            _noahUserReference.DeleteSetupData();
            // Afterwards GetSetupData returns null.
            _setup = null;
            Module.GetInstance().UserCollection.UpdateActiveUsers();
        }
    }
}
