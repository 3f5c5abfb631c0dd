/// <summary>
/// Event numbers of the draw-event result box; transfer_num1 is the sorting order offset that puts
/// the reward box above the draw panel.
/// </summary>
public static class AdjustEvents
{
    public const int transfer_num1 = 1;
}
