namespace MelvoRo
{
    /// <summary>
    /// School id, server base URL and local database file name, shared across the app.
    /// </summary>
    public static class Constants
    {
        /* Production Server */
        public const int SchoolId = 5;
        // SCHOOL_SERVER_LINK points the app at another server, such as a stand-in on this machine.
        public static readonly string ServerLink = System.Environment.GetEnvironmentVariable("SCHOOL_SERVER_LINK") ?? "https://school-server.example/";


        /* Database Name */
        public const string dbName = "Galnotro.db3";

    }
}
