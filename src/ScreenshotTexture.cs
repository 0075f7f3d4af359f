/*
 * Shows the latest ScreenshotCamera texture on this UI texture once it exists, and destroys that
 * texture when disabled.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UITexture))]
public class ScreenshotTexture : MonoBehaviour {

    void OnEnable()
    {
        StartCoroutine(SetTextureCoroutine());        
    }

    IEnumerator SetTextureCoroutine()
    {
        while (ScreenshotCamera.texture == null)
        {
            yield return null;
        }

        GetComponent<UITexture>().mainTexture = ScreenshotCamera.texture;
    }

    void OnDisable()
    {                
        // Unity compares a destroyed object equal to null, so the next enable waits for a new
        // capture.
        Destroy(ScreenshotCamera.texture);
    }
}
