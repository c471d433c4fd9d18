using UnityEngine;

/// <summary>
/// The factory arena's collapse: every stamper drops at once on each peer; the server crushes
/// whoever is under one.
/// </summary>
public class CrashFactory : CrashDealer
{
	// Set by the FactoryHumGroup itself once it has attached under this dealer.
	public FactoryHumGroup fgroup;

	protected override void CrashStart()
	{
		// The group attaches 3 s after its arena is built; a crash before that has no stampers to drive.
		if (fgroup == null) {
			return;
		}
		foreach (FactoryHum hum in new FactoryHum[] { fgroup.hum1, fgroup.hum2, fgroup.hum3 }) {
			if (hum != null) {
				hum.ToStartHumDown_public ();
			}
		}
	}
}
