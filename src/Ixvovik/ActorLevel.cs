/*
 * Maps one level row into six integer fields.
 */
using Ixvovik;
using System.Collections.Generic;

namespace Ixvovik
{
    public class ActorLevel : SqlDataBase
    {
        public int id;
        public int lv;
        public int ep;
        public int atk;
        public int hp;
        public int def;

        /// <summary>
        /// Returns a new instance with every field copied from other.
        /// </summary>
        public static ActorLevel Copy(ActorLevel other)
        {
            return new ActorLevel
            {
                id = other.id,
                lv = other.lv,
                ep = other.ep,
                atk = other.atk,
                hp = other.hp,
                def = other.def,
            };
        }
        /// <summary>
        /// Each of the six keys must be present in data, or the dictionary indexer throws; values
        /// are converted with Convert.ToInt32.
        /// </summary>
        override public SqlDataBase InitWithAttributes(Dictionary<string, object> data)
        {
            id = System.Convert.ToInt32(data["id"]);
            lv = System.Convert.ToInt32(data["lv"]);
            ep = System.Convert.ToInt32(data["ep"]);
            atk = System.Convert.ToInt32(data["atk"]);
            hp = System.Convert.ToInt32(data["hp"]);
            def = System.Convert.ToInt32(data["def"]);
            return this;
        }
    }
}
