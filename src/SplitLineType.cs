public class SplitLineType
{
    // Past every level: the search for the next level lock is not bounded.
    public const ushort LEVEL_COMPLETE = ushort.MaxValue;
}
