/*
 * Stores one callback and runs it whenever AnimationEnd is called; setting another replaces it.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimCallBackHelper : MonoBehaviour
{
	private UnityAction _animEndCallBack;

	public void InitAnimEndCallBack(UnityAction callBackAction)
	{
		_animEndCallBack = callBackAction;
	}

	public void AnimationEnd()
	{
		if (_animEndCallBack != null)
			_animEndCallBack();
	}

}
