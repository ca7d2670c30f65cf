namespace Core.Tank
{
    /// <summary>
    /// Race camera settings of one tank class, read by CameraClass from
    /// Resources/Tank&lt;N&gt;CamParams.
    /// </summary>
    public class CamParams
    {
        public float Speed, SpeedOfChangeHeight;
        public float OffSetPosX, OffSetPosY, OffSetPosZ;
        public float OffSetRotX, OffSetRotY, OffSetRotZ;
        public float DeltaHeight;
    }
}
