using UnityEngine;

// SciFi 계열 투사체 이펙트: 맞으면 충돌 파티클을 맞은 면 방향으로 터뜨린다. (Bullet이 isSciFiEffect일 때 사용)
public class ProjectileScript : MonoBehaviour
{
    public GameObject impactParticle;
    public Vector3 impactNormal = Vector3.zero;

    public void OnHit()
    {
        impactParticle.transform.position = transform.position;
        impactParticle.transform.forward = impactNormal;
        impactParticle.SetActive(true);
    }
}
