/// <summary>
/// The right-hand tab bar shared by the factory screens.
/// </summary>
public class CommonRightController
{
    /// <summary>
    /// Factory tabs, valued as the ids FactoryController.OnClickLeft takes (0 builds characters, 4
    /// builds equipment), so a tab compares with FactoryController.currentId after an int cast.
    /// </summary>
    public enum TabManufacturing
    {
        人形制造 = 0,
        装备制造 = 4,
    }
}
