/*
 * Keeps timers by index in a map for lookup and in a list for ticking in insertion order. The
 * first timer added for an index stays, and later ones for that index are ignored.
 */
using System.Collections.Generic;

using Ixvovik;

public class EventTimerManager
{
    private Dictionary<int, HEventTimer> map = new Dictionary<int, HEventTimer>();
    private List<HEventTimer> list = new List<HEventTimer>();

    public void AddTimer(int index, HEventTimer timer)
    {
        if (!map.ContainsKey(index))
        {
            map[index] = timer;
            list.Add(timer);
        }
    }

    public void OnTick()
    {
        for (int i = 0; i < list.Count; i++)
        {
            // The argument is the list position, not the map key: timers added under 13 and then 5
            // are ticked with 0 and 1.
            list[i].OnTick(i);
        }
    }

    public HEventTimer this[int index]
    {
        get
        {
            HEventTimer t = null;
            map.TryGetValue(index, out t);

            return t;
        }
    }
}
