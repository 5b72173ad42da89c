using Ixvovik;
using UnityEngine;


/// <summary>
/// WinResultPage.
/// </summary>
public class WinResultPage : PageBase
{
    //构造函数；
    //============================================================
    public WinResultPage()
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

    // Update is called once per frame
    void Update()
    {
    }


    //帮助函数；
    //============================================================
    public void OnReturnGame()
    {
        // Leaves the result screen by loading the UI scene straight to the main page.
        PageManager.Instance.GoScene("UIScene", "GameMainPage");
    }
}
