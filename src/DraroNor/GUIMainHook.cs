/*
 * Routes menu button clicks and the Escape key to panel visibility changes and to calls on
 * mainListener, which runs the actual game actions and plays the click sound at the start of every
 * handler. The main, start-game and settings menus are switched inside mainCanvas. The LAN list,
 * options, keyboard, joystick, help and credits panels hide mainCanvas while they are open and
 * show it again when they close. Actions that hand control to the listener set ignoreAll, which
 * blocks further clicks and Escape until OnMenuLANGame or OnMenuBackToMainMenu clears it.
 */
using UnityEngine;
using System;
using Random = System.Random;
using DraroNor;

namespace DraroNor
{
	// GUI Script, Hook all events
	public class GUIMainHook : MonoBehaviour
	{
		// Instances bind by editor
		public GameObject mainCanvas;
		public GameObject mainMenu;
		public GameObject startGameMenu;
		public GameObject settingsMenu;

		public UIHostList lanServerList;
		public UIOptions uiOptions;
		public UIViewJoysticks uiJoy;
		public UIViewKb uikb; // keyboard
		public UIHelps uiHelps;
        public UICredits uiCredits;

        public GUIListenerMain mainListener;

        /// <summary>
        /// Set to true by the tutorial, single player, local multiplayer, host, join and invite
        /// handlers. While it is set, Update ignores Escape and those handlers, plus LAN cancel,
        /// return at once. Only OnMenuLANGame and OnMenuBackToMainMenu reset it.
        /// </summary>
        private bool ignoreAll = false;

		// Update is called once per frame
		void Update()
		{
			if (ignoreAll) { return;}
            // Each key release closes only the first active panel in this order, then returns.
            // Sub-panels are checked before the settings and start-game menus. With only the main
            // menu showing, Escape does nothing.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // global keys
                if(lanServerList.gameObject.activeInHierarchy)
                {
                    OnMenuLANServer_Cancel();
                    return;
                }
                if(uiOptions.gameObject.activeInHierarchy)
                {
                    OnMenuVideoAndAudioClose();
                    return;
                }
                if(uiJoy.gameObject.activeInHierarchy)
                {
                    OnMenuControls_Joystick_close();
                    return;
                }
                if(uikb.gameObject.activeInHierarchy)
                {
                    OnMenuControlsKb_Close();
                    return;
                }
                if(uiHelps.gameObject.activeInHierarchy)
                {
                    OnMenuHelps_Close();
                    return;
                }

                if (uiCredits.gameObject.activeInHierarchy)
                {
                    OnMenuCredits_Close();
                    return;
                }
                
                if(settingsMenu.gameObject.activeInHierarchy)
                {
                    OnMenuBackToMainMenu();
                    return;
                }

                if(startGameMenu.gameObject.activeInHierarchy)
                {
                    OnMenuBackToMainMenu();
                    return;
                }

            }
		}

		public void OnNetReceivedBroadcast(string fromAddress, string data)
		{
			// Broadcasts are added only while the LAN list is visible, so replies that arrive
			// while it is closed are dropped.
			if(lanServerList != null
				&& lanServerList.gameObject.activeInHierarchy)
			{
				lanServerList.AddItems(fromAddress, data);
			}
		}

		public void OnMenuGotoStartGame()
		{
			mainListener.OnPlayMenuSound();
			// Exactly one of the three menus is left active. The same pattern appears in
			// OnMenuGotoSettings and OnMenuBackToMainMenu.
			mainMenu.SetActive(false);
			settingsMenu.SetActive(false);
			startGameMenu.SetActive(true);
		}

        public void OnMenuStartTutorial()
        {
            if(ignoreAll) {return;}
            mainListener.OnPlayMenuSound();
            
            // The flag is set before the listener is called, so a second click during the
            // listener's work returns at the guard above.
            ignoreAll = true;
            mainListener.OnMenuStartTutorial();
        
        }

		// Main Menu btn Settings Clicked
		public void OnMenuGotoSettings()
		{
			mainListener.OnPlayMenuSound();
			mainMenu.SetActive(false);
			settingsMenu.SetActive(true);
			startGameMenu.SetActive(false);
		}

        public void OnMenuCredits()
        {
            mainListener.OnPlayMenuSound();

            // The whole main canvas is hidden while the credits panel is open. OnMenuCredits_Close
            // restores it, so the two calls must stay paired.
            mainCanvas.SetActive(false);
            uiCredits.Open();
        }

        public void OnMenuCredits_Close()
        {
            mainListener.OnPlayMenuSound();

            mainCanvas.SetActive(true);
            uiCredits.Close();
        }

		// Main Menu btn Quit Clicked
		public void OnMenuQuit()
		{
			mainListener.OnPlayMenuSound();
			mainListener.OnMenuQuit();
		}

