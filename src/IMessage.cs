/// <summary>
/// Named message carrying a settable object body and a type string.
/// </summary>
public interface IMessage
{
	string Name { get; }
	object Body { get; set; }
	string Type { get; set; }
	string ToString();
}
