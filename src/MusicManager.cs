/*
 * Plays the game's music as shuffled songs, each built from tagged loops that are crossfaded
 * between two AudioSources. Start adds the second source, shuffles the song order and starts
 * UpdateMusic, which runs for the object's lifetime. Whenever the active loop reaches 90% of its
 * length, UpdateMusic takes one of three paths. It repeats the loop, or it picks a new loop from
 * currentTags (written by the screen being entered) and crossfades to it. Once the song's
 * real-time length is used up, it fades out, pauses and starts the next song.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour {
	private static MusicManager instance;

	public enum MusicTag
	{
		Start,
		Normal,
		Variation,
		Snakes,
		Scorpions,
		Spikes,
		Bats,
		Arrows,
		Platforms
	}

	[System.Serializable]
	public class Loop
	{
		public MusicTag tag;
		public AudioClip clip;
		public int loopRepeats = 1;
	}

	[System.Serializable]
	public class Song
	{
		public float length;
		public Loop[] loops;
	}

	public Song[] songs;
	/// <summary>
	/// Starts as a one-entry array holding MusicTag.Start, the enum's default value, until a screen
	/// assigns its own tags.
	/// </summary>
	public MusicTag[] currentTags;

	protected AudioSource[] audioSrcs;
	protected int activeAudioSrc;
	protected int currentSongIndex;
	protected float currentSongTime;
	protected MusicTag currentTag;
	protected MusicTag oldTag;
	protected int currentRepeats;
	protected int shuffleIndex;
	protected int[] shuffleList;

	public float songFadeInTime = 3f;
	public float songFadeOutTime = 5f;
	public float pauseBetweenSongsTime = 5f;
	
	public static MusicManager Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		currentTags = new MusicTag[1];
	}

	void Start () 
	{
		audioSrcs = new AudioSource[2];
		audioSrcs[0] = GetComponent<AudioSource>();
		audioSrcs[1] = gameObject.AddComponent<AudioSource>();
		audioSrcs[1].playOnAwake = false;
		audioSrcs[1].loop = true;
		audioSrcs[1].outputAudioMixerGroup = audioSrcs[0].outputAudioMixerGroup;

		ShuffleSongs();
		shuffleIndex = Random.Range(0, songs.Length);
		PlaySong(shuffleList[shuffleIndex]);
		StartCoroutine(UpdateMusic());
	}

	/// <summary>
	/// Builds a random permutation of song indices by drawing from a shrinking list. It is built
	/// once, so after the list wraps the same order repeats.
	/// </summary>
	protected void ShuffleSongs()
	{
		List<int> remaining = new List<int>();
		shuffleList = new int[songs.Length];
		for(int i = 0; i < songs.Length; i++)
		{
			remaining.Add(i);
		}
		for(int i = 0; i < songs.Length; i++)
		{
			int pick = Random.Range(0, remaining.Count);
			shuffleList[i] = remaining[pick];
			remaining.RemoveAt(pick);
		}
	}

	//Returns the loop with the given tag, or the song's normal loop if there is none
	protected Loop FindLoop(int songIndex, MusicTag tag)
	{
		Loop normalLoop = null;
		foreach(Loop loop in songs[songIndex].loops)
		{
			if(loop.tag == tag)
				return loop;
			if(loop.tag == MusicTag.Normal)
				normalLoop = loop;
		}
		// Null when the song has neither the requested tag nor a Normal loop.
		return normalLoop;
	}

	protected void PlaySong(int songIndex)
	{
		currentSongIndex = songIndex;
		currentSongTime = 0f;
		currentTag = MusicTag.Start;
		oldTag = currentTag;
		currentRepeats = 1;
		// Both sources start at time 0, with the Normal loop muted on the second, so their
		// positions line up for the time copy done at each crossfade.
		activeAudioSrc = 0;

		audioSrcs[0].clip = FindLoop(currentSongIndex, MusicTag.Start).clip;
		audioSrcs[1].clip = FindLoop(currentSongIndex, MusicTag.Normal).clip;
		audioSrcs[0].volume = 1f;
		audioSrcs[1].volume = 0f;
		audioSrcs[0].time = 0f;
		audioSrcs[1].time = 0f;
		audioSrcs[0].Play();
		audioSrcs[1].Play();

		StartCoroutine(FadeInSong());
	}

	IEnumerator FadeInSong()
	{
		float currentFadeTime = 0f;
		while(currentFadeTime < songFadeInTime)
		{
			currentFadeTime += Time.unscaledDeltaTime;
			audioSrcs[activeAudioSrc].volume = currentFadeTime / songFadeInTime;
			yield return null;
		}
		audioSrcs[activeAudioSrc].volume = 1f;
	}

	IEnumerator UpdateMusic()
	{
		while(true)
		{
			if(audioSrcs[activeAudioSrc].time < audioSrcs[activeAudioSrc].clip.length * 0.9f)
			{
				currentSongTime += Time.unscaledDeltaTime;
				yield return null;
			}
			else if(currentSongTime < songs[currentSongIndex].length)
			{
				// A repeat just waits, still counting song time, until the looping clip wraps back
				// below the 90% mark. This way each end of a loop is handled only once.
				if(currentRepeats < FindLoop(currentSongIndex, currentTag).loopRepeats)
				{
					currentRepeats++;
					while(audioSrcs[activeAudioSrc].time >= audioSrcs[activeAudioSrc].clip.length * 0.9f)
					{
						currentSongTime += Time.unscaledDeltaTime;
						yield return null;
					}
				}
				else
				{
					currentRepeats = 1;
					oldTag = currentTag;
					// Tag rules, for example: after Start the next loop is always Normal. Drawing
					// the same tag again turns Normal into Variation and any other repeat into
					// Normal, so Snakes then Snakes plays Normal.
					currentTag = currentTags[Random.Range(0, currentTags.Length)];
					if(oldTag == MusicTag.Start)
					{
						currentTag = MusicTag.Normal;
					}
					else if(oldTag == currentTag)
					{
						if(oldTag == MusicTag.Normal)
							currentTag = MusicTag.Variation;
						else
							currentTag = MusicTag.Normal;
					}

					//Crossfade into the next loop on the other audio source
					activeAudioSrc = (activeAudioSrc + 1) % 2;
					audioSrcs[activeAudioSrc].clip = FindLoop(currentSongIndex, currentTag).clip;
					audioSrcs[activeAudioSrc].Play();
					// The incoming loop starts at the outgoing one's playback position, so both
					// continue from the same point.
					audioSrcs[activeAudioSrc].time = audioSrcs[(activeAudioSrc + 1) % 2].time;
					while(audioSrcs[activeAudioSrc].time >= audioSrcs[activeAudioSrc].clip.length * 0.9f)
					{
						currentSongTime += Time.unscaledDeltaTime;
						// The outgoing volume is ten times the seconds left in the incoming clip,
						// so the handover completes over its last tenth of a second. With 0.05 s
						// left, both sources sit at 0.5. If the song's time runs out meanwhile,
						// the incoming volume is held at zero during the crossfade.
						audioSrcs[(activeAudioSrc + 1) % 2].volume = 
							(audioSrcs[activeAudioSrc].clip.length - audioSrcs[activeAudioSrc].time) * 10f;
						if(currentSongTime >= songs[currentSongIndex].length)
							audioSrcs[activeAudioSrc].volume = 0f;
						else
							audioSrcs[activeAudioSrc].volume = 1f - audioSrcs[(activeAudioSrc + 1) % 2].volume;
						yield return null;
					}
					audioSrcs[(activeAudioSrc + 1) % 2].volume = 0f;
					audioSrcs[activeAudioSrc].volume = 1f;
				}
			}
			else
			{
				// The song is over: the active source fades linearly to silence over
				// songFadeOutTime in unscaled time. Then WaitForSeconds pauses
				// pauseBetweenSongsTime in scaled time, and the next shuffled song plays, wrapping
				// to the start of the list.
				float currentFadeTime = 0f;
				while(currentFadeTime < songFadeOutTime)
				{
					currentFadeTime += Time.unscaledDeltaTime;
					audioSrcs[activeAudioSrc].volume = (songFadeOutTime - currentFadeTime) / songFadeOutTime;
					yield return null;
				}
				audioSrcs[(activeAudioSrc + 1) % 2].volume = 0f;
				audioSrcs[activeAudioSrc].volume = 0f;
				yield return new WaitForSeconds(pauseBetweenSongsTime);

				shuffleIndex = (shuffleIndex + 1) % songs.Length;
				PlaySong(shuffleList[shuffleIndex]);
			}
		}
	}
}
