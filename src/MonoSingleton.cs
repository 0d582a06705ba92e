using UnityEngine;

/// <summary>
/// The first instance stays across scene loads; a later duplicate (its scene loaded again) removes
/// itself.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    static T m_instance;

    public static T GetInstance()
    {
        return m_instance;
    }

    protected virtual void Awake()
    {
        if (m_instance == null)
        {
            m_instance = (T)this;
            DontDestroyOnLoad(gameObject);
        }
        else if (m_instance != this)
        {
            Destroy(gameObject);
        }
    }
}
