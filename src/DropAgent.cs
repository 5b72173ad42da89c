/*
 * Implements HLAgent with Init and Drop bodies that do nothing.
 */
using UnityEngine;

/// <summary>
/// 掉落代理
/// </summary>
public class DropAgent : HObject, HLAgent
{
    public void Init(HObject owner)
    {
    }

    public void Drop()
    {
    }
}
