/*
 * Plays one-shot clips through a fixed ring of pooled AudioSources. Every frame it also reads
 * GameController's state to start, stop, pause and switch the music. The snapshotState field
 * records the mixer snapshot last applied, so each transition fires once per state change rather
 * than every frame. Volumes are saved to PlayerPrefs as raw 0..1 values and converted to decibels
 * for the mixer's exposed parameters. Awake builds the pool, so it must run before any Play call.
 */
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour {

  public enum SnapshotStates {
    NONE,
    MENU,
    START,
    FIRST_LAYER,
    SECOND_LAYER
  }

  /// <summary>
  /// Set by the first SoundManager to wake; later ones leave it unchanged.
  /// </summary>
  public static SoundManager Instance { get; private set; }

  public AudioMixer gameMixer;
  public AudioSource referenceAudioSource;
  public Vector2 minMaxFXVol;

  [Header("FX Parameters")]
  public int audioSourcesPoolQuantity = 10;

  [Header("Music Parameters")]
  public AudioSource menuMusic;
  public AudioSource firstLayerMusic;
  public AudioSource secondLayermusic;
  public Vector2 minMaxMusicVol;
  [Range(0f, 1f)]
  public float transitionTime;
  [Range(0f, 1f)]
  public float startGameTransitionTime;

  private int poolIndex;
  private AudioSource[] audioSourcesPool;

  private AudioMixerSnapshot menuSnapshot;
  private AudioMixerSnapshot firstLayerSnapshot;
  private AudioMixerSnapshot secondLayerSnapshot;
  private AudioMixerSnapshot startGameSnapshot;

  private SnapshotStates snapshotState;

  public const string MUSIC_VOL = "Music_Vol";
  public const string FX_VOL = "FX_Vol";

  private void Awake() {
    if (Instance == null) {
      Instance = this;
    }

    snapshotState = SnapshotStates.NONE;

    audioSourcesPool = new AudioSource[audioSourcesPoolQuantity];
    for (int i = 0; i < audioSourcesPoolQuantity; i++) {
      GameObject aSource = new GameObject("SoundManagerSource" + i);
      AudioSource aS = aSource.AddComponent<AudioSource>();
      aS.outputAudioMixerGroup = referenceAudioSource.outputAudioMixerGroup;
      aSource.transform.parent = transform;
      audioSourcesPool[i] = aS;
    }

    menuSnapshot = gameMixer.FindSnapshot("OnMenu");
    firstLayerSnapshot = gameMixer.FindSnapshot("OnFirstLayer");
    secondLayerSnapshot = gameMixer.FindSnapshot("OnSecondLayer");
    startGameSnapshot = gameMixer.FindSnapshot("OnStartGame");
  }

  private void Update() {
    switch (GameController.Instance.GameState) {
      case GameController.GameStates.READY:
      case GameController.GameStates.DEFEAT:
        // READY and DEFEAT both return to the menu mix; the guard runs this only on entering that
        // state.
        if (!snapshotState.Equals(SnapshotStates.MENU)) {
          menuSnapshot.TransitionTo(transitionTime);
          menuMusic.Play();
          firstLayerMusic.Stop();
          secondLayermusic.Stop();
          snapshotState = SnapshotStates.MENU;
        }
        break;
      case GameController.GameStates.START:
        // Only a start from the menu switches the music. snapshotState becomes FIRST_LAYER even
        // though the start-game snapshot is applied, so the PLAY branch does not re-apply the
        // first-layer snapshot.
        if (snapshotState.Equals(SnapshotStates.MENU)) {
          startGameSnapshot.TransitionTo(startGameTransitionTime);

          menuMusic.Stop();
          firstLayerMusic.Play();
          secondLayermusic.Play();

          snapshotState = SnapshotStates.FIRST_LAYER;
        }
        break;
      case GameController.GameStates.PLAY:
        // Covers reaching PLAY while the menu music is still playing.
        if (menuMusic.isPlaying) {
          menuMusic.Stop();
          firstLayerMusic.Play();
          secondLayermusic.Play();
        }
        // Both layer tracks keep playing, and only the snapshot changes, instantly. The second
        // layer is entered only from the first, and the first only from the menu or the second.
        if (GameController.Instance.isLayerAs(GameController.LayerModes.FIRST)) {
          if (snapshotState.Equals(SnapshotStates.MENU) || snapshotState.Equals(SnapshotStates.SECOND_LAYER)) {
            firstLayerSnapshot.TransitionTo(0f);
            snapshotState = SnapshotStates.FIRST_LAYER;
          }
        }
        if (GameController.Instance.isLayerAs(GameController.LayerModes.SECOND)) {
          if (snapshotState.Equals(SnapshotStates.FIRST_LAYER)) {
            secondLayerSnapshot.TransitionTo(0f);
            snapshotState = SnapshotStates.SECOND_LAYER;
          }
        }
        break;
      case GameController.GameStates.PAUSE:
        // Checks the first track only, so later PAUSE frames do nothing more.
        if (firstLayerMusic.isPlaying) {
          firstLayerMusic.Pause();
          secondLayermusic.Pause();
        }
        break;
      case GameController.GameStates.RESUME:
        firstLayerMusic.UnPause();
        secondLayermusic.UnPause();
        break;
      case GameController.GameStates.PLAYER_LOSE:
        firstLayerMusic.Stop();
        secondLayermusic.Stop();
        break;
    }
  }

  public AudioSource Play2DSound(AudioClip _audioClip) {
    return PlaySound(_audioClip, 1f, Vector3.zero);
  }

  public AudioSource Play2DSound(AudioClip _audioClip, float _pitch) {
    return PlaySound(_audioClip, _pitch, Vector3.zero);
  }

  public AudioSource Play3DSound(AudioClip _audioClip, float _pitch, Vector3 _position) {
    return PlaySound(_audioClip, _pitch, _position);
  }

  /// <summary>
  /// Round-robin over the pool: with 10 sources, the 11th call reuses source 0 and restarts it with
  /// the new clip even if the old clip is still playing. The caller can adjust the returned source
  /// until it is reused.
  /// </summary>
  private AudioSource PlaySound(AudioClip _audioClip, float _pitch, Vector3 _position) {
    AudioSource aSource = audioSourcesPool[poolIndex];
    aSource.clip = _audioClip;
    aSource.volume = 1f;
    aSource.pitch = _pitch;
    aSource.transform.position = _position;
    aSource.Play();

    poolIndex++;
    if (poolIndex >= audioSourcesPool.Length)
      poolIndex = 0;

    return aSource;
  }

  public void StopMusic() {
    firstLayerMusic.Stop();
    secondLayermusic.Stop();
  }

  public void ChangeMusicVol(float _newVol) {
    // PlayerPrefs keeps the raw value, while the mixer gets decibels. Above 0 the value maps
    // linearly between minMaxMusicVol.x and .y, so (-30, 0) at 0.5 gives -15. Zero or less gives
    // -80.
    PlayerPrefs.SetFloat(MUSIC_VOL, _newVol);

    if (_newVol > 0)
      _newVol = Mathf.Lerp(minMaxMusicVol.x, minMaxMusicVol.y, _newVol);
    else
      _newVol = -80f;

    gameMixer.SetFloat(MUSIC_VOL, _newVol);
  }

  public void ChangeFXVol(float _newVol) {
    PlayerPrefs.SetFloat(FX_VOL, _newVol);

    // Same mapping as ChangeMusicVol, using minMaxFXVol and the FX_Vol parameter.
    if (_newVol > 0)
      _newVol = Mathf.Lerp(minMaxFXVol.x, minMaxFXVol.y, _newVol);
    else
      _newVol = -80f;

    gameMixer.SetFloat(FX_VOL, _newVol);
  }
}
