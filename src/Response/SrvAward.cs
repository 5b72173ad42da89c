/*
 * A data holder with three public integer fields and no behaviour.
 */
using UnityEngine;

namespace Response
{
    public class SrvAward
    {
        public int id;
        public int count;
        public int rev;
    }

}
