namespace UAV
{
    /// <summary>
    /// Outline kind of a survey area; a xieEnded (slanted-end) outline is drawn from its last
    /// point.
    /// </summary>
    public enum AreaType
    {
        normal,
        xieEnded
    }
}
