// The prefabs as the editor would have them, under an inactive holder: three tanks (classes 0, 1
// and 2) with the children and components the tank scripts look up, the mine and the explosions.
// Missing art is blank: renderers with one material, no meshes.
using Core.PowerUps;
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static class TankPrefabs
    {
        /// <summary>
        /// Builds the shared pieces once (the tank explosion, the mine and the mine's explosion)
        /// under the holder, then three tanks that all point at them; the returned array is indexed
        /// by tank class, so tanks[2] is class 2.
        /// </summary>
        public static GameObject[] Build(Transform holder)
        {
            GameObject tankExplosion = Go("TankExplosion", holder);
            GameObject mine = Go("Mine", holder, typeof(BoxCollider), typeof(Bomb));
            BoxCollider mineBox = mine.GetComponent<BoxCollider>();
            // The mine's box is a trigger with centre 0.5 and height 1, so it spans local heights
            // 0 to 1 over a 3 by 3 footprint.
            mineBox.isTrigger = true;
            mineBox.center = new Vector3(0f, 0.5f, 0f);
            mineBox.size = new Vector3(3f, 1f, 3f);
            Set(mine.GetComponent<Bomb>(), "_explPref", Go("MineExplosion", holder));

            GameObject[] tanks = new GameObject[3];
            for (int i = 0; i < tanks.Length; i++)
                tanks[i] = Tank(i, holder, tankExplosion, mine);
            return tanks;
        }

        private static GameObject Tank(int classOfTank, Transform holder, GameObject explosion, GameObject mine)
        {
            GameObject tank = Go("Tank" + classOfTank, holder, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(Tank_Scr), typeof(Bot_Scr));
            tank.tag = "Tank";
            Rigidbody body = tank.GetComponent<Rigidbody>();
            body.mass = 100f;
            body.drag = 3f;
            body.angularDrag = 5f;
            BoxCollider box = tank.GetComponent<BoxCollider>();
            // Centre 1 and height 2 put the tank's box from 0 to 2 above its root; it reaches 2
            // forward and 2 back, half of its length of 4.
            box.center = new Vector3(0f, 1f, 0f);
            box.size = new Vector3(3f, 2f, 4f);
            Transform t = tank.transform;

            Transform bodyTrans = Go("Body", t, new Vector3(0f, 0.8f, 0f)).transform;
            Transform tower = Go("Tower", bodyTrans, new Vector3(0f, 0.6f, 0f)).transform;
            // Offsets stack down Body, Tower, Cannon and ShootPoint: 0.8 + 0.6 + 0.1 = 1.5 up and
            // 0.5 + 1.6 = 2.1 forward of the root.
            Transform cannon = Go("Cannon", tower, new Vector3(0f, 0.1f, 0.5f)).transform;
            Go("ShootPoint", cannon, new Vector3(0f, 0f, 1.6f));
            Transform dots = Go("CollidersAndDots", t).transform;
            Go("RightRayDot", dots, new Vector3(1.2f, 0.5f, 0f));
            Go("LeftRayDot", dots, new Vector3(-1.2f, 0.5f, 0f));
            // At z 2.1 the front dot sits just past the box's front face at 2; the bot takes it as
            // its origin dot.
            Transform front = Go("FrontDot", dots, new Vector3(0f, 1f, 2.1f)).transform;
            foreach (string track in new[] { "Track_R", "Track_L" })
                Go(track, t, typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material("Track") };
            Go("Target", t, new Vector3(0f, 1.2f, 20f));
            Hidden(Go("Ball", t));
            GameObject shield = Hidden(Go("Shield", t, typeof(BoxCollider)));
            shield.tag = "Shield";
            shield.GetComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
            // The shield box, 4 by 3 by 5 at the same centre height, encloses the tank's 3 by 2 by
            // 4 box on every side.
            shield.GetComponent<BoxCollider>().size = new Vector3(4f, 3f, 5f);

            // The power-ups are plain objects made for each tank, while every tank's BombPU plants
            // the one shared mine from 4 behind the root, past the box's rear face at -2.
            SpeedPU speed = new SpeedPU();
            Set(speed, "_thrusterA", Hidden(Go("ThrusterA", t)));
            Set(speed, "_thrusterB", Hidden(Go("ThrusterB", t)));
            BombPU bomb = new BombPU();
            Set(bomb, "_bombPref", mine);
            Set(bomb, "_plantPoint", Go("PlantPoint", t, new Vector3(0f, 0f, -4f)).transform);
            ShieldPU shieldPU = new ShieldPU();
            Set(shieldPU, "_shield", shield);

            Tank_Scr main = tank.GetComponent<Tank_Scr>();
            Set(main, "_audioShoot", new AudioClip { name = "Shot" });
            Set(main, "_classOfTank", (byte)classOfTank);
            Set(main, "_destroyedPref", explosion);
            Set(main, "_speedPU", speed);
            Set(main, "_jumpPU", new JumpPU());
            Set(main, "_bombPU", bomb);
            Set(main, "_shieldPU", shieldPU);
            Bot_Scr bot = tank.GetComponent<Bot_Scr>();
            Set(bot, "_mainScr", main);
            Set(bot, "_originDotTrans", front);
            return tank;
        }
    }
}
