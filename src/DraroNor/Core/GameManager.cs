/*
 * Runs a networked match on the server and mirrors its state to clients through synced fields. The
 * server picks a scene code, and the code's hook on each peer loads that scene through
 * CreateScene. FixedUpdate then counts players, awards wins and moves gameStatus from running to
 * crashing or to the scoreboard. The status hook on each peer plays the crash or builds the score
 * UI. Weapon and dynamic prop states travel as strings that the scene module manager writes on the
 * server and parses on clients. Seats are held in a four-slot array and handed out as codes 1 to
 * 4.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using DraroNor.Widgets;
using DraroNor.Core.Weapon;
using DraroNor.Core.Other;
using DraroNor.Shaders;

namespace DraroNor.Core{
/**
 * For game server.
 * One must be drop into the game scene.
 * 
*/
public class GameManager : NetworkBehaviour, SceneModuleManagerCallback{

	//for gameStatus
	public const byte GAME_STATUS_NONE = 0;
	public const byte GAME_STATUS_RUNNING = 1;
	public const byte GAME_STATUS_CRASHING = 2;	//Client Only
	public const byte GAME_STATUS_CRASHED_SCORE_BOARD = 3;
	public const int GAME_TURN_MAX_TIME = 180;		//score board overtime close

	public NetworkDiscovery discovery;

	//0: NONE
	//1: Running
	//2: Crashing
	//3: Crashed_Scoreboard
	[SyncVar(hook = "OnGameStatusChanged")]
	private byte gameStatus;

	//SceneCode for current game scene.
	//reference value: query in the config file
	[SyncVar(hook = "OnSceneModuleChanged")]
	private byte currentSceneModuleCode;

	//We record it to assit creating random secne logic.
	private List<SceneConfig> validSceneConfigs;

	//handle All things in game scene.
	private SceneModuleManager currentSceneModuleManager;

	/// <summary>
	/// One slot per seat; true means the seat is owned. Seat code n maps to index n-1.
	/// </summary>
	private bool[] sites;

	//format: type;x,y,z;x,y,z;x,y,z;
	//type == W
	//Weapon:
	//format: type;posx;posy;posz;weaponId;[state fullBullet burstRounds maxBullet currentBullet lastTime]
	[SyncVar(hook="OnWeaponSyncChanged")]
	public string weaponSyncStr;

	//Dynamic prop sync str
	[SyncVar(hook="OnPropGroupSync1Changed")]
	public string propGroupSyncStr1;
	[SyncVar(hook="OnPropGroupSync2Changed")]
	public string propGroupSyncStr2;
	[SyncVar(hook="OnPropGroupSync3Changed")]
	public string propGroupSyncStr3;
	[SyncVar(hook="OnPropGroupSync4Changed")]
	public string propGroupSyncStr4;
	[SyncVar(hook="OnPropGroupSync5Changed")]
	public string propGroupSyncStr5;
	[SyncVar(hook="OnPropGroupSync6Changed")]
	public string propGroupSyncStr6;

	/// <summary>
	/// Counts up to the 0.65 second tick at which the weapon string is refreshed and the turn clock
	/// is checked.
	/// </summary>
	private float timeCount;
	//when we sense Game end. we must waite some seconds.
	private float showScoreboardDelay_timeCount;
	private bool showScoreboardDelay_bool;

	//Sum should count for a game turn
	private float gameTimeLimitCount;
	public bool gameTimeLimit_countStart;

	/// <summary>
	/// Keeps the ten-second warning to a single RPC per turn; only the reset methods clear it.
	/// </summary>
	private bool alarmed;

	//server register all robots
	private List<AiPlayer> allRobots;

	public GameObject aiPlayerPrefab;
	public GameObject subPlayerPrefab;

	public byte GetCurrentSceneModuleCode(){
		return currentSceneModuleCode;
	}
    
