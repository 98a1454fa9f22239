namespace LuaFramework {
    /// <summary>
    /// A message as the commands receive it: its name, what it is about and what it carries.
    /// </summary>
    public class Message : IMessage {
        public Message(string name, object body = null, string type = null) {
            Name = name;
            Body = body;
            Type = type;
        }

        public string Name { get; private set; }
        public object Body { get; set; }
        public string Type { get; set; }

        public override string ToString() {
            return string.Format("Message {0} ({1}): {2}", Name, Type, Body);
        }
    }
}
