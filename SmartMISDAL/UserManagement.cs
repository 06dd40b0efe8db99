namespace SmartMISDAL
{
    /// <summary>
    /// The credentials a login sends to the web API.
    /// </summary>
    public class UserManagement
    {
        public string LoginId { get; set; }
        public string PWord { get; set; }
    }
}
