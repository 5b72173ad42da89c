/*
 * Three-state widget for a sub-task: SetStatus hides the text, done image and go button, then
 * shows the one matching the given state, so after each call only one is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITaskStatus : MonoBehaviour
{
	public enum status{
		unfinished,//未完成
		isDone,//已经完成
		go//前往
	}

	public Image _img;//已经完成的图片
	public Text _text;//未完成
	public Button _btn;//前往

	public void SetStatus(status stt)
	{
		_text.enabled = false;
		_img.enabled = false;
		_btn.gameObject.SetActive (false);
		if (stt == status.go) {
			_btn.gameObject.SetActive (true);
		}else if(stt == status.isDone){
			_img.enabled = true;
		}else if(stt == status.unfinished){
			_text.enabled = true;
		}
	}
}
