/*
 * Keeps two AudioSources on its own GameObject, one for one-shot effects and one for music that
 * loops, and picks the music whenever the active scene changes. The scene handler is registered
 * only while the component is enabled. The static methods reach the component through mInstance,
 * so they work only after Awake has run, and they act on whichever instance woke last.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays sound effects from Resources "Sounds/" and the background music from "Music/" (named by
/// EBgmIndex): menu music in the Menu scene, a game track in the Game scene.
/// </summary>
public class SoundMgr : MonoBehaviour
{
    public static SoundMgr mInstance = null;

    public EBgmPlayType m_GameBgmPlayType = EBgmPlayType.EBPT_Rand;

    private AudioSource[] mSources = new AudioSource[2];    // indexed by ESoundType

    void Awake()
    {
        mInstance = this;
        mSources[(int)ESoundType.EST_Sound] = gameObject.AddComponent<AudioSource>();
        mSources[(int)ESoundType.EST_Music] = gameObject.AddComponent<AudioSource>();
        mSources[(int)ESoundType.EST_Music].loop = true;
    }

    void OnEnable()
    {
        SceneManager.activeSceneChanged += OnSceneChanged;
    }

    void OnDisable()
    {
        SceneManager.activeSceneChanged -= OnSceneChanged;
    }

    void OnSceneChanged(Scene oldScene, Scene newScene)
    {
        if (newScene.name == "Menu") {
            PlayMusic(EBgmIndex.MENU);
        } else if (newScene.name == "Game" && m_GameBgmPlayType == EBgmPlayType.EBPT_Rand) {
            // Random.Range with ints leaves out its upper bound, hence the + 1, so every value
            // from GAME_LXL through GAME_SL can come up. With any other play type the Game scene
            // starts nothing, and a looping track that is already playing goes on.
            PlayMusic((EBgmIndex)Random.Range((int)EBgmIndex.GAME_LXL, (int)EBgmIndex.GAME_SL + 1));
        }
    }

    void PlayMusic(EBgmIndex bgm)
    {
        // Stops a running FadeOutMusic, which would otherwise keep lowering the new track. The
        // volume is then put back to 1, since a finished fade leaves it at or below 0.
        StopAllCoroutines();
        AudioSource source = mSources[(int)ESoundType.EST_Music];
        source.volume = 1;
        source.clip = Resources.Load("Music/" + bgm) as AudioClip;
        source.Play();
    }

    public static void PlaySoundEffect(string name, float volume)
    {
        AudioClip clip = Resources.Load("Sounds/" + name) as AudioClip;
        mInstance.mSources[(int)ESoundType.EST_Sound].PlayOneShot(clip, volume);
    }

    public static void StopMusic(bool fade)
    {
        if (fade) {
            mInstance.StartCoroutine(mInstance.FadeOutMusic());
        } else {
            mInstance.mSources[(int)ESoundType.EST_Music].Stop();
        }
    }

    IEnumerator FadeOutMusic()
    {
        AudioSource source = mSources[(int)ESoundType.EST_Music];
        // Fades out over one second.
        while (source.volume > 0) {
            source.volume -= Time.deltaTime;
            yield return null;
        }
        source.Stop();
    }
}
