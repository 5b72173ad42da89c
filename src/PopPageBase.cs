/*
 * Base for popup pages. Init registers the page with PageManager's popup list, and Close
 * unregisters it, sends UI_PopPage_Destory with the object's name, and destroys the object.
 */
using UnityEngine;

/// <summary>
/// 内容描述：弹窗页面，继承自PageBase类
/// </summary>
public class PopPageBase : PageBase
{
    #region 初始化
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="options"></param>
    public override void Init(params object[] options)
    {
        base.Init(options);
        PageManager.Instance.PushPopPage(this);
    }
    #endregion

    #region 页面关闭时执行
    /// <summary>
    /// 页面关闭时执行
    /// </summary>
    public override void Close()
    {
        // Unregisters before destroying, so the page is no longer tracked when the event fires.
        PageManager.Instance.PopPopPage(this);
        EventDispatcher.SendEvent(UIEventKeyDef.UI_PopPage_Destory, gameObject.name);
        Destroy(gameObject);
    }
    #endregion

}
