/*
 * Plays named clips on the object's legacy Animation; when there is none, the component logs an
 * error and removes itself in Awake.
 */
using UnityEngine;

public class UIGirl : MonoBehaviour
{
	private Animation anim;

	//	Awake before OnEnable, check animation first
	private void Awake()
	{
		anim = GetComponent<Animation>();

		if(anim == null)
		{
			Debug.LogError("No animation found, no need anim controller");
			Destroy(this);
			return;
		}

		// On its own layer, Sad is not stopped when a clip on another layer starts, and playing
		// Sad does not stop those clips.
		anim["Sad"].layer = 2;

	}//	Awake



	public void DoWork()
	{
		anim.Play("Work");
	}


	public void DoIdle()
	{
		anim.Play("Idle");
	}

	public void DoSpell()
	{
		anim.Play("Spell");
	}


	public void DoSad()
	{
		anim.Play("Sad");
	}

}//	Class end
