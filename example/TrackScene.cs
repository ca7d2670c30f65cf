// The three tracks as the editor would have them, scene build indices 1 to 3: small rings run
// clockwise, so holding the steering at one value drives a tank round through every checkpoint.
// Each has the ground tagged Track, the RaceManager with its checkpoints and their return dots, the
// start dots, the camera dot, pickups, pads, a bridge and scrolling textures.
using Core.Race;
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static class TrackScene
    {
        public const float RADIUS = 12f;
        public const int CHECKPOINTS = 6;

        /// <summary>
        /// The point of the ring at the given angle, in degrees, with a tank's heading there.
        /// </summary>
        private static GameObject At(string name, Transform parent, float angle, float radius, float height, params System.Type[] components)
        {
            float rad = angle * Mathf.Deg2Rad;
            GameObject go = Go(name, parent, new Vector3(Mathf.Cos(rad) * radius, height, Mathf.Sin(rad) * radius), components);
            go.transform.localRotation = Quaternion.Euler(0f, 180f - angle, 0f);
            return go;
        }

        private static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
        {
            BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        public static void Build(int track)
        {
            Transform root = Go("Track" + track, null).transform;
            GameObject ground = Go("Ground", root, new Vector3(0f, -0.5f, 0f));
            ground.tag = "Track";
            Box(ground, new Vector3(100f, 1f, 100f), false);

            GameObject race = Go("RaceManager", root, typeof(RaceManager));
            race.tag = "RaceManager";
            Set(race.GetComponent<RaceManager>(), "_targetCheckPoints", CHECKPOINTS * 3);
            for (int i = 0; i < CHECKPOINTS; i++)
            {
                float angle = 150f - i * 360f / CHECKPOINTS;
                GameObject checkpoint = At("CheckPoint_" + i, race.transform, angle, RADIUS, 1f, typeof(Checkpoint));
                Box(checkpoint, new Vector3(10f, 4f, 10f), true);
                Set(checkpoint.GetComponent<Checkpoint>(), "_actNum", i);
                Transform dots = Go("ReturnDots", checkpoint.transform).transform;
                for (int d = 0; d < 4; d++)
                    At("ReturnDot_" + (d + 1), root, angle, RADIUS + d - 1.5f, 0f).transform.SetParent(dots, true);
            }
            // The player's dot, 1, is last in the lane of dot 2; dots 3 and 4 make the inner lane.
            float[] startAngles = { 200f, 178f, 192f, 170f };
            for (int d = 1; d <= 4; d++)
                At("StartDot_" + d, root, startAngles[d - 1], d <= 2 ? RADIUS + 1f : RADIUS - 1.5f, 0f);
            GameObject camDot = Go("CamDot", root, new Vector3(0f, 35f, -25f));
            camDot.tag = "CamDot";
            camDot.transform.localRotation = Quaternion.Euler(50f, 0f, 0f);

            foreach (float angle in new[] { 120f, 0f })
            {
                GameObject getter = At("PowerUp" + angle, root, angle, RADIUS, 1f, typeof(AudioSource), typeof(PowerUpGetter));
                Box(getter, new Vector3(5f, 3f, 5f), true);
            }
            GameObject healer = At("Healer", root, -60f, RADIUS, 1f, typeof(AudioSource), typeof(Healer));
            Box(healer, new Vector3(5f, 3f, 5f), true);
            GameObject pad = At("Pad", root, 60f, RADIUS, 0.5f, typeof(PowerUp_Scr));
            Box(pad, new Vector3(5f, 1f, 5f), true);
            Set(pad.GetComponent<PowerUp_Scr>(), "_speedPU", new PowerUp_Scr.SpeedPU());
            Set(pad.GetComponent<PowerUp_Scr>(), "_jumpPU", new PowerUp_Scr.JumpPU());

            Box(At("Bridge", root, -120f, RADIUS, 4.5f), new Vector3(8f, 1f, 8f), false);

            GameObject water = Go("Water", root, new Vector3(0f, 0.01f, 0f), typeof(MeshRenderer), typeof(TextureRotator));
            water.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material("Water") };
            Set(water.GetComponent<TextureRotator>(), "_changePeriod", 3f);
            Set(water.GetComponent<TextureRotator>(), "_maxSpeed", 0.2f);
            GameObject billboard = Go("Billboard", root, new Vector3(0f, 5f, 30f), typeof(MeshRenderer), typeof(OffsetMat_Scr));
            billboard.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material("Billboard") };
            Set(billboard.GetComponent<OffsetMat_Scr>(), "_timeBeiond", 1f);
            Set(billboard.GetComponent<OffsetMat_Scr>(), "_offsetLength", 0.2f);
        }
    }
}
