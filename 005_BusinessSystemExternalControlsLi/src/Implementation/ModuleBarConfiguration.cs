using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BusinessSystemExternalControlsLibrary.Implementation
{
    /// <summary>
    /// The module bar order of one user, kept in BusinessSystemSettings: a Modules node with the
    /// user's name, its OrderType and one Module element (Name, ID, Position) per module.
    /// </summary>
    public class ModuleBarConfiguration
    {
        private readonly BusinessSystemSettings _settings;

        /// <summary>
        /// A user without a Modules node gets one, ordered by installation date.
        /// </summary>
        public ModuleBarConfiguration(string userName)
        {
            _settings = new BusinessSystemSettings(userName);
            if (!_settings.GetModulesByUserName().Any())
            {
                _settings.CreateModulesNode(userName);
            }
        }

        /// <summary>
        /// Whether the user ordered the modules (OrderType UserDefined) rather than by installation date.
        /// </summary>
        public bool IsUserDefined()
        {
            XAttribute orderType = _settings.GetModulesByUserName().First().Attribute("OrderType");
            return orderType != null && orderType.Value == ModuleOrderType.UserDefined.ToString();
        }

        /// <summary>
        /// The Module elements by Position.
        /// </summary>
        public IEnumerable<XElement> GetSortedModules()
        {
            return _settings.GetModules().OrderBy(m => int.Parse(m.Attribute("Position").Value));
        }

        public void AddModule(int moduleID, int position, string name)
        {
            _settings.AddModule(moduleID, position, name);
        }

        public void RemoveModule(int moduleID)
        {
            _settings.RemoveModule(moduleID);
        }

        public void UpdateModulesPosition(int[] moduleIDs, int[] positions, Model.ModuleOrderType orderType)
        {
            _settings.UpdateModulesPosition(moduleIDs, positions, orderType);
        }
    }
}
