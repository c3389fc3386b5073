/*
 * Change notifications for session filter, language, module filter, user, client, manufacturers,
 * action categories, eTONA state, sessions, actions and unbound actions. Every event is a plain
 * System.EventHandler, so a handler receives only a sender and EventArgs and cannot read from the
 * signature what changed.
 */
namespace Privevex.Noah.Modules
{
    using System;

    internal interface IModuleAPIEvents
    {
        event System.EventHandler SessionFilterChanged;
        event System.EventHandler LanguageChanged;
        event System.EventHandler ModuleFilterChanged;
        event System.EventHandler UserUpdated;
        event System.EventHandler ClientUpdated;
        event System.EventHandler ManufacturersUpdated;
        event System.EventHandler ActionCategoriesUpdated;
        event System.EventHandler SafeToClose;
        event System.EventHandler eTONAEnabled;
        event System.EventHandler eTONADisabled;
        event System.EventHandler EnableeTONADeclined;
        event System.EventHandler SessionAdded;
        event System.EventHandler ActionAdded;
        event System.EventHandler ActionsAdded;
        /// <summary>
        /// Actions have removed and restored events but no purge event, although NotificationType
        /// has an ActionPurged member.
        /// </summary>
        event System.EventHandler ActionRemoved;
        event System.EventHandler ActionRestored;
        event System.EventHandler ActionUpdated;
        event System.EventHandler SessionRemoved;
        event System.EventHandler UnboundActionRemoved;
        event System.EventHandler UnboundActionRestored;
        /// <summary>
        /// Unbound actions have a purge event alongside remove and restore.
        /// </summary>
        event System.EventHandler UnboundActionPurged;
        event System.EventHandler UnboundActionAdded;
        event System.EventHandler UnboundActionUpdated;
    }
}
