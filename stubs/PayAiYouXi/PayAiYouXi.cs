/*
 * Stand-in for PayAiYouXi, the game's wrapper of the 爱游戏 (China Telecom) billing SDK. No payment
 * is ever made: every request answers unpaid. Tests alone may set Paid to make it answer paid.
 */
public class PayAiYouXi
{
    public static readonly PayAiYouXi Instance = new PayAiYouXi();

    /// <summary>
    /// The answer every payment gets; false unless a test sets it.
    /// </summary>
    internal static bool Paid;

    /// <summary>
    /// Asks to pay for a product (none: unlock the game); true when paid.
    /// </summary>
    public bool Pay(string productId = null)
    {
        return Paid;
    }
}
