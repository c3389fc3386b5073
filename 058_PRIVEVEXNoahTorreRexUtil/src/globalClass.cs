/*
 * Holds one TextRange shared across the program; search.DoSearch stores each match it selects
 * here.
 */
using System.Windows.Documents;

namespace PRIVEVEX.Noah.TorreRexUtil
{
    static class GlobalClass
    {
        private static TextRange t_globalVar;

        public static TextRange GlobalRange
        {
            get 
            {
                return t_globalVar;
            }
            set 
            {
                t_globalVar = value;
            }

        }

    }
}
