using System;

namespace Privevex.Noah.Exceptions
{
    [Serializable]
    public class Noah_E_Action_Already_RemovedException : Exception
    {
        public Noah_E_Action_Already_RemovedException(int actionID) : base(String.Format("Action {0} is already removed", actionID)) { }
    }

    [Serializable]
    public class Noah_E_Action_Not_RemovedException : Exception
    {
        public Noah_E_Action_Not_RemovedException(int actionID, Exception inner) : base(String.Format("Action {0} is not removed", actionID), inner) { }
    }

    [Serializable]
    public class Noah_E_Action_Not_PurgedException : Exception
    {
        public Noah_E_Action_Not_PurgedException(int actionID, Exception inner) : base(String.Format("Action {0} is not purged", actionID), inner) { }
    }

    [Serializable]
    public class Noah_E_Module_Already_LaunchedException : Exception
    {
        public Noah_E_Module_Already_LaunchedException(int moduleID) : base(String.Format("Module {0} is already running", moduleID)) { }
    }

    [Serializable]
    public class Noah_E_Module_OfSameType_Already_LaunchedException : Exception
    {
        public Noah_E_Module_OfSameType_Already_LaunchedException(int moduleID) : base(String.Format("A module of the type of module {0} is already running", moduleID)) { }
    }
}
