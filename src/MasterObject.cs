/*
 * One tank's state as it goes over the wire: Conversion packs these fields, in this order, into 46
 * bytes. Positions, rotations, velocities, target and input are the values times ten as shorts.
 */
public class MasterObject
{
    public short PositionX, PositionY, PositionZ;
    public short RotationX, RotationY, RotationZ;
    public short VelocityX, VelocityY, VelocityZ;
    public short AngularVelocityX, AngularVelocityY, AngularVelocityZ;
    public short TargetPositionX, TargetPositionY, TargetPositionZ;
    public short InputAxisX, InputAxisY;
    public byte Type;
    public bool IsShoot, IsDie, IsGhost;
    public byte PowerUpType;
    public bool IsPowerUp;
    public short MaxHealt, Damage, Health;
}
