/*
 * Counts the gold and element totals up on their labels. Start sets the targets and calls
 * ResultValueAnimation every 0.02 s, and each tick steps both counters until they reach their
 * targets.
 */
using Ixvovik;
using UnityEngine.SocialPlatforms;

using UnityEngine;


/// <summary>
/// WinAnimaiton.
/// </summary>
public class WinAnimaiton : PageBase
{
    public Animator ani;
    private float I_Exp;
    private float glod ;
    private float element ;
    private int i;
    private int a;
    private int b;
    private float s;
    public Label lib_glod;
    public Label lib_Exp;
    public Label lib_element;

    // Use this for initialization
    void Start()
    {
        I_Exp = 120f;
        glod = 8000f;
        element = 700f;
        float percent = 1/glod;
 
       InvokeRepeating("ResultValueAnimation", 0, 0.02f);
    }
    /// <summary>
    /// 动画执行
    /// </summary>
    /// <param name="name"></param>
    private void ResultPlayStart_2(string name)
    {
        ani = gameObject.GetComponent<Animator>();
        ani.Play(name);
    }

    private void ResultPlayStart()
    { 

    }

    private void ResultValueAnimation()
    {
        ResultValueAnimationGlod();
        ResultValueAnimationElement();
    }
    private void ResultValueAnimationGlod()
    {
        // Each tick adds glod / 60 in integer steps, 133 for 8000, so the label shows 0 to 7980
        // over 61 ticks and then the exact 8000; element steps by 11 towards 700.
        if (a < glod)
        {
            lib_glod.Text = a.ToString();
            a = a + ((int)glod / 60);
        }
        else
        {
            lib_glod.Text = glod.ToString();
        }
    }

    private void ResultValueAnimationElement()
    {        
        if (i < element)
        {
            lib_element.Text = i.ToString();
            i = i + ((int)element / 60);
        }
        else
        {
            lib_element.Text = element.ToString();
        }
    }

    private void CanclAnimation()
    { 
        // CancelInvoke with no arguments stops the repeating tick started in Start.
        CancelInvoke();
    }
    private void Update()
    {
    }
}
