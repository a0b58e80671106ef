namespace WpfMap
{
    /// <summary>
    /// One point of a survey path (the type of Viewer.Start's list).
    /// </summary>
    public class SurveyPoint
    {
    }
}
