/*
 * Registers the tutorial: an arena prefab with a teaching mode, a ScenePrefab at
 * Scenes/SceneTutorials that points at it, the hidden step panels, and a scene factory for
 * World.TutorialScene. The scene factory reuses GameBuilder.BuildScene with TutorialsScene, then
 * marks the scene as a tutorial and hands it the panel prefab. Both the arena and the panels are
 * built once at registration and shared by every build of the scene. Arena wires the mode's
 * highlights, weapons and dummy, using Flash and Renderer to give each visible part its own
 * material.
 */
using UnityEngine;
using DraroNor.Core;
using DraroNor.Core.Other;
using DraroNor.Core.Weapon;
using DraroNor.Widgets;

namespace DraroNor.Example
{
    /// <summary>
    /// The tutorial: its game scene (the game scene with the tutorial controller and step panels)
    /// and its arena, Scenes/SceneTutorials (code 200).
    /// </summary>
    public static class TutorialBuilder
    {
        public static void Register()
        {
            // Built without a path; only the ScenePrefab below refers to it.
            GameObject arena = EngineHost.BuildPrefab(null, Arena);
            EngineHost.BuildPrefab("Scenes/SceneTutorials", () =>
            {
                GameObject go = new GameObject("SceneTutorials");
                go.AddComponent<ScenePrefab>().scene = arena;
                return go;
            });
            GameObject gui = EngineHost.BuildPrefab(null, Panels);
            EngineHost.RegisterScene(World.TutorialScene, () =>
            {
                TutorialsScene scene = GameBuilder.BuildScene<TutorialsScene>();
                // Set after BuildScene returns, so every field BuildScene fills is already in
                // place.
                scene.isTutorials = true;
                scene.tutorialsGui = gui;
            });
        }

        /// <summary>The step panels, all hidden until the controller shows one.</summary>
        static GameObject Panels()
        {
            GameObject go = new GameObject("GUI_Tutorials");
            GUITutorialsHook hook = go.AddComponent<GUITutorialsHook>();
            hook.stepMove = World.Child(go.transform, "StepMove", Vector3.zero);
            hook.stepThrowBox = World.Child(go.transform, "StepThrowBox", Vector3.zero);
            hook.stepTakeAxe = World.Child(go.transform, "StepTakeAxe", Vector3.zero);
            hook.stepClose = World.Child(go.transform, "StepClose", Vector3.zero);
            foreach (GameObject step in new[] { hook.stepMove, hook.stepThrowBox, hook.stepTakeAxe, hook.stepClose })
            {
                step.SetActive(false);
            }
            return go;
        }

        /// <summary>A floor with a flashing centre area, a box to throw, an axe and a dummy.</summary>
        static GameObject Arena()
        {
            GameObject go = new GameObject("Tutorials");
            SceneModuleManager module = go.AddComponent<SceneModuleManager>();
            // The camera sits 14 up and 14 back, tilted 45 degrees down; with equal height and
            // distance, that aims it at the origin.
            module.cameraPoistion = new Vector3(0f, 14f, -14f);
            module.cameraRotation = new Vector3(45f, 0f, 0f);
            module.cameraHorizontalMin = -8f;
            module.cameraHorizontalMax = 8f;
            module.lightsGroup = World.Child(go.transform, "Lights", Vector3.zero);
            module.startPosition = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                // Starts sit at x = -6 + 4i, giving -6, -2, 2 and 6, all at z = -6, one per seat.
                module.startPosition[i] = World.Child(go.transform, "Start" + (i + 1), new Vector3(-6f + 4f * i, 0f, -6f)).transform;
            }
            // An empty array rather than null: the tutorial has no prop groups.
            module.propGroups = new DynamicPropGroup[0];

            TutorialsMode mode = go.AddComponent<TutorialsMode>();
            GameObject center = World.Child(go.transform, "Center", Vector3.zero);
            mode.center = Flash(center);
            // The centre object is both a flashing highlight and a 3 by 2 by 3 box area for
            // TutorialCenterArea.
            center.AddComponent<BoxCollider>().size = new Vector3(3f, 2f, 3f);
            mode.centerArea = center.AddComponent<TutorialCenterArea>();

            mode.boxWeapon = WeaponBuilder.Add<ThrowWeapon>(go.transform, 1, new Vector3(-4f, 0.5f, 2f));
            mode.box = Flash(World.Child(mode.boxWeapon.gameObject.transform, "Highlight", Vector3.zero));
            mode.axeWeapon = WeaponBuilder.Add<MeleeWeapon>(go.transform, 2, new Vector3(4f, 0.5f, 2f));
            mode.axe = Flash(World.Child(mode.axeWeapon.gameObject.transform, "Highlight", Vector3.zero));
            // module.weapons lists the same two weapons the mode holds, box first.
            module.weapons = new BaseWeapon[] { mode.boxWeapon, mode.axeWeapon };

            GameObject man = World.Child(go.transform, "Dummy", new Vector3(0f, 0f, 6f));
            man.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
            mode.manHp = man.AddComponent<Hurtable>();
            // The dummy starts with 300 hit points.
            mode.manHp.hp = 300f;
            mode.man = man.AddComponent<TFlashMan>();
            mode.man.mrHead = Renderer(World.Child(man.transform, "Head", new Vector3(0f, 1.8f, 0f)));
            mode.man.mrBd = Renderer(World.Child(man.transform, "Body", new Vector3(0f, 1.2f, 0f)));
            mode.man.mrStick = Renderer(World.Child(man.transform, "Stick", new Vector3(0f, 0.5f, 0f)));
            mode.man.mrStub = Renderer(World.Child(man.transform, "Stub", Vector3.zero));
            // These are the same flash settings Flash gives the highlights: 128, 0.1 and 0.05.
            mode.man.cMaxInt = 128;
            mode.man.increaseGap = 0.1f;
            mode.man.increaseGapTimecount = 0.05f;
            return go;
        }

        static FlashObj Flash(GameObject go)
        {
            Renderer(go);
            // The MeshRenderer is added before the FlashObj.
            FlashObj flash = go.AddComponent<FlashObj>();
            flash.cMaxInt = 128;
            flash.increaseGap = 0.1f;
            flash.increaseGapTimecount = 0.05f;
            return flash;
        }

        static MeshRenderer Renderer(GameObject go)
        {
            MeshRenderer mr = go.AddComponent<MeshRenderer>();
            // A new material on each call, so no two flashing objects share one.
            mr.sharedMaterial = new Material();
            return mr;
        }
    }
}
