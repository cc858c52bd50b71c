namespace AldeRix.CylaRio
{
    /// <summary>
    /// Has no members, so serializing it gives an empty JSON object.
    /// </summary>
    public class AWSEntity
    {
    }
}
