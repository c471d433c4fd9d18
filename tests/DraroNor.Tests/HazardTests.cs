/*
 * Checks arena hazards by starting a single-player game and re-creating the scene until the wanted
 * arena module code is current; the tests use 3 for the laser arena and 4 for the factory one.
 * After that only time is advanced, and the states of lasers, stampers and the electric block are
 * read back. The fighter's hp comes from the Hurtable on the one "Characters" object. A death is
 * asserted as hp at or below 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using DraroNor.Core;
using DraroNor.Core.Character;
using DraroNor.Example;

namespace DraroNor.Tests
{
    /// <summary>The arena hazards and the laser and factory arenas' crash.</summary>
    public class HazardTests
    {
        /// <summary>A single player game, its arenas rotated until the given one is up.</summary>
        static GameScene StartOn(byte code)
        {
            World.Start(TestSetup.NewDataFolder());
            EngineHost.RunFrame();
            MenuBuilder.Scene.OnMenuSinglePlayer();
            EngineHost.RunSeconds(1.2f);
            GameScene gs = GameScene.GetGameSceneSingleton();
            // The loop body runs at least once, so the arena is always freshly created, and it
            // returns only once the module code matches.
            do
            {
                gs.gameManager.ReCreateScene();
                EngineHost.RunFrame();
            }
            while (gs.gameManager.GetCurrentSceneModuleCode() != code);
            return gs;
        }

        static SceneModuleManager Arena(GameScene gs) => gs.gameManager.GetCurrentSceneModuleManager();

        /// <summary>
        /// In single player the one "Characters" object is the human's fighter.
        /// </summary>
        static MixedCharacter Fighter() => GameObject.FindGameObjectsWithTag("Characters")[0].GetComponent<MixedCharacter>();

        static float Hp() => Fighter().GetComponent<Hurtable>().hp;

        [Fact]
        public void LasersRunTheirTimelineAndTheirKillBlocksKill()
        {
            GameScene gs = StartOn(3);
            LaserGroup lasers = Arena(gs).GetComponentInChildren<LaserGroup>();
            EngineHost.RunSeconds(3.1f);
            // After 3.1 s the arena's crash dealer is a CrashLaser holding this same laser group.
            Assert.Same(lasers, ((CrashLaser)Arena(gs).crashDealer).fgroup);

            // Waiting from 5 s, shadows after the 4 s gap, beams with kill blocks 1 s later.
            EngineHost.RunSeconds(6.3f);
            Assert.True(lasers.shadow1.activeSelf && lasers.laser4.activeSelf);
            Assert.False(lasers.killBlock1.activeSelf);
            EngineHost.RunSeconds(1f);
            Assert.True(lasers.killBlock1.activeSelf && lasers.killBlock4.activeSelf);
            EngineHost.SendTriggerEnter(lasers.killBlock1, Fighter().GetComponent<Collider>());
            Assert.True(Hp() <= 0);

            // Off again after LASYER_KEEP_TIME.
            EngineHost.RunSeconds(1.25f);
            Assert.False(lasers.laser1.activeSelf || lasers.killBlock1.activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void StampersCycleAndCrushTheFighterUnderThem()
        {
            GameScene gs = StartOn(4);
            FactoryHumGroup group = Arena(gs).GetComponentInChildren<FactoryHumGroup>();
            FactoryHum hum = group.hum2;
            // The fighter is placed on the ground right under hum2.
            Fighter().transform.position = new Vector3(hum.transform.position.x, 0f, hum.transform.position.z);

            // Waiting from 5 s, shadow after the 3 s gap, dropping 1 s later.
            EngineHost.RunSeconds(8.5f);
            Assert.Equal(2, hum.GetStatus());
            Assert.True(hum.shadow.activeSelf);
            Assert.Equal(1000, Hp());
            EngineHost.RunSeconds(1.3f);
            Assert.Equal(4, hum.GetStatus());
            Assert.Equal("4,4,4", group.NetworkhumStatusStr);
            Assert.Equal(1.5f, hum.transform.position.y);
            Assert.True(Hp() <= 0);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void AStamperSparesAFighterOutsideItsZoneAndRisesBackToWaiting()
        {
            GameScene gs = StartOn(4);
            FactoryHum hum = Arena(gs).GetComponentInChildren<FactoryHumGroup>().hum1;
            // Down at 9.7 s, rising 1 s later for HUMUP_TIME.
            EngineHost.RunSeconds(11f);
            Assert.Equal(5, hum.GetStatus());
            Assert.Equal(1000, Hp());
            EngineHost.RunSeconds(3f);
            Assert.Equal(1, hum.GetStatus());
            Assert.Equal(6f, hum.transform.position.y);
            Assert.False(hum.shadow.activeSelf);
        }

        [Fact]
        public void AStopMidDropLeavesTheStamperAtRest()
        {
            GameScene gs = StartOn(4);
            FactoryHumGroup group = Arena(gs).GetComponentInChildren<FactoryHumGroup>();
            FactoryHum hum = group.hum1;
            // At 9.3 s hum1 is dropping (status 3, below y 6). Forcing status 9 puts it back at y
            // 6, where it stays.
            EngineHost.RunSeconds(9.3f);
            Assert.Equal(3, hum.GetStatus());
            Assert.True(hum.transform.position.y < 6f);
            group.OnHumWantsChangeStatus(hum, 9);
            EngineHost.RunSeconds(1f);
            Assert.Equal(9, hum.GetStatus());
            Assert.Equal(6f, hum.transform.position.y);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void AnElectricBlockKillsWithSparkAndSoundOnlyWhenTheHitLands()
        {
            GameScene gs = StartOn(4);
            ElecBlock elec = Arena(gs).GetComponentInChildren<ElecBlock>();
            Collider fighter = Fighter().GetComponent<Collider>();
            // A landing hit kills, plays the block's sound and leaves exactly one AutoDelayDestroy
            // named "ElecSpark".
            EngineHost.SendTriggerEnter(elec.gameObject, fighter);
            Assert.True(Hp() <= 0);
            Assert.True(elec.sound.isPlaying);
            Assert.Single(EngineHost.Behaviours().OfType<AutoDelayDestroy>(), a => a.name == "ElecSpark");

            // The dead are not hit again: no second spark.
            EngineHost.SendTriggerEnter(elec.gameObject, fighter);
            Assert.Single(EngineHost.Behaviours().OfType<AutoDelayDestroy>(), a => a.name == "ElecSpark");
        }

        [Fact]
        public void ACrashOnTheLaserArenaHoldsAllBeamsOn()
        {
            GameScene gs = StartOn(3);
            LaserGroup lasers = Arena(gs).GetComponentInChildren<LaserGroup>();
            // The round's end: the lasers have stopped 20 s before.
            EngineHost.RunSeconds(175f);
            Assert.False(lasers.laser1.activeSelf);
            gs.gameManager.InvokeCrashScene();
            EngineHost.RunFrame();
            Assert.True(lasers.laser1.activeSelf && lasers.killBlock4.activeSelf);

            // Beyond LASYER_KEEP_TIME, until the arena goes.
            EngineHost.RunSeconds(2f);
            Assert.True(lasers.killBlock1.activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ACrashOnTheFactoryArenaDropsEveryStamper()
        {
            GameScene gs = StartOn(4);
            FactoryHumGroup group = Arena(gs).GetComponentInChildren<FactoryHumGroup>();
            // The round's end: the stampers have stopped 10 s before.
            EngineHost.RunSeconds(175f);
            // The fighter is placed under hum3's x at z 0. One second after the crash every
            // stamper is below y 2 and the fighter is dead.
            Fighter().transform.position = new Vector3(group.hum3.transform.position.x, 0f, 0f);
            gs.gameManager.InvokeCrashScene();
            EngineHost.RunSeconds(1f);
            Assert.True(new[] { group.hum1, group.hum2, group.hum3 }.All(h => h.transform.position.y < 2f));
            Assert.True(Hp() <= 0);
            Assert.Empty(EngineHost.Errors);
        }
    }
}
