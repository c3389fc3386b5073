/*
 * Carries a category's numeric id, name, color text and order as settable properties. Nothing is
 * validated, so unset strings stay null and unset numbers stay zero.
 */
namespace Noah4DataObjects
{
    public class Category
    {
        int m_categoryId;
        string m_strName;
        string m_strColor;
        int m_order;

        public int id { get { return m_categoryId; } set { m_categoryId = value; } }
        public string Name { get { return m_strName; } set { m_strName = value; } }
        public string Color { get { return m_strColor; } set { m_strColor = value; } }
        public int Order { get { return m_order; } set { m_order = value; } }
    }
}
