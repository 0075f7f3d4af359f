/*
 * Gives a reward every few waves. While enabled, it listens for wave changes. On each multiple of
 * _rewardWaveCount, it builds a coin or gem CurrencyItem, plays the matching clip, switches to
 * idle eight seconds later, and passes the item to itemRewardedEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using CalriRio;
using System;

public class MascotRewarder : MonoBehaviour {
    
	
    [SerializeField]
    private int _rewardWaveCount = 5;
    [SerializeField]
    private float _coinMultiplier = 4f;
    [SerializeField]
    private int _gemWaveThreshold = 20;
    [SerializeField]
    private float _gemMultiplier = 0.05f;

    public static event UnityAction<CurrencyItem> itemRewardedEvent;

    [SerializeField]
    private AnimationClip _coinRewardClip = null;

    [SerializeField]
    private AnimationClip _gemRewardClip = null;

    [SerializeField]
    private AnimationClip _idleClip = null;

    private Animation _anim = null;

    void Awake() {
        _anim = GetComponent<Animation>();
    }

    void OnEnable() {
        WaveManager.waveChangedEvent += CheckReward;
    }

    void OnDisable() {
        WaveManager.waveChangedEvent -= CheckReward;
    }

    private void CheckReward(int waveCount, int dummy) {
        if (waveCount % _rewardWaveCount == 0) {
            bool isGem = false;
            if (waveCount >= _gemWaveThreshold) {
                // Gem odds fall as waves rise: with a threshold of 20, wave 20 gives 0.3 and wave
                // 40 gives 0.15. Below the threshold the reward is coins.
                isGem = UnityEngine.Random.value < 0.3f * _gemWaveThreshold / waveCount;
            }
            CurrencyItem item;
            if (isGem) {
                // At least one gem: wave 20 × 0.05 gives 1, and wave 60 gives 3.
                item = new CurrencyItem(ItemType.Gem, UnityEngine.Mathf.Max(1, UnityEngine.Mathf.RoundToInt(waveCount * _gemMultiplier)));
                if (_anim != null) {
                    _anim.CrossFade(_gemRewardClip.name);
                    // Invoke finds the method by its name string, so renaming StopDancing breaks
                    // the return to idle.
                    Invoke("StopDancing", 8);
                }
            }
            else {
                // Wave 5 × 4 gives 20 coins.
                item = new CurrencyItem(ItemType.Coin, Mathf.Max(1, Mathf.RoundToInt(waveCount * _coinMultiplier)));
                if (_anim != null) {
                    _anim.CrossFade(_coinRewardClip.name);
                    Invoke("StopDancing", 8);
                }
            }

            if (itemRewardedEvent != null) {
                itemRewardedEvent(item);
            }
        }
    }

    private void StopDancing() {
        _anim.CrossFade(_idleClip.name);
    }
}
