namespace NetClient
{
    /// <summary>
    /// The keys of the JSON object an ActivityQuery carries in its _jdata.
    /// </summary>
    public static class ExportKey
    {
        public const string _activity = "activity";
        public const string _action = "action";
        public const string _a = "a";
        public const string _d = "d";
        public const string _e = "e";
    }
}
