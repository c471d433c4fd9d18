/*
 * Runs a timed crash sequence: Crash disarms every object tagged "Characters" and starts a timer,
 * and FixedUpdate advances it each physics step. It calls KillAll once when the timer passes
 * crashingTimeCountKill, then CrashFinish once at crashingTimeCountMax, after which the timer
 * stops. Subclasses add per-step behaviour through CrashStart and CrashFixedUpdateLoop. KillAll
 * and CrashFinish act only on the server.
 */
using UnityEngine;
using DraroNor.Core;
using DraroNor.Core.Character;

public class CrashDealer : MonoBehaviour
{
	protected float crashingTimeCount = 0;
	public float crashingTimeCountKill;
	bool crashedKilled = false;
	bool crashedDone = false;

	public float crashingTimeCountMax;

	public void Crash()
	{
		if (crashedDone) {
			return;
		}

		var players = GameObject.FindGameObjectsWithTag("Characters");
		foreach (var p in players) {
			var mc = p.GetComponent<MixedCharacter> ();
			if (mc != null) {
				mc.SetupWeapon (null);
			}
		}

		// A positive value marks the sequence as running, since FixedUpdate ignores any count of
		// zero or less.
		crashingTimeCount = 0.01f;
		CrashStart ();
	}

	void FixedUpdate() {
		if (crashingTimeCount <= 0 || crashedDone) {
			return;
		}

		crashingTimeCount += Time.fixedDeltaTime;

		// crashedKilled makes the kill fire once even if Crash restarts the timer later.
		if (crashingTimeCount >= crashingTimeCountKill && !crashedKilled) {
			crashedKilled = true;
			KillAll ();
		}

		if (crashingTimeCount >= crashingTimeCountMax && !crashedDone) {
			crashedDone = true;
			CrashFinish ();
		} else {
			CrashFixedUpdateLoop ();
		}
	}

	protected void CrashFinish(){
		var manager = GameScene.GetGameSceneSingleton ().gameManager;
		if (!manager.isServer) {
			return;
		}

		manager.SceneCrashedEnd ();
	}

	protected void KillAll()
	{
		var manager = GameScene.GetGameSceneSingleton ().gameManager;
		if (!manager.isServer) {
			return;
		}

		var players = GameObject.FindGameObjectsWithTag("Characters");
		foreach (var p in players) {
			var char_hurtable = p.GetComponent<Hurtable> ();
			// Characters already at zero hp are skipped.
			if ( char_hurtable != null && char_hurtable.hp > 0) {
				char_hurtable.BeAttack (0, false, 99999);
			}
		}
	}

	protected virtual void CrashFixedUpdateLoop(){ }

	protected virtual void CrashStart(){}
}
