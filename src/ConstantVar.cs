/// <summary>
/// Resources paths. ThemeManager sets the platform and particle paths from the current theme, and
/// GameController moves group B to its own platform folder.
/// </summary>
public class ConstantVar
{
    public static string ResourcePath_Platform = "Platforms/_17Platform_Piano/";

    public static string ResourcePath_Particle_BreakEffect = "PoolManager/Particle/BreakEffect";
    public static string ResourcePath_Particle_SuperBreakEffect = "PoolManager/Particle/SuperBreakEffect";
    public static string ResourcePath_Particle_DropEffect = "PoolManager/Particle/DropEffect";
    public static string ResourcePath_Particle_PlatformEffect = "PoolManager/Particle/PlatformEffect";
    public static string ResourcePath_Particle_DeadEffect = "PoolManager/Particle/DeadEffect";
    public static string ResourcePath_Particle_ShockEffect = "PoolManager/Particle/ShockEffect";
    public static string ResourcePath_Particle_GoalEffect = "PoolManager/Particle/GoalEffect";
}
