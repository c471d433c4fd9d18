using System.Collections.Generic;
using UnityEngine;
using DraroNor.Core;
using DraroNor.Core.Other;
using DraroNor.Core.Weapon;
using DraroNor.Widgets;

namespace DraroNor.Example
{
    /// <summary>
    /// The arenas of ConfigScenes: each Scenes/SceneNN prefab holds a ScenePrefab whose scene is
    /// the arena (SceneModuleManager, start positions, lights, crash dealer, a weapon rack, weapons).
    /// Code 3 is the laser arena and code 4 the factory arena (HazardBuilder).
    /// </summary>
    public static class ArenaBuilder
    {
        public static void Register()
        {
            for (int code = 1; code <= 8; code++)
            {
                int c = code;
                GameObject arena = EngineHost.BuildPrefab(null, () => BuildArena(c));
                EngineHost.BuildPrefab("Scenes/Scene" + c.ToString("D2"), () =>
                {
                    GameObject go = new GameObject("Scene" + c.ToString("D2"));
                    go.AddComponent<ScenePrefab>().scene = arena;
                    return go;
                });
            }
        }

        static GameObject BuildArena(int code)
        {
            GameObject arena = new GameObject("Arena" + code.ToString("D2"));
            SceneModuleManager module = arena.AddComponent<SceneModuleManager>();
            module.cameraPoistion = new Vector3(0f, 12f, -14f);
            module.cameraRotation = new Vector3(40f, 0f, 0f);
            module.cameraHorizontalMin = -6f;
            module.cameraHorizontalMax = 6f;
            module.outlineColor = new Color(0f, 0f, 0f);
            module.outlineMin = 0.1f;
            module.outlineMax = 0.4f;
            module.outlineColor2 = new Color(0.2f, 0.2f, 0.2f);
            module.outlineMin2 = 0.2f;
            module.outlineMax2 = 0.6f;
            module.outlineColor3 = new Color(0.4f, 0.4f, 0.4f);
            module.outlineMin3 = 0.3f;
            module.outlineMax3 = 0.8f;

            module.startPosition = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                module.startPosition[i] = World.Child(arena.transform, "Start" + (i + 1), new Vector3(i % 2 == 0 ? -6f : 6f, 0f, i < 2 ? -3f : 3f)).transform;
            }
            module.lightsGroup = World.Child(arena.transform, "Lights", new Vector3(0f, 10f, 0f));

            if (code == 3)
            {
                HazardBuilder.AddLasers(arena, module);
            }
            else if (code == 4)
            {
                HazardBuilder.AddFactory(arena, module);
            }
            else
            {
                AddCrash<CrashDealer>(arena, module);
            }

            // Two weapons lie loose; two stand in the rack, which is prop group 1.
            List<BaseWeapon> weapons = new List<BaseWeapon>();
            Place(weapons, WeaponBuilder.Add<MeleeWeapon>(arena.transform, 1, new Vector3(-3f, 0f, 0f)), 1);
            Place(weapons, WeaponBuilder.Add<ThrowWeapon>(arena.transform, 2, new Vector3(3f, 0f, 0f)), 1);
            if (code == 3)
            {
                // The laser arena has a laser sword too.
                Place(weapons, WeaponBuilder.Add<LaserSword>(arena.transform, 5, new Vector3(0f, 0f, -4f)), 1);
            }
            GameObject rack = World.Child(arena.transform, "Rack", new Vector3(0f, 0f, 4f));
            DynamicPropGroup group = rack.AddComponent<DynamicPropGroup>();
            group.identifier = 1;
            Place(weapons, WeaponBuilder.Add<PolearmWeapon>(rack.transform, 3, new Vector3(-0.5f, 1f, 0f)), 2);
            Place(weapons, WeaponBuilder.Add<DualWeapon>(rack.transform, 4, new Vector3(0.5f, 1f, 0f)), 2);
            group.props = weapons.FindAll(w => w.status == 2).ToArray();
            module.propGroups = new DynamicPropGroup[] { group };
            module.weapons = weapons.ToArray();
            return arena;
        }

        /// <summary>The arena's crash: everyone killed at 3 s, the round over at 5 s.</summary>
        public static T AddCrash<T>(GameObject arena, SceneModuleManager module) where T : CrashDealer
        {
            T crash = arena.AddComponent<T>();
            crash.crashingTimeCountKill = 3f;
            crash.crashingTimeCountMax = 5f;
            module.crashDealer = crash;
            return crash;
        }

        /// <summary>A weapon the builder gave (none yet while it gives none), loose (1) or placed
        /// (2); a placed one falls in front of the rack when the rack crashes.</summary>
        static void Place(List<BaseWeapon> weapons, BaseWeapon w, byte status)
        {
            if (w == null)
            {
                return;
            }
            w.status = status;
            w.crashPosition = w.transform.position + new Vector3(0f, -1f, -1f);
            w.crashRotation = new Vector3(0f, 0f, 90f);
            weapons.Add(w);
        }
    }
}
