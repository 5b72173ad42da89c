using UnityEngine;

/// <summary>
/// Page with no behaviour of its own; everything comes from PageBase.
/// </summary>
public class mianpage : PageBase
{

    // Use this for initialization
    void Start () {
	
	}
}
