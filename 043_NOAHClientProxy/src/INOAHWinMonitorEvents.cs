using System;
using System.Linq;

namespace NOAHClientProxy
{
    /// <summary>
    /// Not COM-visible, so only this assembly uses it.
    /// </summary>
    internal enum ProxyType
    {
        Module,
        Other
    }

    /// <summary>
    /// The values are explicit so they match the notification codes the system sends. Never
    /// renumber them. The numbers 15 to 17 and 56 to 59 have no entry here. An incoming code in
    /// those ranges still converts to this enum but matches no named member.
    /// </summary>
    internal enum NOAH3Events        
    {
        NC_NOTIFY_FIRST_ACTION_ADDED     = 0,            // Action object created and action added to slide. This is the first Action added to the slide.
        NC_NOTIFY_ACTION_ADDED           = 1,            // Action object created and action added to slide
        NC_NOTIFY_ACTION_REMOVED         = 2,            // Action object removed. Database delete flag set
        NC_NOTIFY_ACTION_RESTORED        = 3,            // Action object Restored. Database delete flag reset
        NC_NOTIFY_ACTION_PURGED          = 4,            // Action object purged. Database entry deleted.
        NC_NOTIFY_ACTION_UPDATED         = 5,            // Action updated.  Note will fire for those objects that update an Action - like measure.Do not use this message to determining a slide has been added or updated!
        NC_NOTIFY_CLIENT_DESELECTED      = 6,            // Client de-selected. Fires before a new client is selected.
        NC_NOTIFY_USER_LOGOFF            = 7,            // User Logged off. 
        NC_NOTIFY_LAST_ACTION_PURGED     = 8,            // This is the last Action created on the slide.
        NC_NOTIFY_CLIENT_SET             = 9,            // A new client was logged on. Acutually this is fired after the client is set
        NC_NOTIFY_USER_SET               = 10,           // The user has logged on. 
        NC_NOTIFY_USER_UPDATED           = 11,           // The user has been updated.
        NC_NOTIFY_CLIENT_UPDATED         = 12,           // The currently selected client has been updated 
        NC_NOTIFY_LANGUAGE_CHANGED       = 13,           // The current Language has been changed
        /// <summary>
        /// The value sits on the following line but is still explicitly 14.
        /// </summary>
        NC_NOTIFY_CLIENT_SET_AND_ORPHAN_ADDED
        = 14,		// An Orphaned Action has been assigned to the currently logged on client.	

        // Database related notifications
        NC_NOTIFY_MODULEINSTALLED        = 18,           // A module has been registered in the database
        NC_NOTIFY_MODULEUPDATED          = 19,           // A module has been updated in the database
        NC_NOTIFY_MODULEUNINSTALLED      = 20,           // A module has been unregistered from the database 
        NC_NOTIFY_BEGIN_BATCH            = 21,           // Batch has started (HIDE module adding many slides to the client at one time)
        NC_NOTIFY_END_BATCH              = 22,           // Batch has completed
        NC_NOTIFY_PRODUCT_ADDED          = 23,           // The product has been created
        NC_NOTIFY_PRODUCT_REMOVED        = 24,           // The product has been removed
        NC_NOTIFY_PRODUCT_RESTORED       = 25,           // The product has been restored
        NC_NOTIFY_PRODUCT_PURGED         = 26,           // The product has been deleted
        NC_NOTIFY_PRODUCT_UPDATED        = 27,           // The product has been updated.
        NC_NOTIFY_PRODUCT_CATALOG_ADDED = 28,            // A product catalog has been added
        NC_NOTIFY_MODULE_LAUNCHED        = 29,           // Module Launched - Send out the Previous Run Module with Action ID too
        NC_NOTIFY_COOKIE_UPDATED         = 30,           // Cookie database record updated
        NC_NOTIFY_USERSETUP_UPDATED      = 31,           // User Setup Data record updated
        NC_NOTIFY_USERSETUP_DELETED      = 32,           // User Setup Data record deleted
        NC_NOTIFY_CLIENTSETUP_UPDATED    = 33,           // Client Setup Data record updated
        NC_NOTIFY_CLIENTSETUP_DELETED    = 34,           // Client Setup Data record deleted
        NC_NOTIFY_ACTIONREF_UPDATED      = 35,           // Action Reference Updated
        NC_NOTIFY_ACTIONREF_DELETED      = 36,           // Action Reference Deleted
        NC_NOTIFY_PRODUCTREF_UPDATED     = 37,           // Product Reference Updated
        NC_NOTIFY_PRODUCTREF_DELETED     = 38,           // Product Reference Deleted
        NC_NOTIFY_ACTIONCONVERTERINSTALLED = 39,         // Action Converter Installed
        NC_NOTIFY_ACTIONCONVERTERUPDATED   = 40,        // Action Converter Updated
        NC_NOTIFY_ACTIONCONVERTERUNINSTALLED = 41,      //  Action Converter Uninstalled
        NC_NOTIFY_CLIENT_ADDED = 42,					// A new client has been added
        NC_NOTIFY_STORAGE_UPDATED = 43,					// Client Storage Updated
        NC_NOTIFY_CLOSE_MODULE = 44,					// Close a module.
        NC_NOTIFY_LAUNCH_MODULE = 45,					// Launch a module.

        // ActionData notifiers
        NC_NOTIFY_UNBOUNDACTION_ADDED = 46,
        NC_NOTIFY_UNBOUNDACTION_REMOVED = 47,
        NC_NOTIFY_UNBOUNDACTION_RESTORED = 48,
        NC_NOTIFY_UNBOUNDACTION_PURGED = 49,
        NC_NOTIFY_UNBOUNDACTION_UPDATED = 50,

        NC_NOTIFY_UNBOUNDACTIONREF_UPDATED = 51,
        NC_NOTIFY_UNBOUNDACTIONREF_DELETED = 52,
        NC_NOTIFY_UNBOUNDPRODUCTREF_UPDATED = 53,
        NC_NOTIFY_UNBOUNDPRODUCTREF_DELETED = 54,

        NC_NOTIFY_ACTIONACTIVATED = 55,

        /// <summary>
        /// This value is explicit and jumps to 60, so do not place new members after 55 without
        /// giving each one its own number.
        /// </summary>
        NC_NOTIFY_PREFERENCE_ADDEDORCHANGED = 60,
		NC_NOTIFY_CHECKALIVE = 61,
        
    };
}
