namespace Privevex.Noah.Modules
{
    /// <summary>
    /// The modules registered with the NOAH client.
    /// </summary>
    public class Modules : NoahObjectCollection<Module>
    {
        private readonly GlobalObjects _parent;

        internal Modules(GlobalObjects parent)
        {
            _parent = parent;
        }

        internal GlobalObjects Parent
        {
            get { return _parent; }
        }
    }
}
