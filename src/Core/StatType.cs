namespace Core
{
    /// <summary>
    /// Upgradeable tank stats, in the order of the garage's stat bars.
    /// </summary>
    public enum StatType
    {
        Control,
        Speed,
        Axeleration,
        Damage,
        Health
    }
}
