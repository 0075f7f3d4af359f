/*
 * Slot for one incoming game request, showing the sender plus a title, subtitle, hint and icon
 * chosen by the request type.
 */
using Prime31;
using CalriRio;
using UnityEngine;

public class UIFacebookRequestSlot : UIFacebookPlayerSlot {
    [SerializeField] UILabel _titleLabel;
    [SerializeField] UILabel _subtitleLabel;
    [SerializeField] UILabel _hintLabel;
    [SerializeField] UISprite _iconSprite;
    [HideInInspector]
    public GameFacebookRequest request;

    public void Set(UIFacebookRequests facebookRequests, GameFacebookRequest request) {
        // The base Set fills in the sender's name and picture, and a null sender leaves them
        // unchanged.
        Set(request.fromInfo);
        _scrollSelectableSlots = facebookRequests;
        this.request = request;
        // Only the two energy types set texts and icon. Any other type keeps the previous ones
        // from this reused slot.
        switch (request.requestActionType) {
            case FacebookGameRequestActionType.SendEnergy:
                _titleLabel.text = LocalizeUtils.Localize(TermCategory.Social, "Energy Received");
                _subtitleLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Social, "{0} sent you a energy", request.fromName);
                _hintLabel.text = LocalizeUtils.Localize(TermCategory.Social, "Accept and send energy back!");
                _iconSprite.spriteName = "Coffee";
                _iconSprite.MakePixelPerfectFixHeight(102);
                break;
            case FacebookGameRequestActionType.AskEnergy:
                _titleLabel.text = LocalizeUtils.Localize(TermCategory.Social, "Energy Asked");
                _subtitleLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Social, "{0} is out of energies!", request.fromName);
                _hintLabel.text = LocalizeUtils.Localize(TermCategory.Social, "Help your friend out!");
                _iconSprite.spriteName = "attack";
                _iconSprite.MakePixelPerfectFixHeight(40);
                break;
        }
    }
}
