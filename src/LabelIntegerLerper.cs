/*
 * Animates a label's number from one value to another over several frames, then runs an optional
 * callback. Init sets the range and whether the value shows as an integer or a percentage; Play
 * must follow Init and starts the coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class LabelIntegerLerper : MonoBehaviour
{	
    UILabel _targetLabel;
	GameObject _myGO;
	UnityAction _onFinishEvent;
	[SerializeField] float _speed = 1;
	float _from;
	float _to = 10;
	float _current;
	bool _isPercentage;

    public void Init(int from,int to)
    {
		if (_targetLabel==null)
		{
            _targetLabel = GetComponent<UILabel>();
			if (_targetLabel==null)
			{
				return;
			}
		}
		_from = from;
		_to = to;
		_targetLabel.text = _from.ToString();
		_isPercentage = false;
	}

	public void Init(float from,float to)
    {
		if (_targetLabel==null)
		{
			_targetLabel = GetComponent<UILabel>();
			if (_targetLabel==null)
			{
				return;
			}
		}
		_from = from;
		_to = to;
		_targetLabel.text = _from.ToString();
		_isPercentage = true;
		
	}

	public void Play(UnityAction onFinishCallBack = null)
	{
		if (_targetLabel==null)
		{
			_targetLabel = GetComponent<UILabel>();
			if (_targetLabel==null)
			{
				return;
			}
		}
        _onFinishEvent = onFinishCallBack;
		_current = _from;
		StartCoroutine(LerpCoroutine());
    }

	IEnumerator LerpCoroutine()
	{
		// The direction decides which comparison ends the loop.
		var reverse = _from>_to;
		float moveTime = 0;
		float currentCount = 0;

		while(true)
		{
			yield return null;
			// moveTime reaches 1 after 1/_speed seconds; with _speed 2 that takes half a second,
			// and Lerp clamps beyond it.
			moveTime += Time.deltaTime*_speed;
			_current = Mathf.Lerp(_from,_to,moveTime);
			if (_isPercentage)
			{
				currentCount = _current;
				// Percentage values are fractions, so 0.5 is shown as 50%.
				_targetLabel.text = string.Format("{0}%",(currentCount*100).ToString("#"));
			}
			else
			{
			    // Truncation means the loop ends only once the integer part reaches the target.
			    currentCount = (int)_current;
				_targetLabel.text = currentCount.ToString();
			}
			if (!reverse && currentCount>=_to)
			{
				break;
			}else if (reverse && currentCount<=_to)
			{
				break;
			}
		}
		if (_onFinishEvent!=null)
		{
			_onFinishEvent();
		}
	}
}
