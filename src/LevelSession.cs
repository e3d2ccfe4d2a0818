/// <summary>
/// The level handed over by the level editor for a play test. It stays null for a normal level,
/// and LevelLoader then leaves the scene as it is.
/// </summary>
public static class LevelSession
{
    public static LevelData current;
}
