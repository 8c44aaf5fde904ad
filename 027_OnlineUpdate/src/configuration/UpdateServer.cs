namespace OnlineUpdate.configuration
{
    public class UpdateServer
    {
        // Base URL ending in '/'.
        public string URL { get; internal set; }
        public string Group { get; internal set; }
        // Empty for the main server; a named server's name is the suffix of its files.
        public string Name { get; internal set; }
        public string Password { get; internal set; }
    }
}
