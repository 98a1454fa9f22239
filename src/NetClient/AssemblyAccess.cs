using System.Runtime.CompilerServices;

// The tests drive the connection layer (ProtoControler) as the sessions do.
[assembly: InternalsVisibleTo("Game.Tests")]
