namespace MelvoRo
{
    /// <summary>
    /// School id, server base URL and local database file name, shared across the app.
    /// </summary>
    public static class Constants
    {
        /* Production Server */
        public const int SchoolId = 5;
        public const string ServerLink = "https://school-server.example/";


        /* Database Name */
        public const string dbName = "Galnotro.db3";

    }
}
