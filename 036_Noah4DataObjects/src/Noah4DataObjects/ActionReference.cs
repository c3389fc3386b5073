/*
 * Holds an action ID and a reference number as one mutable pair. Both properties read and write
 * their backing fields directly, with no checks.
 */
namespace Noah4DataObjects
{
    public class ActionReference
    {
        int m_actionID;
        int m_reference;

        /// <summary>
        /// ActionID value
        /// </summary>
        public int ActionID
        {
            get { return m_actionID; }
            set { m_actionID = value; }
        }

        /// <summary>
        /// Reference value
        /// </summary>
        public int Reference
        {
            get { return m_reference; }
            set { m_reference = value; }
        }
    }
}
