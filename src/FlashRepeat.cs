/*
 * Pulses a sprite's alpha with |sin(time)|, one full fade every π seconds, after starting fully
 * opaque on enable.
 */
using UnityEngine;

public class FlashRepeat : MonoBehaviour 
{
	public SpriteRenderer mySprite;
   
    void OnEnable()
    {
        var color = mySprite.color;
        color.a = 1f;

        mySprite.color = color;
    }

	void Update ()
	{
        var color = mySprite.color;
        color.a = Mathf.Abs(Mathf.Sin(Time.time));
        Debug.LogError(color.a);
        mySprite.color = color;
	}
}
