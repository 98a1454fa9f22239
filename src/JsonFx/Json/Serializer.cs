using System.Diagnostics.CodeAnalysis;

using JsonFx.CodeGen;
using JsonFx.IO;
using JsonFx.Serialization;
using JsonFx.Serialization.GraphCycles;
using JsonFx.Serialization.Resolvers;

namespace JsonFx.Json
{
}
