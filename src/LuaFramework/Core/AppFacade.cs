using System.Collections.Generic;
using UnityEngine;
using LuaFramework;

/// <summary>
/// The manager registry. Main.Start registers the components of the "GameManager" object by name;
/// the managers look each other up here.
/// </summary>
public class AppFacade
{
    private static AppFacade instance;
    private Dictionary<string, object> managers = new Dictionary<string, object>();
    private GameObject gameManager;

    public static AppFacade Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AppFacade();
            }
            return instance;
        }
    }

    public GameObject AppGameManager
    {
        get
        {
            if (gameManager == null)
            {
                gameManager = GameObject.Find("GameManager");
            }
            return gameManager;
        }
    }

    public void AddManager(string name, object manager)
    {
        managers[name] = manager;
    }

    public T GetManager<T>(string name) where T : class
    {
        object manager;
        managers.TryGetValue(name, out manager);
        return manager as T;
    }

    public void RemoveManager(string name)
    {
        managers.Remove(name);
    }

    /// <summary>
    /// Asks for a restart; Main.Update runs it on the main loop.
    /// </summary>
    public static void RestartApp()
    {
        Main.bRestart = true;
    }

    /// <summary>
    /// Resets every manager, then starts the game again on the same object as Main.Start does.
    /// </summary>
    public static void RestartAppImplement()
    {
        Base.ResetManagers();
        Instance.AppGameManager.GetComponent<Main>().Invoke("Start", 0f);
    }
}
