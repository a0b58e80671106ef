namespace UAV
{
    /// <summary>
    /// Mission sequence numbers with a fixed meaning (nextWP/currentWPIndex). Route waypoints use
    /// 4 and up; the reserved slots at the top of the ushort range are the temporary targets.
    /// </summary>
    public enum KnownWpNumber
    {
        wp_home = 0,
        wp_takeoff = 1,
        wp_takeoff_direction = 2,
        wp_landing = 3,
        wp_mission_pos = 65531,
        wp_pos_hold = 65532,
        wp_continue_mission = 65533,
        wp_landing_center = 65534
    }
}
