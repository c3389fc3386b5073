/*
 * Pairs a patient ID with a category ID and also keeps a category string. Nothing here keeps that
 * string consistent with the ID, so callers must set both.
 */
namespace Noah4DataObjects
{
    public class CategoryReference
    {
        int m_patientId;
        int m_categoryId;
        string m_strCategory;

        public int PatientId
        {
            get { return m_patientId; }
            set { m_patientId = value; }
        }
        public int CategoryId
        {
            get { return m_categoryId; }
            set { m_categoryId = value; }
        }
        public string Category
        {
            get { return m_strCategory; }
            set { m_strCategory = value; }
        }
    }
}
