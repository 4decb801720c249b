/*
 * Holds the game's audio sources and clips and gives one play method per game event, reached
 * through the static Instance. Short effects share a few sources through PlayOneShot, so several
 * clips can overlap on one source. Music runs on bgMusic and is changed by fade coroutines.
 * Gameplay music starts from the game start event, which is subscribed only while this component
 * is enabled: the normal tempo clip plays first, then the high tempo one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	/// <summary>
	/// Assigned in every Awake, so if more than one SoundManager exists, callers reach the one that
	/// woke last.
	/// </summary>
	public static SoundManager Instance;

	public AudioSource bgMusic;

	public AudioSource blastSound;
	public AudioSource runningSound;
	public AudioSource playerDiesSound;
	public AudioSource powerCollectSound;
	public AudioSource wallBreakerSound;


	public AudioSource chestLoadSound;
	public AudioSource chestOpenSound;
	public AudioSource chestCardPopSound;

	[Header("MusicClips")]
	public AudioClip[] winScreenClips;
	public AudioClip[] loseScreenClips;

	[Header("AudioClips")]
	public AudioClip bigBombBlastClip;
	public AudioClip powerCollectClip;
	public AudioClip powerDropClip;
	public AudioClip slowMotionTrigger;
	public AudioClip shieldActivationClip;
	public AudioClip shieldDestroyClip;
	public AudioClip bombBeltDropClip;
	public AudioClip bigBombDropClip;
	public AudioClip heavenlyCallClip;
	public AudioClip wordTypeClip;
	public AudioClip[] CharacterDieClips;

	[Header("WinPanelClips")]
	public AudioClip winImpactClip;
	public AudioClip chestDropClip;
	public AudioClip[] starChimsClips;

	[Header("LosePanelClips")]
	public AudioClip countDownTimerClip;
	public AudioClip evilLaughClip;
	public AudioClip defeatImpactClip;

	[Header("UI Clips")]
	public AudioSource uiButtonSound;

	[Header("Music Properties")]
    public float musicFadeTime;
    [Range(0, 1)]
    public float musicVolume;

	[Header("GAME Music SETS")]
	public AudioClip mainMenuClip;

	public AudioClip gamePlayNormalTempoClip;
	public AudioClip gamePlayHighTempoClip;

    Coroutine			musicSetCoroutine;

    void Awake () 
	{
        Instance = this;
	}

    void OnEnable()
    {
        GameManager.onGameStart += OnGameStart;
    }

    void OnDisable()
    {
        GameManager.onGameStart -= OnGameStart;
    }

    void StopCurrentMusicSetCoRoutine()
    {
        if (musicSetCoroutine != null)
        {
            StopCoroutine(musicSetCoroutine);
        }
    }

	public void PlayButtonClick()
	{
		uiButtonSound.Play();
	}
		
	public void PlayWinMusic()
	{
		StopCurrentMusicSetCoRoutine();
		// Calling FadeMusic without a clip only fades out and stops bgMusic. The win clip plays
		// separately on powerCollectSound at volume scale 5. The int overload of Random.Range
		// excludes its upper bound, so every index from 0 to Length - 1 can be picked.
		StartCoroutine(FadeMusic(bgMusic));

		powerCollectSound.PlayOneShot(winScreenClips[UnityEngine.Random.Range(0, winScreenClips.Length)], 5);
	}
		
	public void PlayLoseMusic()
	{
		StopCurrentMusicSetCoRoutine();
		StartCoroutine(FadeMusic(bgMusic));

		powerCollectSound.PlayOneShot(loseScreenClips[UnityEngine.Random.Range(0, loseScreenClips.Length)], 10);
	}

    public void PlayMenuMusic()
    {
     	StopCurrentMusicSetCoRoutine();
     	// Fades out whatever bgMusic is playing, then swaps in the menu clip and fades it in.
     	StartCoroutine(FadeMusic(bgMusic, mainMenuClip));
	}

    public void PlayGameplayMusic()
    {
        StopCurrentMusicSetCoRoutine();
        musicSetCoroutine = StartCoroutine(PlayMusicSet(10f));
    }

    public void PlayGamePlayMusicNormalTempo()
    {

    }

    public void PlayGamePlayMusicHighTempo()
    {

    }

    void OnGameStart()
    {
        PlayGameplayMusic();
    }
    public void PlayBlastSound()
	{
		blastSound.Play();
	}

	public void PlayBigBombBlastSound()
	{
		blastSound.PlayOneShot(bigBombBlastClip);
	}

	public void PlayWallBreak()
	{
		// Play is skipped while the sound is already playing, so repeated wall breaks do not
		// restart the clip from its beginning.
		if(!wallBreakerSound.isPlaying)
			wallBreakerSound.Play();
	}

	public void PlayRunning()
	{

		if(!runningSound.isPlaying)
			runningSound.Play();
	}

	public void PlayPlayerDie()
	{
		// Picks one of the death clips at random, so each death can sound different.
		playerDiesSound.PlayOneShot(CharacterDieClips[UnityEngine.Random.Range(0, CharacterDieClips.Length)]);
	}

	public void PlayPowerCollect(bool isSpecial)
	{
		if(isSpecial)
			PlaySpecialPowerCollect();
		else
			powerCollectSound.Play();
	}

	public void PlayPowerDrop()
	{
		powerCollectSound.PlayOneShot(powerDropClip);
	}

	public void PlaySpecialPowerCollect()
	{
		// Special pickups play a one-shot at volume scale 2, not the source's default clip.
		powerCollectSound.PlayOneShot(powerCollectClip,2);
	}

	public void StopPlayRunning()
	{
		if(runningSound.isPlaying)
			runningSound.Stop();
	}

	public void PlaySlowMotionTrigger()
	{
		wallBreakerSound.PlayOneShot(slowMotionTrigger,0.5f);
	}

	public void PlayShieldTrigger(bool isActivated)
	{
		if(isActivated)
			wallBreakerSound.PlayOneShot(shieldActivationClip);
		else
			wallBreakerSound.PlayOneShot(shieldDestroyClip);
	}

	public void PlayBombBeltPlaced()
	{
		wallBreakerSound.PlayOneShot(bombBeltDropClip);
	}

	public void PlayBigBombDroped()
	{
		wallBreakerSound.PlayOneShot(bigBombDropClip);
	}

	public void PlayStarPowerTriggered()
	{
		wallBreakerSound.PlayOneShot(heavenlyCallClip,0.4f);
	}

	public void PlayChestLoad()
	{
		chestLoadSound.Play();
	}

	public void PlayChestOpen()
	{
		chestOpenSound.Play();
	}

	public void PlayChestCardPopUp()
	{
		chestCardPopSound.Play();
	}

	public void PlayWinImpact()
	{
		powerCollectSound.PlayOneShot(winImpactClip,5);
	}

	public void PlayLoseImpact()
	{
		powerCollectSound.PlayOneShot(defeatImpactClip,5);
	}

	public void PlayTypeWord()
	{
		powerCollectSound.PlayOneShot(wordTypeClip,10);
	}

	public void PlayStarChims(int index)
	{
		// index must be a valid position in starChimsClips.
		powerCollectSound.PlayOneShot(starChimsClips[index],10);
	}

	public void PlayCountDownTimer()
	{
		powerCollectSound.PlayOneShot(countDownTimerClip,5);
	}

	public void StopCountDownTimer()
	{
		// Stop halts everything on powerCollectSound, not just the countdown. That includes any
		// win, lose, impact or power one-shots still sounding.
		powerCollectSound.Stop();
	}

	public void PlayEvilLaugh()
	{
		powerCollectSound.PlayOneShot(evilLaughClip,7);
	}

	public void PlayWinChestImpact()
	{
		powerCollectSound.PlayOneShot(chestDropClip,5);
	}

    /// <summary>
    /// Fades source out if it is playing, then optionally fades clipToPlay in. Example: with
    /// musicFadeTime 2, rate is 0.5, so i grows by deltaTime each frame and reaches 1 after about 1
    /// second.
    /// </summary>
    IEnumerator FadeMusic(AudioSource source, AudioClip clipToPlay = null)
    {
        float rate = 1.0f / musicFadeTime;
        float i = 0.0f;

        if (source.isPlaying)
        {
            while (i < 1.0f)
            {
                i += (rate * Time.deltaTime) * 2;
                source.volume = Mathf.Lerp(musicVolume, 0, i);
                yield return 0;
            }

            // Stopped only after the volume reaches zero. The volume stays at zero unless a clip
            // is faded in below.
            source.Stop();
        }

        if (clipToPlay != null)
        {
            i = 0.0f;

            source.clip = clipToPlay;
            source.Play();

            // Set to zero right after Play, so the new clip starts silent and ramps up to
            // musicVolume.
            source.volume = 0;

            while (i < 1.0f)
            {
                i += (rate * Time.deltaTime) * 2;

                source.volume = Mathf.Lerp(0, musicVolume, i);

                yield return 0;
            }
        }
    }

    /// <summary>
    /// Crossfade: IN rises from zero to musicVolume while OUT falls from musicVolume to zero. The
    /// rate is not doubled, so this takes the full musicFadeTime. OUT is stopped at the end.
    /// </summary>
    IEnumerator FaceBetweenMusic(AudioSource IN, AudioSource OUT = null)
    {
        float rate = 1.0f / musicFadeTime;
        float i = 0.0f;

        IN.Play();
        IN.volume = 0;

        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;

            IN.volume = Mathf.Lerp(0, musicVolume, i);

            if (OUT != null)
            {
                OUT.volume = Mathf.Lerp(musicVolume, 0, i);
            }

            yield return 0;
        }

        if (OUT != null)
        {
            OUT.Stop();
        }
    }

	/// <summary>
	/// The fade-in is started but not waited on, so the wait below begins at once. Example: a 30
	/// second normal tempo clip is replaced after 150 seconds.
	/// </summary>
	IEnumerator PlayMusicSet( float totalTime)
	{
        StartCoroutine(FadeMusic(bgMusic,gamePlayNormalTempoClip));

		yield return new WaitForSeconds(gamePlayNormalTempoClip.length * 5);

		// Swapping the clip and calling Play cuts the normal tempo music immediately, with no
		// fade.
		bgMusic.clip = gamePlayHighTempoClip;
        bgMusic.Play();
	}
}
