namespace Noah4DataObjects
{
    /// <summary>
    /// Noah ActionArchive wrapper
    /// </summary>
    public class ActionArchive
    {
        int m_originalActionId;
        int m_modifiedActionId;

        /// <summary>
        ///  OriginalActionId value
        /// </summary>
        public int OriginalActionId
        {
            get { return m_originalActionId; }
            set { m_originalActionId = value; }
        }
        
        /// <summary>
        /// ModifiedActionId value
        /// </summary>
        public int ModifiedActionId
        {
            get { return m_modifiedActionId; }
            set { m_modifiedActionId = value; }
        }
    }
}
