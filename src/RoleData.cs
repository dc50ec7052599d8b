/// <summary>
/// Lazily created single shared instance, reached through It, holding the current account ID.
/// </summary>
public class RoleData
{
    private static RoleData _instance;

    public static RoleData It
    {
        get 
        {
            if ( _instance == null ) _instance = new RoleData();
            return _instance;
        }
    }

    public uint AccountID { get; set; }
}
