/*
 * Posts a celebrate story for a random map path, from map/1 to map/98.
 */
using CalriRio;
using UnityEngine;

public class UIFacebookPostCelebrateStoryButton : MonoBehaviour {
    public void OnClick() {
        GameFacebookManager.PostCelebrateStory(string.Format("map/{0}",Random.Range(1,99)), false, true);
    }
}
