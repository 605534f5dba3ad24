/*
 * Bridges the game's purchase requests to the billing SDK. Initial registers for GE_BUY_ASK; the
 * handler asks PayAiYouXi to pay for the product id and pushes GE_BUY_RESPONSE with the same id
 * only when the payment went through, so the shop and revive grant nothing for an unpaid request.
 */
using System.Collections.Generic;

public class PurchaseSystem
{
    public static readonly PurchaseSystem Instance = new PurchaseSystem();

    public void Initial()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_BUY_ASK, HandlerEvents);
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId == GAME_EVENT_ID.GE_BUY_ASK)
        {
            string productId = vParam[0];
            if (PayAiYouXi.Instance.Pay(productId))
            {
                CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_BUY_RESPONSE, productId);
            }
        }
    }
}
