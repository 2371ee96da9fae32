/*
 * Handles the volume sliders. CommonSoundChanged sets the global listener volume linearly. The
 * other three turn a value from 0 to 1 into decibels, 20·log10(v), on an exposed mixer parameter,
 * so 1 gives 0 dB and 0.5 gives about −6 dB.
 */
using UnityEngine;
using UnityEngine.Audio;

public class OptionsChange : MonoBehaviour
{
    public AudioMixerGroup mixer;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CommonSoundChanged(float value)
    {
        AudioListener.volume = value;
    }

    public void AudioSoundChanged(float value)
    {
        if(value <= 0)
        {
            // The floor avoids taking log10 of zero. A value of 0.0001 maps to −80 dB.
            value = 0.0001f;
        }
        mixer.audioMixer.SetFloat("VolumeAudio",Mathf.Log10(value) * 20);
    }


    public void SpeechSoundChanged(float value)
    {
        if (value <= 0)
        {
            value = 0.0001f;
        }
        mixer.audioMixer.SetFloat("VolumeSpeech", Mathf.Log10(value) * 20);
    }

    public void MusicSoundChanged(float value)
    {
        if (value <= 0)
        {
            value = 0.0001f;
        }
        mixer.audioMixer.SetFloat("VolumeMusic", Mathf.Log10(value) * 20);
    }
}
