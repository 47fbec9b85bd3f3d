/// <summary>
/// Addresses that Home's More and Rate open; filled in by the scene, as the inspector would.
/// </summary>
[System.Serializable]
public class GameConfig
{
    public string UrlMore;
    public string UrlRate;
}
