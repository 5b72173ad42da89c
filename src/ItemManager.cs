/*
 * Wraps a server JSON array of item id and count pairs in a ConsumeSrvData, which keeps the mapped
 * array in its data field.
 */
using LitJson;
using UnityEngine;

public class ConsumeItemSrvData
{
    public int id;
    public int count;

    public ConsumeItemSrvData()
    {

    }
}

public class ConsumeSrvData
{
    public ConsumeItemSrvData[] data;

    public ConsumeSrvData()
    {

    }

    public static ConsumeSrvData CreateWithSrvJsonData(JsonData data)
    {
        ConsumeSrvData info = new ConsumeSrvData();
        // The JSON passed in must itself be the array, not an object that holds one.
        info.data = JsonMapper.ToObject<ConsumeItemSrvData[]>(data.ToJson());
        return info;
    }
}
