using System;

namespace Privevex.Noah.NoahServerRESTModel
{
    /// <summary>
    /// What every stored object of the model carries: its id and when it was made.
    /// </summary>
    public class BasicObject
    {
        public int ID { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
