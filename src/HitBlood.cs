using UnityEngine;

/// <summary>
/// Component with empty Start and Update, attached for hit blood.
/// </summary>
public class HitBlood : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
