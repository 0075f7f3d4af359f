/*
 * Keeps an NGUI UITexture showing the latest render texture announced by SettingManager. The
 * handler is attached in Awake and detached in OnDestroy, so the static event keeps no reference
 * to a destroyed component.
 */
using UnityEngine;
using CalriRio;

[RequireComponent(typeof(UITexture))]
public class TextureUpdator : MonoBehaviour {

    UITexture _texture;

    void Awake()
    {
        _texture = GetComponent<UITexture>();
        SettingManager.renderTextureCreatedEvent += ChangeTexture;
    }

    void OnDestroy()
    {
        SettingManager.renderTextureCreatedEvent -= ChangeTexture;
    }

    void ChangeTexture(Texture texture)
    {
        if (_texture == null)
        {
            return;          
        }

        _texture.mainTexture = texture;
        // Anchoring all four sides to the parent with zero offsets makes the widget match the
        // parent's bounds each time the texture changes.
        _texture.SetAnchor(transform.parent);
        _texture.leftAnchor.absolute = 0;
        _texture.rightAnchor.absolute = 0;
        _texture.topAnchor.absolute = 0;
        _texture.bottomAnchor.absolute = 0;

        Debug.Log("parent pos: " + transform.parent.localPosition);

        Debug.LogFormat("TextureUpdator.ChangeTexture: widgetSize:{0}/{1}", _texture.width, _texture.height);

        Debug.LogFormat("TextureUpdator. ScreenWidth:{0} ScreenHeight:{1}", Screen.width, Screen.height);
    }
}
