/*
 * Advances from a prologue scene according to which scene is loaded. The first tutorial scene
 * moves on to the second, the third returns to the main UI page, and any other scene is left as it
 * is.
 */
using Ixvovik;
using UnityEngine;


/// <summary>
/// ProloguePage.
/// </summary>
public class ProloguePage : MonoBehaviour
{
    //构造函数；
//============================================================
    public ProloguePage()
    { 
    
    }

//变量申明；
//============================================================
    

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
    public void OnEnterNextPrologue()
    {
        // From the first tutorial scene, background music is stopped and sub-level 1020 is set
        // before switching to the second tutorial scene.
        if(Application.loadedLevelName ==  GameRoot.TUTORIAL_01)
        {
            UIAudioManager.Instance.StopBgMusic();
            SectionManager.Instance.SetSubLevelId(1020);
            PageManager.Instance.GoScene(GameRoot.TUTORIAL_02);     

        }
        if(Application.loadedLevelName == GameRoot.TUTORIAL_03)
        {
            PageManager.Instance.GoScene("UIScene", "GameMainPage");
        }
    }
}
