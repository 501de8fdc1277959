using UnityEngine;
using System.Collections;

// 전투 결과 승리 때 별을 하나씩 차례로 보여주는 연출 (별 = 자식 오브젝트)
public class starFxController : MonoBehaviour
{
    public float delay = 0.3f;

    public void StartShow()
    {
        StopAllCoroutines();
        StartCoroutine(coShow());
    }

    private IEnumerator coShow()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            yield return new WaitForSeconds(delay);
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}
