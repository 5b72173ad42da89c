using Ixvovik;
using UnityEngine;

/// <summary>
/// Page with no behaviour beyond what PageBase does in Init.
/// </summary>
public class TeamAddPage : PageBase
{

    public TeamAddPage()
    { 
    
    }
    // Use this for initialization
    void Start()
    {
       

    }

    public override void Init(params object[] options)
    {
        base.Init(options);
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
