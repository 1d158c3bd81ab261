/*
 * Applies the stored settings when a scene starts. If the music is marked continuous and the
 * previous scene played the same clip, it resumes that clip at its saved offset. If sound is off,
 * it disables every audio source and unchecks the sound toggle. Instance returns a cached
 * component, then looks for one in the scene, and otherwise creates a new GameObject to host it.
 */
using UnityEngine;

internal sealed class SettingsClient : MonoBehaviour
{
    private static SettingsClient instance;
    public AudioSource music;
    public bool isMusicContinous;
    public GameObject soundButton;

    internal static SettingsClient Instance
    {
        get
        {
            if (instance != null) return instance;
            instance = FindObjectOfType(typeof(SettingsClient)) as SettingsClient;

            if (instance != null) return instance;
            GameObject settings = new GameObject("SettingsClient");
            instance = settings.AddComponent<SettingsClient>();
            return instance;
        }
    }

    void Start ()
	{
        InitializeSettings();
    }

    private void InitializeSettings()
    {
        //Comprobamos si es continua la musica y volvemos a poner el tiempo 
        if (music != null && isMusicContinous && Settings.prevLevelClipName == music.clip.name)
        {
            Settings.LoadMusicTime(music);
        }
        // Recorded after the comparison above, so the next scene compares against this scene's
        // clip rather than its own.
        if (music != null)
        {
            Settings.SetClipName(music.clip.name);
        }

        //Comprobamos si el sonido esta encendido o apagado en las Preferencias
        if (Settings.IsSound()) return;
        // Sound is off: silence every source and uncheck the toggle so the UI matches the stored
        // preference.
        SetAllSound(false);
        if (soundButton)
        {
            soundButton.GetComponent<UICheckbox>().isChecked = false;
        }
    }

    internal void SetAllSound(bool isEnabled)
    {
        // FindObjectsOfTypeAll also returns inactive objects, so sources that are not yet active
        // get disabled as well.
        AudioSource[] sounds = Resources.FindObjectsOfTypeAll(typeof(AudioSource)) as AudioSource[];

        if (sounds == null) return;

        foreach (AudioSource sound in sounds)
        {
            sound.enabled = isEnabled;
        }
    }
}
