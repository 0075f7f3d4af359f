/*
 * Editor context-menu check that, for each map id from 1 to _numSessions, builds a regular reward,
 * a bonus-wave reward and a list of madness-wave rewards, then logs every item. The two flags are
 * passed as the bonus and madness star settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardManagerTest : MonoBehaviour
{
    [SerializeField]
    private bool _2StarsBefore;
    [SerializeField]
    private bool _3StarsBefore;
    [SerializeField]
    private int _numSessions = 100;
    [ContextMenu("PRin100Prizes")]
    void RunTest()
    {
        for (int i=1; i <= _numSessions; i++)
        {
            List<BaseItem> rewards = new List<BaseItem>();
            rewards.Add(RewardManager.GenerateRegularReward(i, false));
            rewards.Add(RewardManager.GenerateBonusWaveReward(i, _2StarsBefore));
            rewards.AddRange(RewardManager.GenerateMadnessWaveRewards(i, _3StarsBefore));

            Debug.LogFormat("MapId:{0}", i);
            foreach(BaseItem item in rewards)
            {
                Debug.Log(item);
            }
        }
    }
}