	/// <summary>
	/// Server-only match logic. Every 0.65 s it refreshes the weapon string and checks whether the
	/// turn clock may start. Every fixed step while the clock runs, it checks for an end, counts
	/// down the two-second scoreboard delay, or advances the turn timer.
	/// </summary>
	void FixedUpdate(){
		if (isServer) {
			timeCount = timeCount + Time.fixedDeltaTime;

			if(timeCount >= 0.65f){
				timeCount = 0;
				if(gameStatus == GAME_STATUS_RUNNING){
					RefreshWeaponSyncStr();
					// The clock starts once more than one player is present. With one or no
					// players, it starts only when nobody is alive, and then it goes straight into
					// the scoreboard delay.
					if(!gameTimeLimit_countStart){
						int hm = HowManyPlayerInGame();
						if(hm > 1){
							gameTimeLimit_countStart = true;
							showScoreboardDelay_bool = false;
						}else{
							int count = HowManyPlayerLiveInGame();
							if(count <= 0){
								//all dead? invalid (Prevent client lose connection..).
								gameTimeLimit_countStart = true;
								showScoreboardDelay_bool = true;
								showScoreboardDelay_timeCount = 0;
							}
						}
					}
				}
			}

			if(gameTimeLimit_countStart && gameStatus == GAME_STATUS_RUNNING){

				if(!showScoreboardDelay_bool){
					int playerCount = HowManyPlayerInGame();
					int liveCount = HowManyPlayerLiveInGame();
					if(liveCount <=0){
						//Someone kill the last one !
						showScoreboardDelay_bool = true;
						showScoreboardDelay_timeCount = 0;
					}else if(liveCount <=1 && playerCount > 1){
						if(liveCount == 1){
							SomeOneWinABattle();
						}
						showScoreboardDelay_bool = true;
						showScoreboardDelay_timeCount = 0;
					}
				}

				// After more than 2 seconds the status jumps straight to the scoreboard, with no
				// crash step.
				if(showScoreboardDelay_bool){
					showScoreboardDelay_timeCount += Time.fixedDeltaTime;
					if(showScoreboardDelay_timeCount > 2){
						gameStatus = GAME_STATUS_CRASHED_SCORE_BOARD;
					}
				}else{
					// At 180 s InvokeCrashScene sets CRASHING, so this block stops because the
					// status is no longer RUNNING. At 170 s the alarm is sent once.
					if(gameTimeLimitCount >= GAME_TURN_MAX_TIME){
						//Over Time
						InvokeCrashScene();
					}else{
						gameTimeLimitCount += Time.fixedDeltaTime;
						if(gameTimeLimitCount + 10 >= GAME_TURN_MAX_TIME){
							if(!alarmed){
								alarmed = true;
								RpcServerToClientNoticeClientsAlarm();
							}
						}
					}
				}

			}

		}
	}

	[ClientRpc]
	public void RpcServerToClientNoticeClientsAlarm(){
		GameScene gs = GameScene.GetGameSceneSingleton();
		if(gs != null){
			gs.PlayAlarmSound();
		}
	}

	public byte GetGameStatus(){
		return gameStatus;
	}

	public void SceneCrashedEnd(){
		if(!isServer)return;
		gameStatus = GAME_STATUS_CRASHED_SCORE_BOARD;
	}

