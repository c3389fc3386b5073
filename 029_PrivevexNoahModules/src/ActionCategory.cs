namespace Privevex.Noah.Modules
{
    /// <summary>
    /// A category of actions that can be created (e.g. audiogram, fitting).
    /// </summary>
    public class ActionCategory : NoahObjectBase
    {
        private readonly string _name;
        private readonly string _description;

        internal ActionCategory(int code, string name, string description)
        {
            Id = code;
            _name = name;
            _description = description;
        }

        public int Code
        {
            get { return Id; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Description
        {
            get { return _description; }
        }
    }

    /// <summary>
    /// The categories of actions that can be created.
    /// </summary>
    public class ActionCategories : NoahObjectCollection<ActionCategory>
    {
        internal ActionCategories()
        {
        }
    }
}
