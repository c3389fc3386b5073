using Privevex.Noah.BusinessAPI;

namespace BusinessSystemControlsLibrary.Implementation
{
    /// <summary>
    /// Contains an Action and extra information about the associated device
    /// </summary>
    public class DeviceAction
    {
        public string TypeName { get; set; }
        public string SerialNumber { get; set; }
        public Action Action { get; set; }

        /// <summary>
        /// Stores the three values as given, with no null checks. Each can be replaced later
        /// through its setter.
        /// </summary>
        public DeviceAction(string typeName, string serialNumber, Action action)
        {
            TypeName = typeName;
            SerialNumber = serialNumber;
            Action = action;
        }
    }
}
