/// <summary>
/// Names of animator states started through TryStartGenericAnime.
/// </summary>
public class ConstAnim
{
    public enum Kind
    {
        talk_kurukuru,
        talk_deney,
        talk_surprise,
        talk_surprise02,
    }
}
