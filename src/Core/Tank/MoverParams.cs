namespace Core.Tank
{
    /// <summary>
    /// Movement settings of one tank class, read by Mover from Resources/Tank&lt;N&gt;Params.
    /// </summary>
    public class MoverParams
    {
        public float SpeedMoveMax, SpeedMove, SpeedRotMax, SpeedRot;
        public float CenterMaxX, CenterMaxY, CenterMaxZ;
        public float LenghtOfRayRight, LenghtOfRayLeft;
        public int InverseRight, InverseLeft, NumOfMaterial;
        public float LenghOfSpringsX, LenghOfSpringsY, LenghOfSpringsZ, PowerOfSprings;
        public float RotStopForce;
    }
}
