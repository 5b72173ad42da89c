/*
 * Callback delegate receiving an event name, a string-keyed parameter dictionary and a data
 * object.
 */
using UnityEngine;

namespace dralavia
{
    public delegate void DataEventCallback(
        string name, System.Collections.Generic.Dictionary<string, object> param, object data);
}
