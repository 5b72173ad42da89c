/*
 * Two-state switch that slides a bar image between two x positions, with on and off captions on
 * two child Labels. Awake sets the state to off, so State reads false afterwards.
 */
using UnityEngine;
using Ixvovik;

public class OptionWidget : MonoBehaviour 
{
	public UnityEngine.UI.Image _bar;
	public float[] _pos;
	public Label[] _onOff;

	private bool _bState = true;
	private float _currPos;
	
	public bool State
	{
		get
		{
			return _bState;
		}
	}
	
	void Awake()
	{
		// With fewer than two positions, off falls back to 0 and on to the bar's width.
		if (_pos == null || _pos.Length < 2)
		{
			_pos = null;
			_pos = new float[2];
			_pos[0] = 0;
			_pos[1] = _bar.rectTransform.sizeDelta.x;
		}
		
		// Replaces any serialized array with the child Labels, inactive ones included; index 0
		// gets the on caption and index 1 the off caption.
		_onOff = this.gameObject.GetComponentsInChildren<Label>(true);
		if (_onOff == null)
		{
			_onOff = this.gameObject.GetComponentsInChildren<Label>(false);
		}
		
		Assert.Be(_onOff.Length == 2, "OptionWidget onOff label err 1");
		
		SetState(false);
	}
	
	public void SetState(bool state)
	{
		_bState = state;
		if (_bState == true)
		{
			_currPos = _pos[1];
		}
		else
		{
			_currPos = _pos[0];
		}
		
		SetPos();
	}
	
	public void SetTitle(string on, string off)
	{
		if (_onOff != null)
		{
			_onOff[0].Text = on;
			_onOff[1].Text = off;
		}
	}
	
	private void SetPos()
	{
		_bar.rectTransform.anchoredPosition = 
			new Vector2(_currPos, _bar.rectTransform.anchoredPosition.y);
	}
}
