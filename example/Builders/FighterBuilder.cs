/*
 * Builds, once at registration, the prefabs a match needs: two particle effects, the playable
 * fighter body and its scoreboard copy, the belt, hat and back parts looked up by path, and the
 * three networked player objects. Register is the single entry point. It hands each factory lambda
 * to EngineHost.BuildPrefab and keeps the returned prefabs in static properties that other
 * builders read, so it has to run before anything that uses them. Body assembles the fighter from
 * Arm, Fist and Skin. Fist reads HitParticlePrefab, which is why that particle is built first.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;
using DraroNor.Core;
using DraroNor.Core.Character;

namespace DraroNor.Example
{
    /// <summary>
    /// The fighter prefabs (body, score body, the parts ConfigCharacters names) and the network
    /// player prefabs.
    /// </summary>
    public static class FighterBuilder
    {
        /// <summary>
        /// Set only by Register. GameBuilder.BuildScene copies this and the score body into its
        /// scene controller.
        /// </summary>
        public static GameObject CharacterPrefab { get; private set; }
        public static GameObject CharacterPrefabScore { get; private set; }
        public static GameObject GamePlayerPrefab { get; private set; }
        /// <summary>
        /// AiPlayerPrefab and SubPlayerPrefab are handed to the game manager when the game scene is
        /// built.
        /// </summary>
        public static GameObject AiPlayerPrefab { get; private set; }
        public static GameObject SubPlayerPrefab { get; private set; }
        /// <summary>The hit particle the fists and weapon hit boxes spawn.</summary>
        public static GameObject HitParticlePrefab { get; private set; }

        public static void Register()
        {
            // Assigned first so the property is already set when Body's Fist copies it into each
            // fist hit box.
            HitParticlePrefab = EngineHost.BuildPrefab(null, () => Particle("HitParticle"));
            // One dead particle prefab, not kept in a property, is shared by both the playable
            // body and the score body.
            GameObject dead = EngineHost.BuildPrefab(null, () => Particle("DeadParticle"));
            CharacterPrefab = EngineHost.BuildPrefab(null, () => Body("Character", dead));
            // Only the playable body gets the Characters tag; the score copy built next keeps the
            // default tag.
            CharacterPrefab.tag = "Characters";
            CharacterPrefabScore = EngineHost.BuildPrefab(null, () => Body("CharacterScore", dead));

            // The parts ConfigCharacters names: Characters/Belts/BeltNN, Hats/HatNN (and its score
            // form HatNN_score), Backs/BackNN.
            for (int i = 1; i <= 4; i++)
            {
                // Zero-padded to two digits: i = 3 gives "03", so the paths run Belt01 to Belt04,
                // Hat01 to Hat04 and so on. Because n is declared inside the loop, each lambda
                // captures its own value even if the factory runs after the loop has finished.
                string n = i.ToString("D2");
                EngineHost.BuildPrefab("Characters/Belts/Belt" + n, () => Belt("Belt" + n));
                EngineHost.BuildPrefab("Characters/Hats/Hat" + n, () => Item("Hat" + n, new Vector3(0, 0.75f, 0)));
                // The score hat is a separate prefab with the same setup offset as the ordinary
                // hat.
                EngineHost.BuildPrefab("Characters/Hats/Hat" + n + "_score", () => Item("Hat" + n + "_score", new Vector3(0, 0.75f, 0)));
                // Back parts sit 0.2 up and 0.35 behind the setup point; hats sit 0.75 up.
                EngineHost.BuildPrefab("Characters/Backs/Back" + n, () => Item("Back" + n, new Vector3(0, 0.2f, -0.35f)));
            }

            // The three player prefabs differ only in the NetworkBehaviour type that Player adds.
            GamePlayerPrefab = EngineHost.BuildPrefab(null, () => Player<GamePlayer>("GamePlayer"));
            AiPlayerPrefab = EngineHost.BuildPrefab(null, () => Player<AiPlayer>("AiPlayer"));
            SubPlayerPrefab = EngineHost.BuildPrefab(null, () => Player<SubPlayer>("SubPlayer"));
        }

        /// <summary>
        /// A particle prefab carries nothing but an AutoDelayDestroy with a one-second delay; the
        /// factory arena's spark is built the same way.
        /// </summary>
        static GameObject Particle(string name)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<AutoDelayDestroy>().delay = 1f;
            return go;
        }

        /// <summary>
        /// Every player prefab gets the Player tag, then a NetworkIdentity ahead of its T
        /// component. Register passes GamePlayer, AiPlayer or SubPlayer as T.
        /// </summary>
        static GameObject Player<T>(string name) where T : NetworkBehaviour
        {
            GameObject go = new GameObject(name);
            go.tag = "Player";
            go.AddComponent<NetworkIdentity>();
            go.AddComponent<T>();
            return go;
        }


        /// <summary>A fighter body, feet at the root; the upper body's sizes follow the constants
        /// of MixedCharacterUpperPart (clavicle at 1.64, shoulders 0.51 apart from the middle).</summary>
        static GameObject Body(string name, GameObject deadParticle)
        {
            GameObject root = new GameObject(name);
            MixedCharacter mc = root.AddComponent<MixedCharacter>();
            CharacterController cc = root.AddComponent<CharacterController>();
            cc.isGrounded = true;
            root.AddComponent<Hurtable>();
            root.AddComponent<NavMeshAgent>();
            // The controller, obstacle and audio sources all sit on the root object itself; only
            // the animators, armature and upper part live on children.
            mc.characterController = cc;
            mc.navMeshOb = root.AddComponent<NavMeshObstacle>();
            mc.mixedRoot = root;
            mc.movementSpeed = new Vector2(4.5f, 7f);
            mc.gravity = 20f;
            mc.sound = root.AddComponent<AudioSource>();
            // Three separate AudioSources, so the general sound and each weapon swing sound can
            // play at once without cutting each other off.
            mc.leftWeaponSuiSound = root.AddComponent<AudioSource>();
            mc.rightWeaponSuiSound = root.AddComponent<AudioSource>();
            mc.deadSound = new AudioClip();
            mc.throwSound = new AudioClip();
            mc.atkHeiSound = new AudioClip();
            mc.deadParticle = deadParticle;

            // Lower part: the factory skins the belt onto this armature and drops the mesh.
            MixedCharacterPrefab mp = root.AddComponent<MixedCharacterPrefab>();
            mp.lowerPartSkeleton = World.Child(root.transform, "LowerPart", Vector3.zero);
            mc.lowPartAnimator = mp.lowerPartSkeleton.AddComponent<Animator>();
            mp.lowerPartArmature = World.Child(mp.lowerPartSkeleton.transform, "Armature", Vector3.zero);
            // Hips sits 0.9 up under the armature. Belt builds a bone with the same name and
            // height, so a belt's skin lines up with this armature.
            Transform hips = World.Child(mp.lowerPartArmature.transform, "Hips", new Vector3(0, 0.9f, 0)).transform;
            mp.lowerPartMesh = World.Child(mp.lowerPartSkeleton.transform, "LowerMesh", Vector3.zero);
            // One submesh and one material here; belts use two.
            Skin(mp.lowerPartMesh, 1, hips);

            // Upper part: spine, two arms of four bodies each, hands and fists.
            GameObject upper = World.Child(root.transform, "UpperPart", new Vector3(0, 1.2f, 0));
            MixedCharacterUpperPart up = upper.AddComponent<MixedCharacterUpperPart>();
            mc.upperPart = up;
            // The upper part's own Rigidbody is the root of both arm chains, because Arm connects
            // each shoulder joint to it.
            up.upperRoot = upper.AddComponent<Rigidbody>();
            up.animator = upper.AddComponent<Animator>();
            up.smr = upper.AddComponent<SkinnedMeshRenderer>();
            up.smr.material = new Material();
            // Shoulders are mirrored about the middle: -0.51 on the left and 0.51 on the right.
            // The upper part sits at 1.2 and each shoulder 0.44 above it, which puts the clavicle
            // at 1.64.
            Rigidbody[] left = Arm("Left", up, -0.51f);
            Rigidbody[] right = Arm("Right", up, 0.51f);
            // Arm returns shoulder, upper arm, elbow and lower arm in that order, so indices 0 to
            // 3 map onto these fields.
            up.shoulderLeft = left[0]; up.upperArmLeft = left[1]; up.elbowLeft = left[2]; up.lowerArmLeft = left[3];
            up.shoulderRight = right[0]; up.upperArmRight = right[1]; up.elbowRight = right[2]; up.lowerArmRight = right[3];
            // Hands hang 0.5 below the lower arm, the same drop as the elbow below the upper arm.
            up.handLeft = World.Child(up.lowerArmLeft.transform, "HandLeft", new Vector3(0, -0.5f, 0));
            up.handRight = World.Child(up.lowerArmRight.transform, "HandRight", new Vector3(0, -0.5f, 0));
            up.fistLeft = Fist("FistLeft", up.handLeft.transform);
            up.fistRight = Fist("FistRight", up.handRight.transform);

            // The faces sit 0.75 up and 0.3 forward of the upper part, so they move with it. The
            // eight faces are named as four levels, each with an on-hit twin.
            GameObject faces = World.Child(upper.transform, "Emojis", new Vector3(0, 0.75f, 0.3f));
            MixedEmojis emojis = faces.AddComponent<MixedEmojis>();
            mc.emojis = emojis;
            emojis.normalFace = World.Child(faces.transform, "NormalFace", Vector3.zero);
            emojis.normalOnHit = World.Child(faces.transform, "NormalOnHit", Vector3.zero);
            emojis.littleHurt = World.Child(faces.transform, "LittleHurt", Vector3.zero);
            emojis.littleOnHit = World.Child(faces.transform, "LittleOnHit", Vector3.zero);
            emojis.midHurt = World.Child(faces.transform, "MidHurt", Vector3.zero);
            emojis.midOnHit = World.Child(faces.transform, "MidOnHit", Vector3.zero);
            emojis.dyingFace = World.Child(faces.transform, "DyingFace", Vector3.zero);
            emojis.dyingOnhit = World.Child(faces.transform, "DyingOnHit", Vector3.zero);
            return root;
        }

        /// <summary>Shoulder, upper arm, elbow, lower arm: each a body jointed to the one before.</summary>
        static Rigidbody[] Arm(string side, MixedCharacterUpperPart up, float x)
        {
            // The names and offsets arrays must keep the same length and order as the field
            // assignments in Body.
            string[] names = { "Shoulder", "UpperArm", "Elbow", "LowerArm" };
            // Only the shoulder is moved out sideways by x, and only the elbow is moved down 0.5;
            // the upper and lower arm sit on their parent's origin.
            Vector3[] at = { new Vector3(x, 0.44f, 0), Vector3.zero, new Vector3(0, -0.5f, 0), Vector3.zero };
            Rigidbody[] arm = new Rigidbody[4];
            // last starts at the upper part's body and, after each pass, moves to the segment just
            // made. This gives a chain: upper root, shoulder, upper arm, elbow, lower arm, each a
            // child of and jointed to the one before.
            Rigidbody last = up.upperRoot;
            for (int i = 0; i < 4; i++)
            {
                GameObject go = World.Child(last.transform, names[i] + side, at[i]);
                arm[i] = go.AddComponent<Rigidbody>();
                go.AddComponent<CharacterJoint>().connectedBody = last;
                last = arm[i];
            }
            return arm;
        }

        /// <summary>A fist: its own body is the drag point; its hit box is off until dragged.</summary>
        static MixedCharacterFist Fist(string name, Transform hand)
        {
            GameObject go = World.Child(hand, name, Vector3.zero);
            MixedCharacterFist fist = go.AddComponent<MixedCharacterFist>();
            fist.draggingPoint = go.AddComponent<Rigidbody>();
            fist.draggingBall = World.Child(go.transform, "Ball", Vector3.zero);
            GameObject box = World.Child(go.transform, "CBox", Vector3.zero);
            BoxCollider collider = box.AddComponent<BoxCollider>();
            collider.size = new Vector3(0.2f, 0.2f, 0.2f);
            collider.enabled = false;
            fist.cbox = box.AddComponent<FistCBox>();
            fist.cbox.damage = 60;
            fist.cbox.sound = box.AddComponent<AudioSource>();
            fist.cbox.hitCharacterParticlePrefab = HitParticlePrefab;
            return fist;
        }

        /// <summary>A skinned mesh of subMeshes parts, one material each, on the given bone.</summary>
        static void Skin(GameObject go, int subMeshes, Transform bone)
        {
            // A fresh Mesh and fresh Materials on every call, so no two skins share them.
            SkinnedMeshRenderer smr = go.AddComponent<SkinnedMeshRenderer>();
            smr.sharedMesh = new Mesh();
            smr.sharedMesh.subMeshCount = subMeshes;
            // A single bone, so the whole mesh follows the given transform.
            smr.bones = new[] { bone };
            Material[] materials = new Material[subMeshes];
            for (int i = 0; i < subMeshes; i++)
            {
                materials[i] = new Material();
            }
            smr.materials = materials;
        }

        /// <summary>A belt: belt and shorts materials, skinned on a bone named as the body's.</summary>
        static GameObject Belt(string name)
        {
            GameObject root = new GameObject(name);
            Transform hips = World.Child(root.transform, "Hips", new Vector3(0, 0.9f, 0)).transform;
            // Two submeshes with one material each, for the belt and the shorts.
            Skin(World.Child(root.transform, "BeltMesh", Vector3.zero), 2, hips);
            return root;
        }

        static GameObject Item(string name, Vector3 setupPosition)
        {
            GameObject root = new GameObject(name);
            // setupPosition is the only data the item carries; Register passes the hat and back
            // offsets.
            root.AddComponent<MixedCharacterCustomizeItem>().setupPosition = setupPosition;
            return root;
        }
    }
}
