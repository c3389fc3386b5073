namespace Privevex.Noah.Modules
{
    /// <summary>
    /// A manufacturer known to NOAH.
    /// </summary>
    public class Manufacturer : NoahObjectBase
    {
        private readonly string _name;

        internal Manufacturer(int id, string name)
        {
            Id = id;
            _name = name;
        }

        public new int Id
        {
            get { return base.Id; }
            private set { base.Id = value; }
        }

        public string Name
        {
            get { return _name; }
        }
    }

    /// <summary>
    /// The manufacturers known to NOAH.
    /// </summary>
    public class Manufacturers : NoahObjectCollection<Manufacturer>
    {
        internal Manufacturers()
        {
        }
    }
}
