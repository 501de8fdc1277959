// The scenes of the game, as the host builds them in place of Unity's scene files: each creates its root objects.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        UnityPlayer.RegisterScene("Start", () => new GameObject("StartManager").AddComponent<StartManager>());
        UnityPlayer.RegisterScene("Bridge", () => new GameObject("BridgeSceneManager").AddComponent<BridgeSceneManager>());
        UnityPlayer.RegisterScene("Game", () =>
        {
            new GameObject("UI Root");
            new GameObject("GameManager").AddComponent<GameManager>();
        });
    }
}
