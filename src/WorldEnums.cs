// The city, world-map, march and war enums. The values are cast to int for Lua and compared with
// the server's numbers (march_type, occupy_type, build_status, ...).

/// <summary> March kinds, as the server's march_type. </summary>
public enum MarchType
{
    Attack = 1,
    CancelAttack,
    MainAttack,
    United_Gather,
    Reinforce,
    Scout,
    Reclaim,
    Rob,
    Sales,
    King,
    King_Attack,
    AttackCity,
    AttackRebel,
}

/// <summary> What a march goes to, as the server's occupy_type. </summary>
public enum BuildType
{
    BuildMine = 1,
    BuildKing,
    ReplaceJunior,
    ReplaceRebel,
}

/// <summary> Kind of a world-map tile. </summary>
public enum WorldBuildType
{
    Type_City = 1,
    Type_Res,
    Type_Fort,
    Type_Land,
    Type_Rebel,
}

public enum ResType
{
    None = 0,
}

/// <summary> Troop animations; the names are also the Resources names of their controllers. </summary>
public enum AnimaType
{
    None = 0,
    BattleMarch,
    KingMarch,
    CavalryMarch,
    CoachMarch,
    BowMarch,
    MangoneMarch,
    AllDefult,
}

/// <summary> Direction index 0..9; 5..9 are the mirrored copies of 0..4. </summary>
public enum AnimaDir
{
}

/// <summary> Plot whose notice board and effects sit lower and larger. </summary>
public enum BuildBoardPos
{
    Left = 1,
}

/// <summary> City building types (build_type). </summary>
public enum ArchitectureId
{
    Temple = 10,
    Officer = 11,
}

/// <summary> Axis asked of Lua's getbuildSize. </summary>
public enum UICaculateType
{
    X = 1,
    Y = 2,
}

/// <summary> City building status (build_status). </summary>
public enum ActionState
{
    Upgrade = 3,
}

public enum BuildMoveStep
{
    MoveStep = 1,
}

public enum Scale1
{
    Scale = 1,
}

public enum TimeValue
{
    TimeZero = 0,
}
