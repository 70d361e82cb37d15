/*
 * Shows Effect only while the game manager's state is 0 and the panel manager reports no active
 * UI. The check runs every 5 seconds, starting 20 seconds after Start, and Effect stays hidden
 * until the first check.
 */
using LuaFramework;
using UnityEngine;

public class particlleIsShow : MonoBehaviour
{
    private GameManager game;
    private PanelManager panel;
    public GameObject Effect;
    void Start()
    {
        game = AppFacade.Instance.GetManager<GameManager>("GameManager");
        panel = AppFacade.Instance.GetManager<PanelManager>("PanelManager");
        InvokeRepeating("check", 20, 5);
        Effect.SetActive(false);
    }

    void check()
    {
        Effect.SetActive(game.nGameState == 0 && !panel.CheckUIActive());
    }

    void Update()
    {
    }
}
