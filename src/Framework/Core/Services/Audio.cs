using UnityEngine;

/// <summary>
/// Sound and music. This build plays no audio: it keeps the volumes per type (0 = UI / main scene,
/// 1 = battle, as Def.AudioSoundType and Def.AudioMusicType) and the name of the current music.
/// </summary>
public static class Audio
{
	static readonly float[] mSoundVolume = { 1f, 1f };
	static readonly float[] mMusicVolume = { 1f, 1f };
	static AudioSource mMusicAudio;

	public static string currentMusicName = "";

	/// <summary>The music player; views switch it off while a video plays.</summary>
	public static AudioSource musicAudio
	{
		get
		{
			if (mMusicAudio == null)
			{
				GameObject go = new GameObject("Audio");
				Object.DontDestroyOnLoad(go);
				mMusicAudio = go.AddComponent<AudioSource>();
			}
			return mMusicAudio;
		}
	}

	/// <summary>onPlay would get the playing AudioSource; nothing plays, so it is not called.</summary>
	public static void PlaySound(string path, int type = 0, CallBack<AudioSource> onPlay = null)
	{
	}

	public static void PlayMusic(string name, int type = 0)
	{
		currentMusicName = name ?? "";
	}

	/// <summary>Plays the current music again for the given type.</summary>
	public static void PlayMusic(int type)
	{
		PlayMusic(currentMusicName, type);
	}

	public static void StopMusic()
	{
		currentMusicName = "";
	}

	/// <summary>Stops sounds and music.</summary>
	public static void Stop()
	{
		StopMusic();
	}

	public static void ClearSound()
	{
	}

	public static float getSoundVolume(int type = 0)
	{
		return mSoundVolume[index(type)];
	}

	public static void setSoundVolume(float volume, int type = 0)
	{
		mSoundVolume[index(type)] = volume;
	}

	public static float getMusicVolume(int type = 0)
	{
		return mMusicVolume[index(type)];
	}

	public static void setMusicVolume(float volume, int type = 0)
	{
		mMusicVolume[index(type)] = volume;
	}

	static int index(int type)
	{
		return type == 1 ? 1 : 0;
	}
}
