/*
 * Plays the tutorial scene through the engine test host: it starts it from the menu, feeds trigger
 * contacts and button taps to the arena's TutorialsMode, and reads which step panel of the
 * tutorial hook is active. The prop belonging to the current step flashes, which Tint measures
 * from the red channel of its material tint after a short wait, so each step is checked both on
 * the panel and on the flashers. Start must run first, since the other helpers find the mode,
 * panel and fighter in the loaded scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using DraroNor.Core;
using DraroNor.Example;

namespace DraroNor.Tests
{
    /// <summary>The tutorial: its steps, moved on by the arena's props, and its close.</summary>
    public class TutorialTests
    {
        /// <summary>The menu, then the tutorial started from it and loaded.</summary>
        static TutorialsScene Start()
        {
            World.Start(TestSetup.NewDataFolder());
            EngineHost.RunFrame();
            MenuBuilder.Scene.OnMenuStartTutorial();
            EngineHost.RunSeconds(2f);
            return (TutorialsScene)GameScene.GetGameSceneSingleton();
        }

        static GUITutorialsHook Panel() => EngineHost.Behaviours().OfType<GUITutorialsHook>().Single();

        static TutorialsMode Mode(GameScene gs) => gs.gameManager.GetCurrentSceneModuleManager().GetComponent<TutorialsMode>();

        /// <summary>
        /// Takes the first object tagged Characters as the player's fighter.
        /// </summary>
        static Collider Fighter() => GameObject.FindGameObjectsWithTag("Characters")[0].GetComponent<Collider>();

        /// <summary>The tint a flasher shows after some frames: above black only while it flashes.</summary>
        static float Tint(Component flash)
        {
            EngineHost.RunSeconds(0.2f);
            // Only the red channel is read, enough to tell black, 0, from a flashing tint.
            return flash.GetComponent<MeshRenderer>().material.GetColor("_TintColor").r;
        }

        [Fact]
        public void TutorialGoesThroughItsStepsAndClosesToTheMenu()
        {
            TutorialsScene gs = Start();
            GUITutorialsHook panel = Panel();
            TutorialsMode mode = Mode(gs);
            Assert.True(panel.stepMove.activeSelf);
            Assert.True(Tint(mode.center) > 0);

            GameObject fighter = Fighter().gameObject;
            // Entering the centre area ends the move step; the centre stops flashing and the box
            // starts.
            EngineHost.SendTriggerEnter(mode.centerArea.gameObject, Fighter());
            Assert.True(panel.stepThrowBox.activeSelf);
            Assert.Equal(0, Tint(mode.center));
            Assert.True(Tint(mode.box) > 0);

            // Picked up and thrown with the weapon key.
            mode.boxWeapon.transform.position = fighter.transform.position;
            // The first tap picks the box up and the second throws it; 0.1 s after each tap lets
            // it be handled.
            Input.TapButton("Weapon");
            EngineHost.RunSeconds(0.1f);
            Input.TapButton("Weapon");
            EngineHost.RunSeconds(0.1f);
            Assert.True(panel.stepTakeAxe.activeSelf);
            Assert.Equal(0, Tint(mode.box));
            Assert.True(Tint(mode.axe) > 0);

            // Taking the axe stops the axe flashing and starts the dummy's head, while the axe
            // step panel stays up.
            mode.axeWeapon.transform.position = fighter.transform.position;
            Input.TapButton("Weapon");
            EngineHost.RunSeconds(0.1f);
            Assert.Equal(0, Tint(mode.axe));
            Assert.True(Tint(mode.man.mrHead) > 0);
            Assert.True(panel.stepTakeAxe.activeSelf);

            // Two axe hits knock the dummy (300 hp) down.
            EngineHost.SendTriggerEnter(mode.axeWeapon.cbox.gameObject, mode.manHp.GetComponent<Collider>());
            EngineHost.SendTriggerEnter(mode.axeWeapon.cbox.gameObject, mode.manHp.GetComponent<Collider>());
            // A frame after the second hit the close step shows and the head stops flashing.
            EngineHost.RunFrame();
            Assert.True(panel.stepClose.activeSelf);
            Assert.Equal(0, Tint(mode.man.mrHead));

            // Closing the tutorial leaves the game scene and returns to the menu scene within one
            // frame.
            panel.OnCloseTutorials();
            EngineHost.RunFrame();
            Assert.Null(GameScene.GetGameSceneSingleton());
            Assert.NotNull(MenuBuilder.Scene);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void PropsOutOfTurnDoNotMoveTheSteps()
        {
            TutorialsScene gs = Start();
            GUITutorialsHook panel = Panel();
            TutorialsMode mode = Mode(gs);
            // Throwing the box before the centre is reached leaves the move step showing.
            mode.boxWeapon.ToBeUnRised();
            EngineHost.RunFrame();
            Assert.True(panel.stepMove.activeSelf);

            // The box already thrown counts once the centre is reached; the centre counts only once.
            EngineHost.SendTriggerEnter(mode.centerArea.gameObject, Fighter());
            // After the centre is reached, the box step is skipped straight to the axe step, and a
            // second centre entry leaves it there.
            EngineHost.RunFrame();
            Assert.True(panel.stepTakeAxe.activeSelf);
            EngineHost.SendTriggerEnter(mode.centerArea.gameObject, Fighter());
            Assert.True(panel.stepTakeAxe.activeSelf);
            Assert.Equal(0, Tint(mode.box));
        }

        [Fact]
        public void EscapeConfirmsAStepAndOpensTheMenuOnlyWhenNoStepShows()
        {
            TutorialsScene gs = Start();
            GUITutorialsHook panel = Panel();
            GUIGameHook menu = EngineHost.Behaviours().OfType<GUIGameHook>().Single();
            // The first Escape confirms the visible move step with a click sound and leaves the
            // menu shut; once no step shows, the next Escape opens the menu in its tutorial
            // variant.
            Input.TapKey(KeyCode.Escape);
            EngineHost.RunFrame();
            Assert.False(panel.stepMove.activeSelf);
            Assert.True(gs.menuClickSound.isPlaying);
            Assert.False(menu.isOpened());

            Input.TapKey(KeyCode.Escape);
            EngineHost.RunFrame();
            Assert.True(menu.isOpened());
            Assert.True(menu.gameMenuTutorials.activeSelf);
            Assert.Empty(EngineHost.Errors);
        }
    }
}
