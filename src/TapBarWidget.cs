/*
 * A tab bar made of buttons. Awake and ReLoad call Init, which removes the listeners it added
 * before, adds a click listener per button and remembers each button's original sprite. A click or
 * SetIndex marks one index as current. SwitchSelect then gives the current button its highlight
 * sprite and the others their original sprites. After a click, the optional delegate receives the
 * index and the button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TapBarWidget : MonoBehaviour {

	/// <summary>
	/// 所有按键
	/// </summary>
	public Button[] _buttons;
	/// <summary>
	/// 按键的亮图
	/// </summary>
	public Sprite[] _selects;
	/// <summary>
	/// 击按键情的委托
	/// </summary>
	[ActionAttribute( typeof(void), typeof(int), typeof(Button) )]
	public TapBarAction _clickDelegate;

	private int _currIdx;
	private Sprite[] _normalSpr;
	private UnityEngine.Events.UnityAction[] _delegate;
	
	/// <summary>
	/// 设置当前激活的按键
	/// </summary>
	/// <param name="idx">Idx.</param>
	public void SetIndex(int idx){
		_currIdx = idx;
		Refresh();
	}
	
	public void SetClickDelegate(Action<int, Button> dg)
	{
		// Replaces any delegate set in the Inspector with one that wraps the given action.
		_clickDelegate = new TapBarAction();
		_clickDelegate.InitWithAction(dg);
	}

	/// <summary>
	/// 重新加载
	/// </summary>
	/// <param name="idx">Idx.</param>
	public void ReLoad(int idx = 0){
		Init(idx);
	}

	
	/// <summary>
	/// Removes only the listeners this widget added, so calling Init again does not stack handlers
	/// on the buttons.
	/// </summary>
	private void Reset(){
		if(_delegate != null)
		{
			for(int i=0;i<_buttons.Length;i++){
				if(i < _delegate.Length){
					_buttons[i].onClick.RemoveListener(_delegate[i]);
				}
			}
		}
		_normalSpr = null;
		_delegate = null;
		_currIdx = 0;
	}
	

	private void Awake () {
		Init(_currIdx);
	}
	private void Init(int index = 0){
		Reset();
		if(_buttons != null && _buttons.Length > 0)
		{
			_normalSpr = new Sprite[_buttons.Length];
			_delegate = new UnityEngine.Events.UnityAction[_buttons.Length];
			for(int i=0;i<_buttons.Length;i++){
				// Copying the loop variable gives each lambda its own index. Without it, every
				// button would report the final value of i.
				int idx = i;
				_delegate[i] = () => {OnClick(idx);};
				_buttons[i].onClick.AddListener(_delegate[i]);
				// Records the sprite before any override so unselected buttons can show it again.
				_normalSpr[i] = _buttons[i].image.sprite;
			}
			_currIdx = index;
		Refresh();
		}
	}

	private void OnClick(int idx){
		_currIdx = idx;
		Refresh();
		if(_clickDelegate != null)
			_clickDelegate.Execute(_currIdx, _buttons[_currIdx]);
	}

	/// <summary>
	/// With 3 highlight sprites, index 4 falls back to _selects[0]. An empty array gives null, and
	/// then the override is left unchanged.
	/// </summary>
	private Sprite GetSelectSprite(int idx){
		if(_selects.Length <= 0){
			return null;
		}
		if(idx >= _selects.Length){
			return _selects[0];
		}
		return _selects[idx];
	}
		
	private Sprite GetNormalSprite(int idx){
		if(_normalSpr == null){
			return null;
		}
		return _normalSpr[idx];
	}

	private void Refresh(){
		SwitchSelect();
	}

	private void SwitchSelect(){
		for(int i=0;i<_buttons.Length;i++){
			if(_currIdx == i){
				Sprite sp = GetSelectSprite(i);
				if(sp != null){
					// The image keeps its current override when no sprite is available.
					_buttons[i].image.overrideSprite = sp;
				}
			}else{
				Sprite sp = GetNormalSprite(i);
				if(sp != null){
					_buttons[i].image.overrideSprite = sp;
				}
			}
		}
	}

}
