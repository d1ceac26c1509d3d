/*
 * Plays particle effects from prefabs, keeping one spawned ParticleSystem per prefab in a
 * dictionary and reusing it on later calls instead of instantiating again. Play, Emit and
 * PlayChild share that cache, so an instance created by one of them is reused by the others. Each
 * public method either fetches the cached system or instantiates the prefab and stores it. It then
 * passes the system to DoPlay, which restarts the whole effect, or to DoEmit, which fires one
 * burst's worth of particles per system.
 */
using System.Collections.Generic;

using UnityEngine;

public class ParticleManager : MonoBehaviour {

  private static ParticleManager instance;
  /// <summary>
  /// Keyed by the prefab asset, not the spawned copy, so there is at most one tracked instance per
  /// prefab.
  /// </summary>
  private Dictionary<GameObject, ParticleSystem> particlePool = new Dictionary<GameObject, ParticleSystem>();

  /// <summary>
  /// Lazily resolves the singleton: the first scene object with this component, or else a new
  /// GameObject given one.
  /// </summary>
  public static ParticleManager Instance {
    get {
      if (instance == null) {
        instance = FindObjectOfType<ParticleManager>();
        if (instance == null) {
          GameObject go = new GameObject("Particle manager");
          instance = go.AddComponent<ParticleManager>();
        }
      }
      return instance;
    }
  }

  public void PlayChild(GameObject _particleObject, Transform _parentTransform) {
    // The cached copy is reused only when it is already parented to this transform. For another
    // parent, a fresh copy is made and replaces the cache entry through the indexer, so the
    // earlier copy is no longer tracked.
    if (particlePool.ContainsKey(_particleObject) && particlePool[_particleObject].transform.parent == _parentTransform) {
      DoPlay(particlePool[_particleObject], _parentTransform.position, Quaternion.identity);
    }
    else {
      GameObject particleInstance = Instantiate(_particleObject);
      particleInstance.transform.SetParent(_parentTransform);
      particleInstance.transform.localPosition = Vector3.zero;

      ParticleSystem particleSystem = particleInstance.GetComponent<ParticleSystem>();
      particlePool[_particleObject] = particleSystem;

      DoPlay(particleSystem, _parentTransform.position, Quaternion.identity);
    }
  }

  public void Emit(GameObject _particleObject, Vector3 _position, Quaternion _rotation) {
    if (particlePool.ContainsKey(_particleObject)) {
      DoEmit(particlePool[_particleObject], _position, _rotation);
    }
    else {
      GameObject particleInstance = Instantiate(_particleObject);

      ParticleSystem particleSystem = particleInstance.GetComponent<ParticleSystem>();
      particlePool.Add(_particleObject, particleSystem);

      DoEmit(particleSystem, _position, _rotation);
    }
  }

  public void Play(GameObject _particleObject, Vector3 _position, Quaternion _rotation) {
    if (particlePool.ContainsKey(_particleObject)) {
      DoPlay(particlePool[_particleObject], _position, _rotation);
    }
    else {
      GameObject particleInstance = Instantiate(_particleObject);

      ParticleSystem particleSystem = particleInstance.GetComponent<ParticleSystem>();
      particlePool.Add(_particleObject, particleSystem);

      DoPlay(particleSystem, _position, _rotation);
    }
  }

  private void DoPlay(ParticleSystem _particleInstance, Vector3 _position, Quaternion _rotation) {
    _particleInstance.transform.position = _position;
    _particleInstance.transform.rotation = _rotation;
    _particleInstance.Play();
  }

  private void DoEmit(ParticleSystem _particleInstance, Vector3 _position, Quaternion _rotation) {
    _particleInstance.transform.position = _position;
    _particleInstance.transform.rotation = _rotation;

    // GetComponentsInChildren includes the root system itself. Only each system's first burst is
    // read, and systems without bursts emit nothing here. Integer Random.Range excludes its
    // maximum, so a burst of 5 to 10 emits 5 to 9 particles.
    foreach (var child in _particleInstance.gameObject.GetComponentsInChildren<ParticleSystem>()) {

      ParticleSystem.Burst[] bursts = new ParticleSystem.Burst[child.emission.burstCount];
      child.emission.GetBursts(bursts);
      if (bursts.Length > 0) {
        child.Emit(Random.Range((int)bursts[0].minCount, (int)bursts[0].maxCount));
      }

    }
  }
}
