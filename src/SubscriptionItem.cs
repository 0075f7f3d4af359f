/*
 * Adds no members; all of its behavior is inherited from BaseItem.
 */
using CalriRio;

public class SubscriptionItem : BaseItem
{
}
