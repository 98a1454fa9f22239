// Stand-in for JsonFx.Serialization.DataName: the name a member is written under.
namespace JsonFx.Serialization
{
    public struct DataName
    {
        public readonly string LocalName;

        public DataName(string localName)
        {
            LocalName = localName;
        }
    }
}