		// Start game menu
		// Server menu btn start single player Clicked
		public void OnMenuSinglePlayer()
		{
			if(ignoreAll) {return;}
			mainListener.OnPlayMenuSound();

			ignoreAll = true;
			mainListener.OnMenuSinglePlayer();
		}

		// Server menu btn start local multi player Clicked
		public void OnMenuLocalMultiPlayers()
		{
			if(ignoreAll) {return;}
			mainListener.OnPlayMenuSound();

			ignoreAll = true;
			mainListener.OnMenuLocalMultiPlayers();
		}

		// Server menu btn start lan server Clicked
		public void OnMenuLANGame()
		{
			mainListener.OnPlayMenuSound();

			mainCanvas.SetActive(false);
			lanServerList.Open();
			// The flag is cleared here so that Host, Join and Cancel in the LAN list respond even
			// if an earlier action set it.
			ignoreAll = false;

			mainListener.OnMenuLANGame();
		}

		public void OnMenuLANServer_Host()
		{
			if(ignoreAll) {return;}
			mainListener.OnPlayMenuSound();

			ignoreAll = true;
			mainListener.OnMenuLANServer_Host();
		}

		public void OnMenuLANServer_Cancel()
		{
			// After Host or Join has set the flag, Cancel does nothing, whether it comes from the
			// button or from Escape.
			if(ignoreAll) {return;}
			mainListener.OnPlayMenuSound();

			lanServerList.Close();
			mainCanvas.SetActive(true);

			mainListener.OnMenuLANServer_Cancel();
		}

		// join menu join button clicked
		public void OnMenuLANServer_Join()
		{
			if(ignoreAll) {return;}
			mainListener.OnPlayMenuSound();

			// The click sound above plays even when nothing further happens. An empty or null
			// selected address leaves the flag unset, so the user can pick a server and try again.
			if(lanServerList == null) {return;}

			if(lanServerList.currentSelectedServerAddress== null || lanServerList.currentSelectedServerAddress.Length<=0) {return;}

			ignoreAll = true;

			mainListener.OnMenuLANServer_Join(lanServerList.currentSelectedServerAddress);
		}

		public void OnMenuInviteFriendsOnSteam()
		{
			if(ignoreAll) {return;}
			mainListener.OnPlayMenuSound();

			ignoreAll = true;
			mainListener.OnMenuInviteFriendsOnSteam();
		}

		// Settings menu btn sound and video settings
		public void OnMenuVideoAndAudio()
		{
			mainListener.OnPlayMenuSound();

			mainCanvas.SetActive(false);
			uiOptions.Open();
		}

		public void OnMenuVideoAndAudioClose()
		{
			mainListener.OnPlayMenuSound();

			mainCanvas.SetActive(true);
			uiOptions.Close();
		}

		public void OnMenuVideoAndAudioSave()
		{
			mainListener.OnPlayMenuSound();
			mainCanvas.SetActive(true);
			// Settings are saved before the panel closes. The listener is notified last, so it
			// sees the saved values.
			uiOptions.Save();
			uiOptions.Close();
			mainListener.OnMenuOptionsUpdate();
		}

		// Settings menu btn Controls setting clicked
		public void OnMenuControlsKb()
		{
			mainListener.OnPlayMenuSound();
			mainCanvas.SetActive(false);

			uikb.Open();
		}

		public void OnMenuControlsKb_Close()
		{
			mainListener.OnPlayMenuSound();

			mainCanvas.SetActive(true);
			uikb.Close();
		}

		public void OnMenuControls_Joystick()
		{
			mainListener.OnPlayMenuSound();

			mainCanvas.SetActive(false);

			uiJoy.Open();
		}

		public void OnMenuControls_Joystick_close()
		{
			mainListener.OnPlayMenuSound();

			mainCanvas.SetActive(true);
			uiJoy.Close();
		}

		// Settings Menu btn helps Clicked
		public void OnMenuHelps()
		{
			mainListener.OnPlayMenuSound();
			mainCanvas.SetActive(false);
			uiHelps.Open();
		}

		public void OnMenuHelps_Close()
		{
			mainListener.OnPlayMenuSound();
			mainCanvas.SetActive(true);
			uiHelps.Close();
		}

		// From Settings close or start game close, back to main menu
		// Server Menu,lan server select list & settings menu Close Button Clicked
		public void OnMenuBackToMainMenu()
		{
			mainListener.OnPlayMenuSound();

			mainMenu.SetActive(true);
			settingsMenu.SetActive(false);
			startGameMenu.SetActive(false);

			// Returning to the main menu unlocks every guarded handler again.
			ignoreAll = false;
		}
	}

}
