// Stand-in for JsonFx.Serialization.DataReaderSettings: what a reader needs to fill objects.
using JsonFx.Json.Resolvers;
using JsonFx.Serialization.Resolvers;

namespace JsonFx.Serialization
{
    public class DataReaderSettings
    {
        public ResolverCache ResolverCache { get; private set; }

        public DataReaderSettings()
        {
            ResolverCache = new ResolverCache(new JsonResolverStrategy());
        }
    }
}
