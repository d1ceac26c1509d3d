using UnityEngine;

/// <summary>
/// Componente del que solo existe una instancia, accesible desde cualquier escena.
/// </summary>
public class SingletonMonobehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// La instancia que está en las escenas cargadas o, si no hay ninguna, una nueva que se mantiene entre escenas.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject _container = new GameObject(typeof(T).Name);
                    instance = _container.AddComponent<T>();
                    DontDestroyOnLoad(_container);
                }
            }
            return instance;
        }
    }
}
