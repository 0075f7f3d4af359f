/*
 * Hides the logo when its animation ends plus half a second, or after five seconds if that comes
 * first, then shows the currency UI and main menu and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class UILogo : UIBase {
    [SerializeField]
    Animation _logoAnim;
    bool _isHiding = false;

    IEnumerator Start() {
        Invoke("CheckHideLogo", 5f);

        yield return null;

        while (_logoAnim.isPlaying) {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        HideLogo();
    }

    void CheckHideLogo() {
        if (!_isHiding) HideLogo();
    }

    void HideLogo() {
        _isHiding = true;

        Hide();

        CurrencyManager.ToggleUI();
        UIMainMenu.DoToggle();

        Destroy(gameObject);
    }
}
