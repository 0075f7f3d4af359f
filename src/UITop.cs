/*
 * Shows the coin and gem counts in two labels, rewriting them from CurrencyManager change events
 * that are attached in Awake and detached in OnDestroy.
 */
using UnityEngine;

public class UITop : MonoBehaviour
{
    [SerializeField]
    private UILabel _gemCountLabel;
    [SerializeField]
    private UILabel _coinCountLabel;
    
    #region mono

    void Awake()
    {
        CurrencyManager.coinsChangedEvent += UpdateCoin;
        CurrencyManager.gemsChangedEvent += UpdateGem;
    }

    #endregion

    private void UpdateGem(int token)
    {
        _gemCountLabel.text = token.ToString();
    }

    private void UpdateCoin(int coins)
    {
        _coinCountLabel.text = coins.ToString();
    }

    void OnDestroy()
    {
        CurrencyManager.gemsChangedEvent -= UpdateGem;
        CurrencyManager.coinsChangedEvent -= UpdateCoin;
    }
    
}
