/*
 * Adds the moving hazards to an arena object built elsewhere: AddLasers for the laser arena and
 * AddFactory for the factory arena. Each starts with ArenaBuilder.AddCrash for its crash type on
 * the same arena and module. The laser and stamper groups carry a NetworkIdentity on their parent
 * object. Each group component gets direct references to the children it switches, all of which
 * start inactive.
 */
using UnityEngine;
using UnityEngine.Networking;
using DraroNor.Core;

namespace DraroNor.Example
{
    /// <summary>
    /// The hazards of the laser arena and the factory arena.
    /// </summary>
    public static class HazardBuilder
    {
        /// <summary>Four laser lines across the floor (shadow, beam, kill block each), firing
        /// every few seconds; on the crash they all stay on.</summary>
        public static void AddLasers(GameObject arena, SceneModuleManager module)
        {
            // The crash component is added before the hazards, with the same module passed
            // through.
            ArenaBuilder.AddCrash<CrashLaser>(arena, module);

            GameObject go = World.Child(arena.transform, "Lasers", Vector3.zero);
            go.AddComponent<NetworkIdentity>();
            go.AddComponent<VolumetricLineSettings>();
            LaserGroup lasers = go.AddComponent<LaserGroup>();
            lasers.sound = go.AddComponent<AudioSource>();
            lasers.startDelay = 5f;
            lasers.activeLoopGap = 4f;
            lasers.stopBeforeEnd = 20f;
            GameObject[] shadows = new GameObject[4], beams = new GameObject[4], blocks = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // Lines sit at x = -4.5 + 3i, giving -4.5, -1.5, 1.5 and 4.5: 3 apart and centred.
                // The beam and kill block sit 1 above the shadow.
                Vector3 at = new Vector3(-4.5f + 3f * i, 0f, 0f);
                shadows[i] = World.Child(go.transform, "Shadow" + (i + 1), at);
                beams[i] = World.Child(go.transform, "Laser" + (i + 1), at + new Vector3(0f, 1f, 0f));
                blocks[i] = World.Child(go.transform, "KillBlock" + (i + 1), at + new Vector3(0f, 1f, 0f));
                // Each kill block is 0.5 wide, 2 high and 20 long along z, so it covers a strip
                // across the floor.
                blocks[i].AddComponent<BoxCollider>().size = new Vector3(0.5f, 2f, 20f);
                blocks[i].AddComponent<KillBlock>();
                shadows[i].SetActive(false);
                beams[i].SetActive(false);
                blocks[i].SetActive(false);
            }
            // Fields 1 to 4 take array indices 0 to 3.
            lasers.shadow1 = shadows[0]; lasers.shadow2 = shadows[1]; lasers.shadow3 = shadows[2]; lasers.shadow4 = shadows[3];
            lasers.laser1 = beams[0]; lasers.laser2 = beams[1]; lasers.laser3 = beams[2]; lasers.laser4 = beams[3];
            lasers.killBlock1 = blocks[0]; lasers.killBlock2 = blocks[1]; lasers.killBlock3 = blocks[2]; lasers.killBlock4 = blocks[3];
        }

        /// <summary>Three stampers over the floor, turning fans, a kill block under the floor edge
        /// and an electric fence.</summary>
        public static void AddFactory(GameObject arena, SceneModuleManager module)
        {
            ArenaBuilder.AddCrash<CrashFactory>(arena, module);

            GameObject go = World.Child(arena.transform, "Stampers", Vector3.zero);
            go.AddComponent<NetworkIdentity>();
            FactoryHumGroup group = go.AddComponent<FactoryHumGroup>();
            // Stampers sit at x -5, 0 and 5, all 6 above the floor.
            group.hum1 = Stamper(group, new Vector3(-5f, 6f, 0f));
            group.hum2 = Stamper(group, new Vector3(0f, 6f, 0f));
            group.hum3 = Stamper(group, new Vector3(5f, 6f, 0f));

            for (int i = 0; i < 2; i++)
            {
                // Fans sit at x -8 and 8, 4 up and 8 back, each with startFans on.
                World.Child(arena.transform, "Fan" + (i + 1), new Vector3(-8f + 16f * i, 4f, 8f)).AddComponent<Fans>().startFans = true;
            }

            // A 40 by 40 slab 5 below the floor, so anything that falls past the floor edge
            // reaches a kill block.
            GameObject pit = World.Child(arena.transform, "KillBlock", new Vector3(0f, -5f, 0f));
            pit.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);
            pit.AddComponent<KillBlock>();

            GameObject fence = World.Child(arena.transform, "ElecBlock", new Vector3(0f, 1f, -8f));
            // The fence is 16 wide, 2 high and 0.5 thick, lying across the arena at z = -8.
            fence.AddComponent<BoxCollider>().size = new Vector3(16f, 2f, 0.5f);
            ElecBlock elec = fence.AddComponent<ElecBlock>();
            elec.sound = fence.AddComponent<AudioSource>();
            // Each AddFactory call builds a new spark prefab, with no path, used only by this
            // fence.
            elec.hitCharacterParticlePrefab = EngineHost.BuildPrefab(null, () =>
            {
                GameObject spark = new GameObject("ElecSpark");
                spark.AddComponent<AutoDelayDestroy>().delay = 1f;
                return spark;
            });
        }

        /// <summary>A stamper lying on its side (local back is world down), dropping 4.5 to the
        /// floor in FactoryHum.HUMDOWN_TIME and rising in HUMUP_TIME; its box is the crush zone.</summary>
        static FactoryHum Stamper(FactoryHumGroup group, Vector3 at)
        {
            GameObject go = World.Child(group.gameObject.transform, "Stamper", at);
            // The -90 degree turn about x is what makes the stamper's local back point world down.
            go.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
            FactoryHum hum = go.AddComponent<FactoryHum>();
            hum.fGroup = group;
            hum.startDelay = 5f;
            hum.activeLoopGap = 3f;
            hum.stopBeforeEnd = 10f;
            // The stamper starts at y 6 and stops at 1.5, so the 4.5 in both speeds below is 6 -
            // 1.5. Dividing that distance by the down and up times makes each travel take exactly
            // that long.
            hum.targetY = 1.5f;
            hum.targetYSpeed = 4.5f / FactoryHum.HUMDOWN_TIME;
            hum.targetYSpeedUp = 4.5f / FactoryHum.HUMUP_TIME;
            hum.sound = go.AddComponent<AudioSource>();
            hum.bCollider = go.AddComponent<BoxCollider>();
            hum.bCollider.size = new Vector3(3f, 4f, 4f);
            // The shadow is a child of the group, not of the stamper, so it stays on the floor
            // 0.05 up under the stamper's x and z instead of moving and turning with it. It starts
            // hidden.
            hum.shadow = World.Child(group.gameObject.transform, "StamperShadow", new Vector3(at.x, 0.05f, at.z));
            hum.shadow.SetActive(false);
            return hum;
        }
    }
}
