/*
 * Keeps one audio object alive across scene loads and plays a correct or wrong sound on request.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioSource trueAudio;
    public AudioSource falseAudio;

    private void Awake()
    {
        // A later copy, such as one from a reloaded scene, destroys itself so the first one
        // remains the instance.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void PlayTrueAudio()
    {
        if (trueAudio != null)
        {
            trueAudio.Play();
        }
    }

   public void PlayFalseAudio()
    {
        if (falseAudio != null)
        {
            falseAudio.Play();
        }
    }
}
