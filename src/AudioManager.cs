using UnityEngine;

/// <summary>
/// A named clip with its own AudioSource, set up by AudioManager.
/// </summary>
[System.Serializable]
public class Sound {
    public string name;
    public AudioClip clip;
    [HideInInspector]
    public AudioSource source;
}

/// <summary>
/// Plays and stops the game's sounds by name.
/// </summary>
public class AudioManager : MonoBehaviour {

    public Sound[] sounds;

    private void Awake() {
        DontDestroyOnLoad(gameObject);

        for (int i = 0; i < sounds.Length; i++) {
            sounds[i].source = gameObject.AddComponent<AudioSource>();
            sounds[i].source.clip = sounds[i].clip;
        }
    }

    public void Play(string name) {
        Sound s = Find(name);
        if (s != null) {
            s.source.Play();
        }
    }

    public void Stop(string name) {
        Sound s = Find(name);
        if (s != null) {
            s.source.Stop();
        }
    }

    private Sound Find(string name) {
        for (int i = 0; i < sounds.Length; i++) {
            if (sounds[i].name == name) {
                return sounds[i];
            }
        }
        Debug.LogWarning("Sound : " + name + " not found!");
        return null;
    }
}
