using System.Collections.Generic;
using System.Runtime.Serialization;
using JsonFx.Json;
using JsonFx.Serialization;
using JsonFx.Serialization.GraphCycles;
using Xunit;

public class JsonFxTests
{
    public enum Kind { Normal, Boss }

    public class Entry
    {
        public string Name;
        public Kind Kind;
        public List<int> Ids = new List<int>();
        public Dictionary<string, float> Rates { get; set; }
        public Entry Next;
    }

    static string Write(object value, GraphCycleType cycles)
    {
        // The settings ProtoSender builds for every activity request.
        DataWriterSettings settings = new DataWriterSettings();
        settings.MaxDepth = 256;
        settings.GraphCycles = cycles;
        return new JsonWriter(settings).Write(value);
    }

    [Fact]
    public void ActivityQueryDataIsWrittenAndReadBack()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["activity"] = "OpenService";
        dic["action"] = "Gain";
        dic["e"] = 12;
        string json = Write(dic, GraphCycleType.Ignore);
        Assert.Equal("{\"activity\":\"OpenService\",\"action\":\"Gain\",\"e\":12}", json);

        Dictionary<string, object> back = new JsonReader(new DataReaderSettings()).Read<Dictionary<string, object>>(json);
        Assert.Equal(dic, back);
    }

    [Fact]
    public void ObjectRoundTripsWithEscapesEnumsAndCollections()
    {
        Entry entry = new Entry { Name = "a \"b\"\\\n\u0001", Kind = Kind.Boss, Rates = new Dictionary<string, float> { { "x", 0.1f } } };
        entry.Ids.Add(-3);
        entry.Ids.Add(2147483647);
        string json = Write(entry, GraphCycleType.Ignore);
        Assert.Equal("{\"Name\":\"a \\\"b\\\"\\\\\\n\\u0001\",\"Kind\":\"Boss\",\"Ids\":[-3,2147483647],\"Next\":null,\"Rates\":{\"x\":0.1}}", json);

        Entry back = new JsonReader(new DataReaderSettings()).Read<Entry>(json);
        Assert.Equal(entry.Name, back.Name);
        Assert.Equal(Kind.Boss, back.Kind);
        Assert.Equal(entry.Ids, back.Ids);
        Assert.Equal(0.1f, back.Rates["x"]);
        Assert.Null(back.Next);
    }

    [Fact]
    public void CyclesAreCutWhenIgnoredAndRefusedByReference()
    {
        Entry entry = new Entry { Name = "loop" };
        entry.Next = entry;
        Assert.Contains("\"Next\":null", Write(entry, GraphCycleType.Ignore));
        Assert.Throws<SerializationException>(() => Write(entry, GraphCycleType.Reference));
    }
}
