using UnityEngine;

// 씬이 바뀌어도 남는 MonoBehaviour 싱글톤.
// 씬에 있는 것을 찾고, 없으면 클래스 이름의 게임 오브젝트를 만들어 붙인다.
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// A destroyed instance compares equal to null, so the getter finds or creates a replacement.
    /// </summary>
    private static T instance = null;

    public static T Instance
    {
        get
        {
            // 파괴된 것은 == null 이므로 다시 찾는다.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    instance = go.AddComponent<T>();
                }

                // Applies to a found instance as well as a created one.
                DontDestroyOnLoad(instance.gameObject);
            }

            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
            instance = this as T;
        else if (instance != this)
        {
            // Removes the whole game object of a duplicate, including any other components on it.
            // Subclasses overriding Awake should call this first.
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }
}
