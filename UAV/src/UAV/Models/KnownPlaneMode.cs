namespace UAV
{
    /// <summary>
    /// Flight mode numbers (CurrentState.modeNum) the station reacts to.
    /// </summary>
    public enum KnownPlaneMode
    {
        auto_mode = 10,
        qland = 20
    }
}
