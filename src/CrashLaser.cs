using UnityEngine;

/// <summary>
/// The laser arena's collapse: every beam fires with its kill blocks until the round ends.
/// </summary>
public class CrashLaser : CrashDealer
{
	// Set by the LaserGroup itself once it has attached under this dealer.
	public LaserGroup fgroup;

	protected override void CrashStart()
	{
		// The group attaches 3 s after its arena is built; a crash before that has no lasers to drive.
		if (fgroup == null) {
			return;
		}
		// The group's own timeline would put its stop status (9) back every step, so it is halted
		// and the beams are held on.
		fgroup.enabled = false;
		fgroup.SetStatus (3);
	}
}
