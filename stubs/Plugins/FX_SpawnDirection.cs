// Stand-in for MagicalFX's FX_SpawnDirection: a fissure effect that holds the direction it runs in and the attacker and
// damage that the bullet hands to it (the game's Unit is kept as a Component); nothing is spawned or drawn.
using UnityEngine;

namespace MagicalFX
{
    public class FX_SpawnDirection : MonoBehaviour
    {
        public Vector3 Direction = Vector3.zero;
        public Component attacker;
        public long damage;

        public void DoReset()
        {
            Direction = Vector3.zero;
            attacker = null;
            damage = 0;
        }
    }
}
