/*
 * Sets the attached RawImage's texture whenever SettingManager announces a new render texture. It
 * subscribes in Awake and unsubscribes in OnDestroy, so the static event drops the handler.
 */
using UnityEngine;
using UnityEngine.UI;
using CalriRio;

[RequireComponent(typeof(RawImage))]
public class TextureUpdatorUnity : MonoBehaviour {

    RawImage _texture;

    void Awake()
    {
        _texture = GetComponent<RawImage>();
        SettingManager.renderTextureCreatedEvent += ChangeTexture;
    }

    void OnDestroy()
    {
        SettingManager.renderTextureCreatedEvent -= ChangeTexture;
    }

    void ChangeTexture(Texture texture)
    {
        if (_texture != null)
        {
            _texture.texture = texture;
        }
    }
}
