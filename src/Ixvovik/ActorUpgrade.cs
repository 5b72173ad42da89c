/*
 * Row class that maps id, exp and ep.
 */
using Ixvovik;
using System.Collections.Generic;

namespace Ixvovik
{
    //角色升级所需EP表
    public class ActorUpgrade : SqlDataBase
    {
        public int id;
        public int exp;
        public int ep;

        public static ActorUpgrade Copy(ActorUpgrade other)
        {
            return new ActorUpgrade
            {
                id = other.id,
                exp = other.exp,
                ep = other.ep,
            };
        }
        /// <summary>
        /// Needs all three keys; Convert.ToInt32 converts whatever object the column returns, and a
        /// missing key throws.
        /// </summary>
        override public SqlDataBase InitWithAttributes(Dictionary<string, object> data)
        {
            id = System.Convert.ToInt32(data["id"]);
            exp = System.Convert.ToInt32(data["exp"]);
            ep = System.Convert.ToInt32(data["ep"]);
            return this;
        }

    }
}
