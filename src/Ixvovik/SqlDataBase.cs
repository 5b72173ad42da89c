using System.Collections.Generic;

namespace Ixvovik
{
    /// <summary>
    /// Base for row classes; overrides fill fields from a column map.
    /// </summary>
    public class SqlDataBase
    {
        public virtual SqlDataBase InitWithAttributes(Dictionary<string, object> data)
        {
            // The base returns null, so a subclass that does not override it produces no
            // initialised object.
            return null;
        }
    }
}
