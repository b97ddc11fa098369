namespace IxviLix.Lumpies.LevelData
{
    /// <summary>
    /// Indexes into the rivers of a LevelPlan, the top river first.
    /// </summary>
    public enum RiverIds
    {
        Top
    }
}
