namespace Core.Tank
{
    /// <summary>
    /// Tower, cannon and bullet settings of one tank class, read by Shooting from
    /// Resources/Tank&lt;N&gt;ShootParams. BulletName and ExplName are prefab paths in Resources.
    /// </summary>
    public class ShootingParams
    {
        public float TowerLeftBorder, TowerRightBorder, TowerSpeed;
        public float CannonUpBorder, CannonDownBorder, CannonSpeed, CannonBackForce, CannonBackForceSpeed, ShootRate;
        public string BulletName;
        public int BulletSum;
        public float BulletRate, BulletLife, BulletStartSpeed;
        public float GravityX, GravityY, GravityZ;
        public string ExplName;
        public float ExplLifeTime;
    }
}
