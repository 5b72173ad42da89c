/*
 * Deserializes protobuf bytes into objects of a requested type, reusing one MemoryStream whose
 * contents are replaced and rewound on every call.
 */
using System.IO;
using ProtoBuf;

public class DataParser {
    private MemoryStream stream;

    public DataParser() {
        stream = new MemoryStream();
    }

    public T ToObject<T>(byte[] bytes) {
        stream.Position = 0;
        stream.SetLength(0);
        stream.Write(bytes, 0, bytes.Length);
        stream.SetLength(stream.Position);
        stream.Position = 0;
        return Serializer.Deserialize<T>(stream);
    }
}
