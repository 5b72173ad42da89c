/*
 * Drives the pause panel for GVE stages: Show activates it, loads the stored sensitivity into the
 * slider and sets the stage description key. The slider handler and the plus/minus handlers write
 * every change back to GlobalMiscData.Instance.Sensitivity. The exit handler passes its work as a
 * callback to the exit dialog; that callback notifies the server, clears the room state and loads
 * the coop page.
 */
using Ixvovik;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GVEPausePage : MonoBehaviour
{
    public Label title;
    public Label description;   // GVE关卡的描述
    public Slider slider;
    public Text sliderText;     // 显示滑动条的值
    float sensitivity;          // 缓存的灵敏度

    private void Awake()
    {
        RefreshSliderText();
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // The stored value is read before the slider is assigned, so the panel opens on the saved
        // sensitivity rather than the slider's previous position.
        sensitivity = GlobalMiscData.Instance.Sensitivity;
        description.Key = GVEManager.Instance.CurStage.ConfigData.desc;

        slider.value = sensitivity;

        RefreshSliderText();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the slider value as a whole percentage padded to two digits, e.g. 0.05 becomes "05"
    /// and 0.37 becomes "37".
    /// </summary>
    void RefreshSliderText()
    {
        sliderText.text = string.Format("{0:D2}", Convert.ToInt32((slider.value) * 100));
    }

    /// <summary>
    /// 当滑动条的值被修改时触发的函数
    /// </summary>
    public void OnSliderValueChanged()
    {
        RefreshSliderText();

        sensitivity = slider.value;

        GlobalMiscData.Instance.Sensitivity = sensitivity;
    }

    /// <summary>
    /// 按下离开按钮时触发的函数
    /// </summary>
    public void OnExitBtnClicked()
    {
        HudManager.Instance.PopGVEWillExitDialog(() =>
        {
            GVEManager.Instance.NotifyServerBeQuited();

            GVERoomManager.Instance.Clear();

            PageManager.Instance.GoScene("UIScene", "CoopPage");
        });
    }

    /// <summary>
    /// 点击继续按钮时触发的函数
    /// </summary>
    public void OnContinueBtnClicked()
    {
        Close();
    }

    /// <summary>
    /// 灵敏度加
    /// </summary>
    public void OnClickAdd()
    {
        slider.value += 0.01f;

        RefreshSliderText();

        sensitivity = slider.value;

        GlobalMiscData.Instance.Sensitivity = sensitivity;
    }

    /// <summary>
    /// 灵敏度减
    /// </summary>
    public void OnClickDec()
    {
        slider.value -= 0.01f;

        RefreshSliderText();

        sensitivity = slider.value;

        GlobalMiscData.Instance.Sensitivity = sensitivity;
    }
}
