// Stand-in for JsonFx.Serialization.Token<T>: one token of a serialized stream, T being its kind.
namespace JsonFx.Serialization
{
    public sealed class Token<T>
    {
    }
}
