namespace NetProto
{
    /// <summary>
    /// Destinations of client messages, as the game server routes them.
    /// </summary>
    public enum c2s_message_code : byte
    {
        c2s_get_server_time = 122
    }
}
