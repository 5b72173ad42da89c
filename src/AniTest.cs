/*
 * Debug component. Each Update turns any set inspector flag into one AniAgent.PlayState call and
 * then clears that flag.
 */
using UnityEngine;

public class AniTest : MonoBehaviour {
	public AniAgent _aniagnet;

	public bool _stopPlayBlend;
	public bool _playBlend;
	public bool _playBlend2;

	private int frameCount = 0;
	// Use this for initialization
	void Start () 
	{
	}
	void Update()
	{
		frameCount++;
		if(_stopPlayBlend)
		{

			_aniagnet.PlayState("state",1);
			_stopPlayBlend = false;
		}
		if(_playBlend)
		{
			_aniagnet.PlayState(1);
			_playBlend = false;
		}
		if(_playBlend2)
		{
			_aniagnet.PlayState(2);
			_playBlend2 = false;
		}
	}
}