	/// <summary>
	/// Counts objects tagged Player that carry a GamePlayer or AiPlayer with a valid character and
	/// hp above 0. Clients always get 0.
	/// </summary>
	public int HowManyPlayerLiveInGame(){
		if(!isServer)return 0;
		int sum = 0;
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in players){
			GamePlayer ngp = player.GetComponent<GamePlayer>();
			AiPlayer ncp = player.GetComponent<AiPlayer>();
			if(ngp == null && ncp == null){
				continue;
			}
			if(ngp != null && ngp.ValidCharacter() && ngp.GetHp() > 0){
				//NGP
				sum += 1;
			}else if(ncp != null && ncp.ValidCharacter() && ncp.GetHp() > 0){
				//NCP
				sum += 1;
			}
		}
		return sum;
	}

	/// <summary>
	/// Counts tagged Player objects that carry either player component, whether alive or not;
	/// clients get 0.
	/// </summary>
	public int HowManyPlayerInGame(){
		if(!isServer)return 0;
		int sum = 0;
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in players){
			GamePlayer ngp = player.GetComponent<GamePlayer>();
			AiPlayer ncp = player.GetComponent<AiPlayer>();
			if(ngp == null && ncp == null){
				continue;
			}
			sum += 1;
		}
		return sum;
	}

	/// <summary>
	/// Adds one win to every player whose hp is above 0. FixedUpdate calls it only when exactly one
	/// is alive.
	/// </summary>
	public void SomeOneWinABattle(){
		if(!isServer)return;
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in players){
			GamePlayer ngp = player.GetComponent<GamePlayer>();
			AiPlayer ncp = player.GetComponent<AiPlayer>();
			if(ngp == null && ncp == null){
				continue;
			}
			if(ngp != null && ngp.GetHp() > 0){
				//NGP
				ngp.AddWinScoreOne();
			}else if(ncp != null && ncp.GetHp() > 0){
				//NCP
				ncp.AddWinScoreOne();
			}
		}
	}

	/// <summary>
	/// Adds one to the killed score of the player whose site code equals playerCode. An object with
	/// a GamePlayer is never checked through its AiPlayer.
	/// </summary>
	public void SomeOneKillMe(int playerCode){
		if(!isServer)return;

		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in players){
			GamePlayer ngp = player.GetComponent<GamePlayer>();
			AiPlayer ncp = player.GetComponent<AiPlayer>();
			if(ngp == null && ncp == null){
				continue;
			}
			if(ngp != null){
				//NGP
				if(playerCode == ngp.GetSiteCode()){
					ngp.AddKilledScoreOne();
				}
			}else if(ncp != null){
				//NCP
				if(playerCode == ncp.GetSiteCode()){
					ncp.AddKilledScoreOne();
				}
			}
		}
	}

	public override void OnStartServer(){
		base.OnStartServer();
		// Four slots, so at most four seat codes, 1 to 4, can be owned.
		sites = new bool[4];
		gameStatus = GAME_STATUS_NONE;
		timeCount = 0;
		// Choosing the scene code here, on the server, sends it to clients through the SyncVar
		// hook.
		RandomScene();
	}

	//Can't be sychronized on Network. In which critical server, that is usefull.
	public SceneModuleManager GetCurrentSceneModuleManager(){
		return currentSceneModuleManager;
	}

	public void RefreshWeaponSyncStr(){
		if(!isServer || currentSceneModuleManager == null){
			return;
		}
		weaponSyncStr = currentSceneModuleManager.GetWeaponSyncStr();
	}

	/// <summary>
	/// Seat code 1 maps to startPosition[0]. Code 0 gives -1 and returns null, as does any code
	/// past the array's end.
	/// </summary>
	public Transform GetStartPositionForSiteCode(byte siteCode){
		if(currentSceneModuleManager == null){
			return null;
		}
		if(siteCode - 1 < 0 || siteCode - 1>= currentSceneModuleManager.startPosition.Length){
			return null;
		}
		return currentSceneModuleManager.startPosition[siteCode - 1];
	}

	/// <summary>
	/// Claims the first free seat and returns its code. Example: sites {true,false,false,false}
	/// marks index 1 and returns 2. It returns 0 when all four seats are owned.
	/// </summary>
	public byte RetrieveAndOwnPlayerSite(){
		byte rs = 0;
		for(int i = 0; i < sites.Length; i++){
			bool exsit = sites[i];
			if(!exsit){
				sites[i] = true;
				rs = (byte)(i+1);
				break;
			}
		}
		return rs;
	}

	/// <summary>
	/// Same search as RetrieveAndOwnPlayerSite, but the seat stays free; the caller only uses the
	/// result to check that room exists.
	/// </summary>
	public byte RetrievePlayerSite_notOwn(){
		byte rs = 0;
		for(int i = 0; i < sites.Length; i++){
			bool exsit = sites[i];
			if(!exsit){
				rs = (byte)(i+1);
				break;
			}
		}
		return rs;
	}

	/// <summary>
	/// Spawns an AI player only if a seat is free. Each robot is kept in allRobots so
	/// TryToRemoveAllRobots can destroy it later.
	/// </summary>
	public void TryToAddRobot(){
		if(!isServer)return;
		byte ts = RetrievePlayerSite_notOwn();
		if(ts <= 0){
			return;
		}
		if(allRobots == null){
			allRobots = new List<AiPlayer>();
		}
		GameObject aiplayer = Object.Instantiate(aiPlayerPrefab);
		allRobots.Add(aiplayer.GetComponent<AiPlayer>());
		NetworkServer.Spawn(aiplayer);
	}

	public void TryToCreateSubPlayer(int ctrlCode){
		if(!isServer)return;

		// Controller codes of 1 or less are ignored, and so is a code that an existing SubPlayer
		// already uses.
		if(ctrlCode <= 1){
			return;
		}
		bool exsist = false;
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in players){
			GamePlayer ngp = player.GetComponent<GamePlayer>();
			if(ngp == null){
				continue;
			}
			if(!(ngp is SubPlayer)){
				continue;
			}
			if(ngp.GetControllerCode() == ctrlCode){
				exsist = true;
				break;
			}
		}

		if(exsist){
			return;
		}

		NetworkManagerWrapper nmw = NetworkManagerWrapper.GetWrapperSingleton();
		if(nmw == null){
			return;
		}
		// Only gameType 2 spawns a sub player, and only when a seat is free; every other type
		// returns.
		switch(nmw.gameType){
		case 2:
		{
		
			byte ts = RetrievePlayerSite_notOwn();
			if(ts <= 0){
				return;
			}
			GameObject subPlayer = Object.Instantiate(subPlayerPrefab);
			SubPlayer sp = subPlayer.GetComponent<SubPlayer>();
			sp.CreateKeyProcessor(ctrlCode);
			NetworkServer.Spawn(subPlayer);

		}
			break;
		default:
			return;
		}

	}

	/// <summary>
	/// Destroys every tracked robot and drops the list; the next TryToAddRobot call makes a new
	/// list.
	/// </summary>
	public void TryToRemoveAllRobots(){
		if(!isServer)return;
		if(allRobots == null || allRobots.Count == 0)return;
		foreach(AiPlayer p in allRobots){
			Destroy(p.gameObject);
		}
		allRobots.Clear();
		allRobots = null;
	}

	/// <summary>
	/// Codes outside 1 to 4, including 0, are ignored; otherwise the seat becomes free again.
	/// </summary>
	public void GiveBackPlayerSite(byte siteCode){
		if(siteCode - 1 < 0 || siteCode - 1 >= sites.Length){
			return;
		}
		sites[siteCode - 1] = false;
	}

	//If single mode => only one scenecode.
	private void RandomScene(){
		GameScene gs = GameScene.GetGameSceneSingleton();
		if(gs != null){
			if(gs.isTutorials){
				currentSceneModuleCode = 200;
				return;
			}
		}
		// An empty pool is refilled from a copy of the config. If it holds more than one scene and
		// one is loaded, the loaded scene is left out so the next pick differs. Example: configs
		// A, B, C with B loaded gives the pool A, C. Picking A leaves C, and the next refill
		// leaves out C.
		if(validSceneConfigs == null || validSceneConfigs.Count == 0){
			validSceneConfigs = Config.GetConfigSingleton().GetSceneConfigsAsCopy();
			if(validSceneConfigs.Count > 1){
				if(currentSceneModuleCode > 0){
					List<SceneConfig> newList = new List<SceneConfig>();
					foreach(SceneConfig sc in validSceneConfigs){
						if(sc.code == currentSceneModuleCode)continue;
						newList.Add(sc);
					}
					validSceneConfigs = newList;
				}
			}
		}

		// Random.Range with ints excludes its maximum, so i is a valid index. The pick is removed
		// from the pool.
		int i = Random.Range(0, validSceneConfigs.Count);
		SceneConfig gtc = validSceneConfigs[i];
		validSceneConfigs.RemoveAt(i);
		currentSceneModuleCode = gtc.code;
	}

	/// <summary>
	/// UNet does not run hooks for the state a client receives when it joins, so a scene code that
	/// is already set is built here.
	/// </summary>
	public override void OnStartClient(){
		base.OnStartClient();
		if(currentSceneModuleCode > 0){
			CreateScene(Config.GetConfigSingleton().GetSceneConfigByCode(currentSceneModuleCode));
		}
	}

	//only use in client connection.
	public BaseWeapon GetNearestWeapon(Vector3 wp){
		if(currentSceneModuleManager == null){
			return null;
		}
		return currentSceneModuleManager.GetNearestWeapon(wp);
	}

	public BaseWeapon GetWeaponById(int id){
		if(currentSceneModuleManager == null){
			return null;
		}
		return currentSceneModuleManager.GetWeaponById(id);
	}

	/// <summary>
	/// The hook stores the code itself, then builds the matching scene on this peer; the host runs
	/// it as well.
	/// </summary>
	private void OnSceneModuleChanged(byte sceneCode){
		if(currentSceneModuleCode == sceneCode)return;
		currentSceneModuleCode = sceneCode;
		CreateScene(Config.GetConfigSingleton().GetSceneConfigByCode(currentSceneModuleCode));
	}

	/// <summary>
	/// The previous scene's manager is released and destroyed immediately, so the old and new
	/// scenes never exist together.
	/// </summary>
	private void CreateScene(SceneConfig sceneCfg){
		if(currentSceneModuleManager != null){
			currentSceneModuleManager.Release();
			DestroyImmediate(currentSceneModuleManager.gameObject);
			currentSceneModuleManager = null;
		}

		GameObject prefab = (GameObject)Resources.Load(sceneCfg.path);

		ScenePrefab sp = prefab.GetComponent<ScenePrefab>();
		GameObject go = (GameObject)Object.Instantiate(sp.scene);
		currentSceneModuleManager = go.GetComponent<SceneModuleManager>();
		Camera cam = Camera.main;
		// The main camera takes its pose from the scene. Its own outline effect and those on its
		// second and third children take that scene's three colour and depth-threshold sets.
		cam.transform.position = currentSceneModuleManager.cameraPoistion;
		cam.transform.localEulerAngles = currentSceneModuleManager.cameraRotation;

		OutlineImageEffect oie = Camera.main.GetComponent<OutlineImageEffect>();
		oie.edgeColor = currentSceneModuleManager.outlineColor;
		oie.minDepthThreshold = currentSceneModuleManager.outlineMin;
		oie.maxDepthThreshold = currentSceneModuleManager.outlineMax;
		oie = Camera.main.transform.GetChild(1).GetComponent<OutlineImageEffect>();
		oie.edgeColor = currentSceneModuleManager.outlineColor2;
		oie.minDepthThreshold = currentSceneModuleManager.outlineMin2;
		oie.maxDepthThreshold = currentSceneModuleManager.outlineMax2;
		oie = Camera.main.transform.GetChild(2).GetComponent<OutlineImageEffect>();
		oie.edgeColor = currentSceneModuleManager.outlineColor3;
		oie.minDepthThreshold = currentSceneModuleManager.outlineMin3;
		oie.maxDepthThreshold = currentSceneModuleManager.outlineMax3;

		// Lights stay off until StartAgain turns them on.
		currentSceneModuleManager.lightsGroup.SetActive(false);
		// The current prop and weapon strings are applied at once, so a client that joins mid-turn
		// sees the present state.
		currentSceneModuleManager.InitDynamicStuff(this, isServer, propGroupSyncStr1, propGroupSyncStr2, propGroupSyncStr3, propGroupSyncStr4, propGroupSyncStr5, propGroupSyncStr6);
		currentSceneModuleManager.ParseWeaponStr(weaponSyncStr);

		GameScene.GetGameSceneSingleton().AddLoadingProgress(100, 50);

		// The server restarts the turn clock and marks the game running, but leaves a scoreboard
		// status in place. It then starts the LAN broadcast if this game type uses one.
		if(isServer){
			gameTimeLimit_countStart = false;
			showScoreboardDelay_bool = false;
			//only init if scene is not in end.
			if(gameStatus != GAME_STATUS_CRASHED_SCORE_BOARD){
				gameStatus = GAME_STATUS_RUNNING;
			}
			StartBroadcast();
		}
	}

	private void OnGameStatusChanged(byte status){
		if(gameStatus == status)return;
		gameStatus = status;
		switch(status){
		case GAME_STATUS_RUNNING:
			//Start scene.
			break;
		case GAME_STATUS_CRASHING:
			// Clients play the scene's crash here; the server moves on to the scoreboard when
			// SceneCrashedEnd is called.
			currentSceneModuleManager.crashDealer.Crash();
			break;
		case GAME_STATUS_CRASHED_SCORE_BOARD:
			ScoreBean one = null;
			ScoreBean two = null;
			ScoreBean three = null;
			ScoreBean forth = null;
			// StopAllCharacters_when_end returns at once on clients, so clients stop only AI
			// players, through the loop below.
			StopAllCharacters_when_end();
			
			GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
			foreach(GameObject player in players){
				GamePlayer ngp = player.GetComponent<GamePlayer>();
				AiPlayer ncp = player.GetComponent<AiPlayer>();
				if(ngp == null && ncp == null){
					continue;
				}
				if(ngp != null){
					//NGP
					ScoreBean sb = new ScoreBean();
					sb.playerCode = ngp.GetSiteCode();
					sb.kill = ngp.GetKilled();
					sb.win = ngp.GetWin();
					sb.characterCode = ngp.GetMainCharacterCode_ForScore();
					// Each score lands in the slot for its site code; any code other than 1, 2 or
					// 3 goes to the fourth slot.
					if(sb.playerCode == 1){
						one = sb;
					}else if(sb.playerCode == 2){
						two = sb;
					}else if(sb.playerCode == 3){
						three = sb;
					}else{
						forth = sb;
					}

				}else if(ncp != null){
					//NCP
					ncp.ForceStop();

					ScoreBean sb = new ScoreBean();
					sb.playerCode = ncp.GetSiteCode();
					sb.kill = ncp.GetKilled();
					sb.win = ncp.GetWin();
					sb.characterCode = ncp.GetMainCharacterCode_ForScore();
					if(sb.playerCode == 1){
						one = sb;
					}else if(sb.playerCode == 2){
						two = sb;
					}else if(sb.playerCode == 3){
						three = sb;
					}else{
						forth = sb;
					}

				}

				
			}

			// A second pass saves progress for each GamePlayer that is not a SubPlayer; AI players
			// are not saved.
			GameObject[] playersToSave = GameObject.FindGameObjectsWithTag("Player");
			foreach(GameObject player in playersToSave){
				GamePlayer ngp = player.GetComponent<GamePlayer>();
				AiPlayer ncp = player.GetComponent<AiPlayer>();
				if(ngp == null && ncp == null){
					continue;
				}
				if(ngp != null){
					//NGP
					if(ngp is SubPlayer){
					}else{
						ngp.SaveToSteam();
					}
				}else if(ncp != null){
					//NCP
				}
				
			}
			
			GameScene.GetGameSceneSingleton().ShowScoreUI(one, two, three, forth);

			break;
		default:
			break;
		}

	}

	/// <summary>
	/// Server only: calls ForceStop on every human and AI player.
	/// </summary>
	private void StopAllCharacters_when_end(){
			
		if(!isServer)return;
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in players){
			GamePlayer ngp = player.GetComponent<GamePlayer>();
			AiPlayer ncp = player.GetComponent<AiPlayer>();
			if(ngp == null && ncp == null){
				continue;
			}
			if(ngp != null){
				//NGP
				ngp.ForceStop();
			}else if(ncp != null){
				//NCP
				ncp.ForceStop();
			}
		}
	}

	/// <summary>
	/// Pushes the weapon string as soon as a weapon changes, rather than at the next 0.65 s tick.
	/// </summary>
	public void OnWeaponStatusChanged(){
		if(!isServer || currentSceneModuleManager == null){
			return;
		}
		weaponSyncStr = currentSceneModuleManager.GetWeaponSyncStr();
	}

	/// <summary>
	/// Stores the new string and applies it to the loaded scene; a string that arrives before the
	/// scene exists is applied later by CreateScene.
	/// </summary>
	private void OnWeaponSyncChanged(string str){
		weaponSyncStr = str;
		if(currentSceneModuleManager != null){
			currentSceneModuleManager.ParseWeaponStr(weaponSyncStr);
		}
	}

	/// <summary>
	/// Routes a group's sync string to the field matching its identifier, 1 to 6. Other identifiers
	/// are dropped.
	/// </summary>
	public void OnDynamicPropSyncChanged(DynamicPropGroup group){
		if(group.identifier == 1){
			propGroupSyncStr1 = group.GetSyncString();
		}else if(group.identifier == 2){
			propGroupSyncStr2 = group.GetSyncString();
		}else if(group.identifier == 3){
			propGroupSyncStr3 = group.GetSyncString();
		}else if(group.identifier == 4){
			propGroupSyncStr4 = group.GetSyncString();
		}else if(group.identifier == 5){
			propGroupSyncStr5 = group.GetSyncString();
		}else if(group.identifier == 6){
			propGroupSyncStr6 = group.GetSyncString();
		}
	}

	/// <summary>
	/// Only clients parse the string, since the server's scene already holds this state. The hooks
	/// for groups 2 to 6 below work the same way.
	/// </summary>
	private void OnPropGroupSync1Changed(string s){
		propGroupSyncStr1 = s;
		if(currentSceneModuleManager != null && !isServer){
			currentSceneModuleManager.ParsePropGroupSync(propGroupSyncStr1, 1);
		}
	}

	private void OnPropGroupSync2Changed(string s){
		propGroupSyncStr2 = s;
		if(currentSceneModuleManager != null && !isServer){
			currentSceneModuleManager.ParsePropGroupSync(propGroupSyncStr2, 2);
		}
	}

	private void OnPropGroupSync3Changed(string s){
		propGroupSyncStr3 = s;
		if(currentSceneModuleManager != null && !isServer){
			currentSceneModuleManager.ParsePropGroupSync(propGroupSyncStr3, 3);
		}
	}
	private void OnPropGroupSync4Changed(string s){
		propGroupSyncStr4 = s;
		if(currentSceneModuleManager != null && !isServer){
			currentSceneModuleManager.ParsePropGroupSync(propGroupSyncStr4, 4);
		}
	}
	private void OnPropGroupSync5Changed(string s){
		propGroupSyncStr5 = s;
		if(currentSceneModuleManager != null && !isServer){
			currentSceneModuleManager.ParsePropGroupSync(propGroupSyncStr5, 5);
		}
	}
	private void OnPropGroupSync6Changed(string s){
		propGroupSyncStr6 = s;
		if(currentSceneModuleManager != null && !isServer){
			currentSceneModuleManager.ParsePropGroupSync(propGroupSyncStr6, 6);
		}
	}

	protected void StartBroadcast(){
		NetworkManagerWrapper nmw = NetworkManagerWrapper.GetWrapperSingleton();
		if(nmw == null){
			return;
		}
		// Only gameType 3 advertises the game on the LAN, sending the machine name and OS family
		// as broadcast data.
		switch(nmw.gameType){
		case 3:
		{
			discovery.broadcastVersion = 2;
			discovery.broadcastSubVersion = 1;
			discovery.broadcastData = "LAN,"
									+ System.Environment.MachineName + "," 
									+ SystemInfo.operatingSystemFamily + ",";
			discovery.Initialize();
			discovery.StartAsServer();
		}
		
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Stops the discovery broadcast when this object leaves the network.
	/// </summary>
	public override void OnNetworkDestroy(){
		base.OnNetworkDestroy();
		if(discovery != null){
			discovery.StopBroadcast();
		}
	}

	public override void OnStartAuthority(){
		base.OnStartAuthority();
	}

	public override void OnStartLocalPlayer(){
		base.OnStartLocalPlayer();
	}

	public override void OnStopAuthority(){
		base.OnStopAuthority();
	}

	/// <summary>
	/// Only a running game can start crashing, so repeat calls during a crash or on the scoreboard
	/// do nothing.
	/// </summary>
	public void InvokeCrashScene(){
		if(gameStatus != GAME_STATUS_RUNNING){
			return;
		}
		gameStatus = GAME_STATUS_CRASHING;
	}

	/// <summary>
	/// Clears the sync strings and timers before RandomScene, so the new scene's CreateScene reads
	/// empty weapon and prop state.
	/// </summary>
	public void ReCreateScene(){
		if(!isServer)return;
		weaponSyncStr = null;
		propGroupSyncStr1 = null;
		propGroupSyncStr2 = null;
		propGroupSyncStr3 = null;
		propGroupSyncStr4 = null;
		propGroupSyncStr5 = null;
		propGroupSyncStr6 = null;

		timeCount = 0;
		showScoreboardDelay_timeCount = 0;
		showScoreboardDelay_bool = false;
		gameTimeLimitCount = 0;
		alarmed = false;
		gameTimeLimit_countStart = false;

		RandomScene();
	}

	/// <summary>
	/// Asks every human and AI player to rebuild its character; server only.
	/// </summary>
	public void ReCreateCharacters(){
		if(!isServer)return;
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in players){
			GamePlayer ngp = player.GetComponent<GamePlayer>();
			AiPlayer ncp = player.GetComponent<AiPlayer>();
			if(ngp == null && ncp == null){
				continue;
			}
			if(ngp != null){
				//NGP
				ngp.ReInitCharacter();
			}else if(ncp != null){
				//NCP
				ncp.ReInitCharacter();
			}
		}
	}

	/// <summary>
	/// Runs on every peer. It destroys each non-weapon prop, then the prop groups, then the
	/// weapons, then the scene manager.
	/// </summary>
	public void DeleteSceneStuffsAndCharacter_ForScore(){
		if(currentSceneModuleManager == null){
			return;
		}
		DynamicPropGroup[] groups = currentSceneModuleManager.propGroups;
		foreach(DynamicPropGroup g in groups){
			DynamicProp[] props = g.props;
			foreach(DynamicProp a in props){
				if(a == null || a.gameObject == null){
					continue;
				}
				if(a is BaseWeapon){
					continue;
				}
				DestroyObject(a.gameObject);
			}
			g.props = null;
			DestroyObject(g.gameObject);
		}
		currentSceneModuleManager.propGroups = null;
		BaseWeapon[] weapons = currentSceneModuleManager.weapons;
		foreach(BaseWeapon a in weapons){
			if(a == null || a.gameObject == null){
				continue;
			}
			DestroyObject(a.gameObject);
		}
		currentSceneModuleManager.weapons = null;
		if(currentSceneModuleManager != null){
			currentSceneModuleManager.Release();
			DestroyImmediate(currentSceneModuleManager.gameObject);
			currentSceneModuleManager = null;
		}
		currentSceneModuleManager = null;
		// With the code reset to 0, RandomScene does not exclude the last scene when it refills
		// the pool, and the hook accepts any new code.
		currentSceneModuleCode = 0;

		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in players){
			GamePlayer ngp = player.GetComponent<GamePlayer>();
			AiPlayer ncp = player.GetComponent<AiPlayer>();
			if(ngp == null && ncp == null){
				continue;
			}
			if(ngp != null){
				//NGP
				ngp.DeleteCharacter();
			}else if(ncp != null){
				//NCP
				ncp.DeleteCharacter();
			}
		}

		weaponSyncStr = null;
		propGroupSyncStr1 = null;
		propGroupSyncStr2 = null;
		propGroupSyncStr3 = null;
		propGroupSyncStr4 = null;
		propGroupSyncStr5 = null;
		propGroupSyncStr6 = null;

		timeCount = 0;
		showScoreboardDelay_timeCount = 0;
		showScoreboardDelay_bool = false;
		gameTimeLimitCount = 0;
		alarmed = false;
		gameTimeLimit_countStart = false;
		// Clears the same sync strings and timers as ReCreateScene, then forces a garbage
		// collection after the mass destroy.
		System.GC.Collect();
	}

	/// <summary>
	/// The server marks the game running; each caller turns back on the lights that CreateScene
	/// switched off.
	/// </summary>
	public void StartAgain(){
		if(isServer){
			gameStatus = GAME_STATUS_RUNNING;
		}
		currentSceneModuleManager.lightsGroup.SetActive(true);
	}
}
}
