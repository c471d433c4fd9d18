/*
 * Plays whole games through the World and EngineHost test harness and checks fighter behaviour end
 * to end. Each test starts a fresh game on a new data folder, steers it with the Input stub's axes
 * and buttons, and advances time with EngineHost.RunFrame or RunSeconds. It then reads the results
 * back from players, bodies, weapons and the sync strings. Players are found by the "Player" tag,
 * and a player's body is found through its main character. Tests ending in
 * Assert.Empty(EngineHost.Errors) also require that no error was reported during the run.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using DraroNor.Core;
using DraroNor.Core.Character;
using DraroNor.Core.Weapon;
using DraroNor.Example;

namespace DraroNor.Tests
{
    /// <summary>Fighters: spawn, input, hits, weapons, robots, local players.</summary>
    public class FighterTests
    {
        /// <summary>
        /// Starts the world on a fresh data folder and runs one frame before calling into
        /// MenuBuilder.Scene. It then chooses local multiplayer or single player and runs 1.2 s,
        /// which is past the 1 s noted below, so that input given later reaches the fighter.
        /// </summary>
        static GameScene StartGame(bool localMulti)
        {
            World.Start(TestSetup.NewDataFolder());
            EngineHost.RunFrame();
            if (localMulti)
                MenuBuilder.Scene.OnMenuLocalMultiPlayers();
            else
                MenuBuilder.Scene.OnMenuSinglePlayer();
            // Input is forwarded once the first state string is applied (after 1 s).
            EngineHost.RunSeconds(1.2f);
            return GameScene.GetGameSceneSingleton();
        }

        /// <summary>
        /// Collects the T component of every object tagged "Player" and drops the objects that have
        /// none, so the array can be empty but never holds null.
        /// </summary>
        static T[] Players<T>() where T : Component
        {
            return GameObject.FindGameObjectsWithTag("Player").Select(p => p.GetComponent<T>()).Where(p => p != null).ToArray();
        }

        /// <summary>
        /// Takes the first player that is not a SubPlayer. First throws if there is none, so every
        /// test needs a started game.
        /// </summary>
        static GamePlayer Human() { return Players<GamePlayer>().First(p => !(p is SubPlayer)); }

        /// <summary>Runs a test as is, or in a culture that writes decimals with a comma, as many
        /// machines do: the sync strings must read back the same.</summary>
        static void InCulture(bool commaDecimals, System.Action test)
        {
            // The previous culture is kept so that the finally block puts it back even when the
            // test throws, and later tests in the same process see the usual culture.
            CultureInfo culture = CultureInfo.CurrentCulture;
            if (commaDecimals)
            {
                // The invariant culture is read-only, so a clone is changed instead. Only the
                // separator differs, so a value such as 4.5 is written "4,5".
                CultureInfo c = (CultureInfo)CultureInfo.InvariantCulture.Clone();
                c.NumberFormat.NumberDecimalSeparator = ",";
                CultureInfo.CurrentCulture = c;
            }
            try { test(); }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        /// <summary>
        /// Leads from a player to its MixedCharacter, whose transform, layer and parts the tests
        /// inspect.
        /// </summary>
        static MixedCharacter Body(GamePlayer p) { return p.GetMainCharacter().GetCharacter(); }

        /// <summary>The status field of a weapon in the sync string "W;x;y;z;id;status;...".</summary>
        static string SyncedStatus(string sync, int id)
        {
            // Splitting on 'W' gives one entry per weapon. Splitting an entry on ';' leaves an
            // empty field first, so the id is at index 4 and the status at index 5. For example,
            // "W;1;0;2;7;3" gives "",1,0,2,7,3, and id 7 yields "3". First throws when no weapon
            // has the id.
            return sync.Split('W').Select(e => e.Split(';')).First(f => f.Length > 5 && f[4] == id.ToString())[5];
        }

        [Fact]
        public void SinglePlayerSpawnsLocalFighterOnSeatOne()
        {
            GameScene gs = StartGame(false);
            GamePlayer gp = Human();
            MixedCharacter body = Body(gp);

            // The only local player gets seat (site) 1 and controller 1. The second local player
            // below gets 2 and 2.
            Assert.Equal(1, gp.GetSiteCode());
            Assert.Equal(1, gp.GetControllerCode());
            Assert.Equal(gs.gameManager.GetStartPositionForSiteCode(1).position, body.transform.position);
            Assert.Equal(MixedCharacter.LAYER_MIXED_CHARACTER_1, body.gameObject.layer);
            Assert.Equal("Characters", body.gameObject.tag);
            Assert.Equal(1000, gp.GetHp());
            // Fighter 01 of ConfigCharacters (its colour, hat and back), in the seat's shorts.
            Assert.Equal(Common.Util.HexToColor("F5E6C8"), body.upperPart.smr.material.color);
            Assert.Equal(SubCharacterShell.PlayerColors[0], body.lowPartAnimator.GetComponent<SkinnedMeshRenderer>().materials[1].color);
            // Passing true includes inactive children, so hidden items still count. The names must
            // come in this order.
            Assert.Equal(new[] { "Hat01", "Back01" }, body.upperPart.upperRoot.gameObject.GetComponentsInChildren<MixedCharacterCustomizeItem>(true).Select(i => i.name));
            Assert.Empty(EngineHost.Errors);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void InputMovesTheFighterExceptWhileLogicIsPaused(bool commaDecimals) => InCulture(commaDecimals, () =>
        {
            GameScene gs = StartGame(false);
            Transform body = Body(Human()).transform;
            Vector3 start = body.position;

            // While logic is paused, half a second of full forward input must leave the position
            // exactly unchanged.
            gs.OnSetLogicPause(true);
            Input.SetAxis("Vertical", 1);
            EngineHost.RunSeconds(0.5f);
            Assert.Equal(start, body.position);

            gs.OnSetLogicPause(false);
            EngineHost.RunSeconds(1);
            // Stopping snaps it to its synced place: where it went.
            Input.SetAxis("Vertical", 0);
            EngineHost.RunFrame();
            // One second of full Vertical input moves the body 4.4 to 4.6 units along +z with x
            // kept to 3 decimals, so seat 1 faces +z. With comma decimals the same distance must
            // survive the sync strings.
            Assert.InRange(body.position.z - start.z, 4.4f, 4.6f);
            Assert.Equal(start.x, body.position.x, 3);
            Assert.Empty(EngineHost.Errors);
        });

        [Fact]
        public void ALandingDropsTheFallSpeed_AStepOffALedgeFallsFromRest()
        {
            StartGame(false);
            Transform body = Body(Human()).transform;
            CharacterController cc = body.GetComponent<CharacterController>();
            // A fall of a second, a landing, then a step off a ledge.
            cc.isGrounded = false;
            EngineHost.RunSeconds(1);
            cc.isGrounded = true;
            EngineHost.RunFrame();
            float landed = body.position.y;
            cc.isGrounded = false;
            EngineHost.RunSeconds(0.1f);
            // A drop from rest over 0.1 s stays within 0.2, while keeping a second's worth of fall
            // speed would drop much further. The lower bound 0 rules out a rise.
            Assert.InRange(landed - body.position.y, 0f, 0.2f);
        }

        [Fact]
        public void BareFistsTakeThePreparedPoseNearestTheHand_TheLeftOneMirrored()
        {
            StartGame(false);
            MixedCharacter body = Body(Human());
            MixedCharacterUpperPart arms = body.upperPart;
            // Both hands at the second prepared pose's handle, one on each side.
            arms.handRight.transform.position = body.transform.position + body.transform.rotation * new Vector3(0.587f, 1.976f, 0.793f);
            arms.handLeft.transform.position = body.transform.position + body.transform.rotation * new Vector3(-0.587f, 1.976f, 0.793f);
            Input.SetButton("Fire1", true);
            Input.SetButton("Fire2", true);
            EngineHost.RunFrame();
            Vector3 left = arms.shoulderLeft.transform.localEulerAngles, right = arms.shoulderRight.transform.localEulerAngles;
            // The right shoulder turns -6.875° about y, read back as 353.125 because
            // localEulerAngles lie in [0, 360). Mirroring across the body's middle plane negates y
            // and z and keeps x, which gives 6.875 on the left. All values are checked to 2
            // decimals.
            Assert.Equal(360f - 6.875f, right.y, 2);
            Assert.Equal(360f - right.y, left.y, 2);
            Assert.Equal(360f - right.z, left.z, 2);
            Assert.Equal(right.x, left.x, 2);
        }

        [Fact]
        public void HitsLowerHpAndAKillingHitCreditsTheAttackersSeat()
        {
            GameScene gs = StartGame(false);
            gs.OnMenuAddRobot();
            GamePlayer gp = Human();
            AiPlayer ai = Players<AiPlayer>().Single();
            MixedCharacter body = Body(gp);
            Collider target = body.GetComponent<CharacterController>();
            GameObject robotFist = ai.GetMainCharacter().GetCharacter().upperPart.fistRight.cbox.gameObject;

            EngineHost.SendTriggerEnter(robotFist, target);
            // One robot fist hit takes 1000 to 940. The first field of mainCharacterSyncString1
            // carries the new hp at once, with no frame run.
            Assert.Equal(940, gp.GetHp());
            Assert.StartsWith("940,", gp.mainCharacterSyncString1);
            // A fist of one's own seat does not land.
            EngineHost.SendTriggerEnter(body.upperPart.fistRight.cbox.gameObject, target);
            Assert.Equal(940, gp.GetHp());

            // The loop relies on every hit lowering hp; at 60 a hit, as the first one did, it ends
            // after 17 hits.
            while (gp.GetHp() > 0)
                EngineHost.SendTriggerEnter(robotFist, target);
            // The kill is counted on the attacker right away. The dead status and the deactivated
            // body only show after the second that follows.
            Assert.Equal(1, ai.GetKilled());
            EngineHost.RunSeconds(1);
            Assert.Equal(MixedCharacter.CHARACTER_STATUS_DEAD, body.GetCharacterStatus());
            Assert.False(body.gameObject.activeSelf);

            // A hit on the dead does not land and credits nobody again.
            int hp = gp.GetHp();
            EngineHost.SendTriggerEnter(robotFist, target);
            Assert.Equal(hp, gp.GetHp());
            Assert.Equal(1, ai.GetKilled());
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void WeaponKeyPicksTheNearestWeaponAndThrowsAHeldThrowWeapon()
        {
            GameScene gs = StartGame(false);
            GamePlayer gp = Human();
            MixedCharacter body = Body(gp);
            BaseWeapon[] weapons = gs.gameManager.GetCurrentSceneModuleManager().weapons;
            // The exact type match picks a plain MeleeWeapon and skips any subclass that OfType
            // would also return.
            BaseWeapon axe = weapons.First(w => w.GetType() == typeof(MeleeWeapon));
            BaseWeapon box = weapons.OfType<ThrowWeapon>().First();

            axe.transform.position = body.transform.position;
            Input.TapButton("Weapon");
            EngineHost.RunSeconds(0.1f);
            Assert.True(body.HasWeapon());
            // In these tests a held weapon shows status 3, a dropped one 1 and a thrown one 5. The
            // same value must appear in the weapon sync string.
            Assert.Equal(3, axe.status);
            // Field 7 of mainCharacterSyncString1 holds the held weapon's identifier, and "0" once
            // the hands are empty.
            Assert.Equal(axe.identifier.ToString(), gp.mainCharacterSyncString1.Split(',')[7]);
            Assert.Equal("3", SyncedStatus(gs.gameManager.weaponSyncStr, axe.identifier));

            // The box is swapped for the axe, which drops.
            box.transform.position = body.transform.position + new Vector3(0, 0, 0.5f);
            axe.transform.position = body.transform.position + new Vector3(5, 0, 0);
            Input.TapButton("Weapon");
            EngineHost.RunSeconds(0.1f);
            Assert.True(body.upperPart.IsCurrentThrowWeaponOn());
            Assert.Equal(1, axe.status);
            // Both arms hold it up, the right shoulder mirroring the left.
            Vector3 left = body.upperPart.shoulderLeft.transform.localEulerAngles, right = body.upperPart.shoulderRight.transform.localEulerAngles;
            Assert.Equal(360f - left.y, right.y, 2);
            Assert.Equal(360f - left.z, right.z, 2);

            Input.TapButton("Weapon");
            EngineHost.RunSeconds(0.1f);
            Assert.False(body.HasWeapon());
            Assert.Equal(5, box.status);
            // The throw sends the box forward, along +z for this seat, at a speed above 500.
            Assert.True(box.draggingPoint.velocity.z > 500);
            Assert.Equal("0", gp.mainCharacterSyncString1.Split(',')[7]);
            Assert.Equal("5", SyncedStatus(gs.gameManager.weaponSyncStr, box.identifier));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void AThrownWeaponsKillIsCreditedToItsThrowerAndSparesHim()
        {
            GameScene gs = StartGame(false);
            gs.OnMenuAddRobot();
            PlayerSetting settings = PlayerSetting.GetSettings();
            // With effect sound at 0 and saved, the hit sound must still play, but at volume 0.
            settings.effectSound = 0;
            settings.Save();
            GamePlayer gp = Human();
            AiPlayer ai = Players<AiPlayer>().Single();
            MixedCharacter body = Body(gp);
            BaseWeapon box = gs.gameManager.GetCurrentSceneModuleManager().weapons.OfType<ThrowWeapon>().First();
            box.transform.position = body.transform.position;
            Input.TapButton("Weapon");
            EngineHost.RunSeconds(0.1f);
            Input.TapButton("Weapon");
            EngineHost.RunSeconds(0.1f);
            Assert.Equal(5, box.status);

            // A hit by his own thrown box leaves the thrower at full hp.
            EngineHost.SendTriggerEnter(box.cbox.gameObject, body.GetComponent<CharacterController>());
            Assert.Equal(1000, gp.GetHp());
            Collider robot = ai.GetMainCharacter().GetCharacter().GetComponent<CharacterController>();
            // The loop allows up to ten hits, with 1.6 s between them, and stops once the robot is
            // dead. The kill must go to the human thrower.
            for (int i = 0; i < 10 && ai.GetHp() > 0; i++)
            {
                EngineHost.SendTriggerEnter(box.cbox.gameObject, robot);
                Assert.True(box.cbox.sound.isPlaying);
                Assert.Equal(0f, box.cbox.sound.volume);
                EngineHost.RunSeconds(1.6f);
            }
            Assert.True(ai.GetHp() <= 0);
            Assert.Equal(1, gp.GetKilled());
            Assert.Empty(EngineHost.Errors);
        }

        [Theory]
        [InlineData(1)] // the axe, in one hand
        [InlineData(3)] // the polearm, in both
        public void ASwingEndsAndTheNextFlickComesAfterTheCoolDown(int weaponId)
        {
            GameScene gs = StartGame(false);
            MixedCharacterUpperPart arms = Body(Human()).upperPart;
            // The weapon is put at the arms, so the Weapon key picks it up.
            gs.gameManager.GetWeaponById(weaponId).transform.position = arms.transform.position;
            Input.TapButton("Weapon");
            EngineHost.RunSeconds(0.1f);
            Assert.True(Body(Human()).HasWeapon());

            // With Fire2 held, a Mouse X flick starts a right-arm pose. The axis is set back to 0
            // so that only one flick is sent.
            Input.SetButton("Fire2", true);
            EngineHost.RunFrame();
            Input.SetAxis("Mouse X", 1);
            EngineHost.RunFrame();
            Assert.NotNull(arms.currentRightAnimPose);
            Input.SetAxis("Mouse X", 0);
            // The swing gets up to 120 frames to end. The assert after the loop fails if it is
            // still running.
            for (int i = 0; i < 120 && arms.currentRightAnimPose != null; i++)
                EngineHost.RunFrame();
            Assert.Null(arms.currentRightAnimPose);

            // A flick right after the swing starts nothing because of the cool-down. After 0.3 s
            // more a flick starts a pose again, so the cool-down is shorter than that.
            Input.SetAxis("Mouse X", 1);
            EngineHost.RunFrame();
            Assert.Null(arms.currentRightAnimPose);
            Input.SetAxis("Mouse X", 0);
            EngineHost.RunSeconds(0.3f);
            Input.SetAxis("Mouse X", 1);
            EngineHost.RunFrame();
            Assert.NotNull(arms.currentRightAnimPose);
            Assert.Empty(EngineHost.Errors);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AddRobotTakesAFreeSeatArmsAndAttacks_RemoveAllFreesTheSeats(bool commaDecimals) => InCulture(commaDecimals, () =>
        {
            GameScene gs = StartGame(false);
            gs.OnMenuAddRobot();
            AiPlayer ai = Players<AiPlayer>().Single();
            // The same move twice, as each attack sends it: the robot keeps it.
            ai.OnStateKeyChanged_AI(0, 0, false, false, 0, 0, false, 0);
            ai.OnStateKeyChanged_AI(0, 0, false, false, 0, 0, false, 0);
            // The second identical call must leave the move as it was; "0,0,False" has no
            // decimals, so it reads the same in both cultures.
            Assert.Equal("0,0,False", ai.mainCharacterSyncString2);
            MixedCharacter robot = ai.GetMainCharacter().GetCharacter();
            // The human holds seat 1, so the robot takes seat 2 and its start position.
            Assert.Equal(2, ai.GetSiteCode());
            Assert.Equal(gs.gameManager.GetStartPositionForSiteCode(2).position, robot.transform.position);
            // Seat 2 draws fighter 02; the player keeps fighter 01's colour.
            Assert.Equal(Common.Util.HexToColor("F7B7C3"), robot.upperPart.smr.material.color);
            Assert.Equal(Common.Util.HexToColor("F5E6C8"), Body(Human()).upperPart.smr.material.color);

            // A weapon at its feet and the player near it: it picks the weapon, walks up to the
            // player and swings (a right-arm press comes in 58 of 99 attacks).
            BaseWeapon axe = gs.gameManager.GetCurrentSceneModuleManager().weapons.First(w => w.GetType() == typeof(MeleeWeapon));
            axe.transform.position = robot.transform.position;
            Transform player = Body(Human()).transform;
            // The player is placed 3.5 units along -x from the robot, close enough for it to walk
            // up and attack.
            player.position = robot.transform.position + new Vector3(-3.5f, 0, 0);
            bool swung = false;
            // Up to 900 frames are allowed. A swing counts as either a right-arm drag or a running
            // right-arm pose.
            for (int i = 0; i < 900 && !swung; i++)
            {
                EngineHost.RunFrame();
                swung = robot.upperPart.isDraggingArmRight || robot.upperPart.currentRightAnimPose != null;
            }
            Assert.True(robot.HasWeapon());
            Assert.Equal(3, axe.status);
            Assert.True(swung);
            // The robot's navTarget must end on the player's exact position.
            Assert.Equal(player.position, robot.navTarget);

            gs.OnMenuRemoveAllRobot();
            EngineHost.RunFrame();
            Assert.Empty(Players<AiPlayer>());
            // This holds only if the robot's object was destroyed, since UnityEngine.Object's ==
            // reports destroyed objects as null.
            Assert.True(robot == null);
            // Seat 2 is free again and is the one handed out next.
            Assert.Equal(2, gs.gameManager.RetrievePlayerSite_notOwn());
            Assert.Empty(EngineHost.Errors);
        });

        [Fact]
        public void Start2AddsASecondFighterOnController2()
        {
            GameScene gs = StartGame(true);
            // The taps and the 1.2 s wait between them are the sequence that brings the second
            // local player in here. That player gets seat 2 and controller 2.
            Input.TapButton("Start2");
            Input.TapButton("Start2");
            EngineHost.RunSeconds(1.2f);
            Input.TapButton("Start2");
            EngineHost.RunFrame();
            SubPlayer sub = Players<SubPlayer>().Single();
            Assert.Equal(2, sub.GetSiteCode());
            Assert.Equal(2, sub.GetControllerCode());

            // Pad 2 moves its own fighter only.
            Transform second = Body(sub).transform, first = Body(Human()).transform;
            Vector3 secondStart = second.position, firstStart = first.position;
            Input.SetAxis("Horizontal2", 1);
            EngineHost.RunSeconds(1);
            // Horizontal2 moves only the second fighter, 4 to 5 units along +x in a second, about
            // the speed seen for forward input. The first fighter stays exactly where it was.
            Assert.InRange(second.position.x - secondStart.x, 4f, 5f);
            Assert.Equal(firstStart, first.position);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void NoRobotOrLocalPlayerJoinsWhenAllSeatsAreTaken()
        {
            GameScene gs = StartGame(true);
            // Four robots are asked for, but only seats 2, 3 and 4 are free, so one robot and the
            // Start2 player get no seat and no errors are reported.
            for (int i = 0; i < 4; i++)
                gs.OnMenuAddRobot();
            Input.TapButton("Start2");
            EngineHost.RunFrame();
            Assert.Equal(new byte[] { 2, 3, 4 }, Players<AiPlayer>().Select(a => a.GetSiteCode()).OrderBy(s => s));
            Assert.Empty(Players<SubPlayer>());
            Assert.Empty(EngineHost.Errors);
        }
    }
}
