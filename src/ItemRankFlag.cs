/*
 * Sets the attached Image's sprite from a rank: rank 0 takes the star sprites and any other rank
 * the moon ones, with beShadow choosing the shadow variant.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemRankFlag : MonoBehaviour {
	public Sprite _star;

	public Sprite _starShadow;

	public Sprite _moon;

	public Sprite _moonShadow;

	Image _image;

	void Awake ()
	{
		_image = GetComponent<Image> ();
	}

	public void Init(int rank, bool beShadow)
	{
		switch (rank) {
		case 0: // star
		{
			if(beShadow) {
				_image.sprite = _starShadow;
			} else {
				_image.sprite = _star;
			}
		}
			break;
		default: // moon
		{
			if(beShadow) {
				_image.sprite = _moonShadow;
			} else {
				_image.sprite = _moon;
			}
		}
			break;
		}

	}
}
