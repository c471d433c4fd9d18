using UnityEngine;

/// <summary>
/// The crowd cheering under the music, at the music volume.
/// </summary>
public class BGMCrowdYeah : MonoBehaviour
{
	public AudioSource yeahSound;

	public void StartPlayYeah()
	{
		yeahSound.Play();
	}

	// volume: the music volume, 0 to 1.
	public void ReloadVolumn(float volume)
	{
		yeahSound.volume = volume;
	}
}
