/*
 * Moves on from the start page to the weapon replacement page, handing it the stage selection
 * currently held by SectionManager.
 */
using Ixvovik;
using UnityEngine;


/// <summary>
/// StartPage.
/// </summary>
public class StartPage : PageBase
{

    //构造函数；
//============================================================
    public StartPage()
    { 
    
    }

//重载父类函数；
//============================================================ 


//事件触发；
//============================================================
    


//UI变量；
//============================================================
     
// Use this for initialization
    void Start()
    {
    }


//帮助函数；
//============================================================
    public void OnNextPage()
    {
        // The selection is read at click time, so it reflects whatever SectionManager holds when
        // the button is pressed.
        StageSelect currentSectionSel = SectionManager.Instance.GetStageSelect();
        PageManager.Instance.GoPage("WeaponReplace", currentSectionSel);     
    }
}
