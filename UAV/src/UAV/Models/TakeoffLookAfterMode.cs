namespace UAV.Helpers
{
    /// <summary>
    /// Mission slot the start point looks after; 后视航点1 is the first route waypoint.
    /// </summary>
    public enum TakeoffLookAfterMode
    {
        后视航点1 = 4
    }
}
