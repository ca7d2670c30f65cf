/*
 * Anything that bullets and mines can hurt; a negative amount heals.
 */
public interface IDamageable
{
    void Damage(float damageTaken);
}
