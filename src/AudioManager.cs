/*
 * Plays named audio clips through one AudioSource. Start stores this component as the static
 * instance and fills a static name-to-clip table from the clips array, and the play methods look
 * clips up by asset name.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{	  
    public AudioSource source;
    public AudioClip[] clips;
	
	/// <summary>
	/// Static, so the table outlives this component; the ContainsKey check keeps a repeated name
	/// from being added twice.
	/// </summary>
	static Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
	public static AudioManager instance;

	static AudioClip currentClip;

	void Start()
	{
        instance = this;
		foreach (AudioClip sound in clips)
		{
			if(!sounds.ContainsKey(sound.name))
				sounds.Add(sound.name, sound);
		}
	}

    public void PlaySound(string sound)
    {
        // One-shot requests are dropped while the source is already playing rather than stacked.
        if (!source.isPlaying)
        {
            instance.source.volume = 1;
            sounds.TryGetValue(sound, out currentClip);
            AudioManager.instance.source.PlayOneShot(currentClip);
        }
    }

    public void PlaySoundClip(string sound, bool loop)
    {
        source.loop = loop;
        sounds.TryGetValue(sound, out currentClip);
        source.clip = currentClip;
        source.Play();
    }

    public void StopSoundClip()
    {
        source.loop = false;
        source.Stop();
    }
}
