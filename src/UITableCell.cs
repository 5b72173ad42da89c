/*
 * CellPadding holds the table's four inner margins; UITableCell is the base whose Init and Refresh
 * cells override.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class CellPadding {
    public float Left = 0;
    public float Right = 0;
    public float Top = 0;
    public float Bottom = 0;
}

public class UITableCell : MonoBehaviour {
    public virtual void Init() { }

    public virtual void Refresh(params object[] options) { }
}
