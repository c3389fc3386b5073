namespace Privevex.Noah.Modules
{
    /// <summary>
    /// A category of modules (e.g. fitting, measurement); at most so many modules of one category run at once.
    /// </summary>
    public class ModuleCategory : NoahObjectBase
    {
        private readonly ModuleCategories _parent;

        internal ModuleCategory(int code, ModuleCategories parent)
        {
            Id = code;
            _parent = parent;
        }

        public int Code
        {
            get { return Id; }
        }

        public ModuleCategories Parent
        {
            get { return _parent; }
        }

        internal ModuleCategory Clone()
        {
            return new ModuleCategory(Id, null);
        }
    }

    /// <summary>
    /// The categories of the registered modules.
    /// </summary>
    public class ModuleCategories : NoahObjectCollection<ModuleCategory>
    {
        internal ModuleCategories()
        {
        }
    }
}
