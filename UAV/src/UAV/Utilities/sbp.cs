namespace UAV.Utilities
{
    /// <summary>
    /// Swift Binary Protocol parser; the station only resets it when another parser claims the bytes.
    /// </summary>
    public class sbp
    {
        public void resetParser()
        {
        }
    }
}
