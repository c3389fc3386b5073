/*
 * Extension helpers for lists: one checks whether an Action with a matching ID is present, and one
 * drops duplicate entries.
 */
using System.Collections.Generic;
using System.Linq;
using Privevex.Noah.BusinessAPI;

namespace BusinessSystemExternalControlsLibrary.Controls
{
    public static class ActionUtil
    {
        internal static bool ContainsSameAction(this List<Action> actions, Action action)
        {
            foreach (var a in actions)
            {
                // Matches on ID only, so two different Action objects that share an ID count as
                // the same.
                if (a.ID == action.ID)
                {
                    return true;
                }
            }
            return false;
        }

        public static List<T> Deduplicate<T>(this List<T> listToDeduplicate)
        {
             // Uses T's default equality, not the ID check, and returns a new list.
             return listToDeduplicate.Distinct().ToList();
        }
    }
}
