/*
 * Static store shared across scenes for sound and music state, plus fixed advertising and top-list
 * addresses. The sound flag persists in PlayerPrefs under "sound" and defaults to on. The previous
 * clip name and the music positions live only in memory for the current session.
 */
using UnityEngine;

internal static class Settings
{
	//Main Menu
	public static bool        adShowed       = false;
	
	//Sounds
    internal static string prevLevelClipName;

    /// <summary>
    /// Sample offsets in AudioSource.timeSamples units, not seconds, with one field for each known
    /// music clip.
    /// </summary>
    internal static int musicMenuLastTime;
    internal static int musicGame1LastTime;
    internal static int musicGame2LastTime;
    
	
	//Advertise URL
	public static string              gameCode      = "birthdaygift";
	public static int                 gameVersionCode    = 3;
	public static string              advertiseURL = "http://ads.example/advertise/advertise.php";
	public static string              advertiseIMG = "http://ads.example/advertise/img/";
	public static string              topListURL = "http://gamecenter.example/birthdaygift/toplist.php";
	
	internal static void SetClipName(string clipName)
	{
		prevLevelClipName = clipName;
	}
	
    internal static void SetSound(bool isOn)
    {
        PlayerPrefs.SetInt("sound", isOn ? 1: 0);
    }

    /// <summary>
    /// Reads the stored flag and writes its opposite; with no key saved, the default 1 means on, so
    /// the first toggle stores 0.
    /// </summary>
    internal static void ToggleSound() {
        SetSound(!IsSound());	
    }

    internal static bool IsSound()
    {
        return PlayerPrefs.GetInt("sound", 1) == 1;
    }

    /// <summary>
    /// Only the three named clips are remembered, and any other clip name is ignored; LoadMusicTime
    /// later resumes the clip from the offset saved here.
    /// </summary>
    internal static void SaveMusicTime(AudioSource source)
    {
        switch (source.clip.name)
        {
            case "musMenu":
                musicMenuLastTime = source.timeSamples;
                break;
            case "musGame1":
                musicGame1LastTime = source.timeSamples;
                break;
            case "musGame2":
                musicGame2LastTime = source.timeSamples;
                break;
        }

    }

    /// <summary>
    /// Before any save, the static field is still 0, so the clip starts from its beginning.
    /// </summary>
    internal static void LoadMusicTime(AudioSource source)
    {
        switch (source.clip.name)
        {
            case "musMenu":
                source.timeSamples = musicMenuLastTime;
                break;
            case "musGame1":
                source.timeSamples = musicGame1LastTime;
                break;
            case "musGame2":
                source.timeSamples = musicGame2LastTime;
                break;
        }
    }
}
