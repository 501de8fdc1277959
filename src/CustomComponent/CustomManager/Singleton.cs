using UnityEngine;

// 일반 클래스 싱글톤: 처음 접근할 때 만든다.
public class Singleton<T> where T : class, new()
{
    private static T instance = null;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = new T();

            return instance;
        }
    }
}
