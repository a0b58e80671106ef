/*
 * Insert accepts two strings and does nothing with them.
 */
using log4net;

namespace UAV
{
    public class Insert_Standard_ErrorLog
    {
        public static void Insert(string x,string y)
        {
        }

    }
}
