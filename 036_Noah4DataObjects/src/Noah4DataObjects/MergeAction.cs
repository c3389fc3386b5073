/*
 * Records one action under a merge-duplicate ID. The action is identified both by an integer
 * action ID and by a Guid, and all three are plain get/set properties without validation.
 */
using System;

namespace Noah4DataObjects
{
    public class MergeAction
    {
        int m_mergeDuplicateID;
        int m_actionID;
        Guid m_actionGUID;

        public int MergeDuplicateID
        {
            get { return m_mergeDuplicateID; }
            set { m_mergeDuplicateID = value; }
        }

        public int ActionID
        {
            get { return m_actionID; }
            set { m_actionID = value; }
        }

        public Guid ActionGUID
        {
            get { return m_actionGUID; }
            set { m_actionGUID = value; }
        }
    }
}
