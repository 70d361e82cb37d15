namespace LuaFramework
{
    /// <summary>
    /// Hands the managers to C# helpers and to Lua (LuaFramework.LuaHelper.GetGameManager()).
    /// </summary>
    public static class LuaHelper
    {
        public static GameManager GetGameManager()
        {
            return AppFacade.Instance.GetManager<GameManager>("GameManager");
        }

        public static DBManager GetDBManager()
        {
            return AppFacade.Instance.GetManager<DBManager>("DBManager");
        }
    }
}
