namespace GameUI.RateUs
{
    /// <summary>
    /// The stored answer to the rate-us window; None, the stored default, means never answered.
    /// </summary>
    public enum RateUsState
    {
        None,
        Yes,
        No,
        Later
    }
}
