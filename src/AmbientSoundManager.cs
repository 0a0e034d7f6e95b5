/*
 * Plays one ambient clip, picked at random from ambientClip, as soon as the component wakes. After
 * that, while IsActive is set, it gives that clip a new volume after each random pause. Update
 * adds game-time delta to _timer. Once _timer reaches _time2SFX, it draws a new 5–15 second
 * threshold and a volume between minClipVolume and maxClipVolume. The AudioSource returned by
 * SoundManager is kept, so later volume changes and the stop on destroy reach the same source.
 */
using System.Collections.Generic;
using static MathUtils;
using UnityEngine;

public class AmbientSoundManager : MonoBehaviour
{
    public List<AudioClip> ambientClip;
    private const float MIN_TIME_2_PLAY_SFX = 5f;
    private const float MAX_TIME_2_PLAY_SFX = 15f;
    private float _time2SFX = -1f;
    public float minClipVolume = 0.1f;
    public float maxClipVolume = 0.5f;
    private float _timer;
    private AudioSource _clipAudioSource;
    
    public bool IsActive;

// ----------------------------------------------------------------------------

    public void Awake()
    {
        enabled = true;
        ResetTimer();
        PlayAmbientSFX();
    }

    private void OnDestroy()
    {
        SoundManager.StopSFXObject(_clipAudioSource);
    }
    
    private void Update()
    {
        if (IsActive == false)
        {
            return;
        }

        _timer += Singleton.TimeMachine.deltaTimeGame;

        if (_timer >= _time2SFX)
        {
            ResetTimer();
            ChangeAmbientVolume();
        }
    }
    
    #region Time Between Playing SFX
    
    private void ResetTimer()
    {
        _time2SFX = GetNewSFXPlayTimer();
        _timer = 0f;
    }

    private float GetNewSFXPlayTimer()
    {
        return MathUtils.Random.Range(MIN_TIME_2_PLAY_SFX, MAX_TIME_2_PLAY_SFX);
    }

    #endregion
    
    #region Ambient Clip Playing
    
    private void PlayAmbientSFX()
    {
        // ambientClip needs at least one entry. The int overload of Random.Range excludes its
        // upper bound, so any index from 0 to Count-1 can be chosen.
        _clipAudioSource = SoundManager.PlaySFX(ambientClip[UnityEngine.Random.Range(0, ambientClip.Count)], true);
    }

    private void ChangeAmbientVolume()
    {
        if (_clipAudioSource != null)
        {
            _clipAudioSource.volume = MathUtils.Random.Range(minClipVolume, maxClipVolume);  
        }
        else
        {
            DebugUtils.LogWarning("Ambient SFX is null!");
        }
        
    }
    #endregion
}
