using UnityEngine;

// It is necessary to call the animation callback
// https://youtrack.jetbrains.com/issue/RSRP-361184
public class AnimationUtil : MonoBehaviour
{
    /// <summary>
    /// Called by name from an animation event, so the name must stay as it is.
    /// </summary>
    public void OnWinPageStarStart()
    {
        UIAudioManager.Instance.PlayEffect(UIAudioDefs.UI_WinPage_Star);
    }
}
