// Stand-in for the accounting host's Sage.AOF.WorkingSet: a bag of named values that a caller fills
// and the transaction service reads when it posts.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Sage.STO.TransactionService")]

namespace Sage.AOF
{
    public class WorkingSet
    {
        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

        public void AddValue(string key, object value)
        {
            mValues[key] = value;
        }

        internal object GetValue(string key)
        {
            object value;
            return mValues.TryGetValue(key, out value) ? value : null;
        }
    }
}
