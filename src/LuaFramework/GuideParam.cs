namespace LuaFramework
{
    /// <summary> The guide step to resume when a cutscene ends. </summary>
    public struct GuideParam
    {
        public int guideIndex;
        public bool un_pause;
        public bool check_network_ok;
    }
}
