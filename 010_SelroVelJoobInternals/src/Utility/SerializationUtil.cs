/*
 * Converts an object graph to GZip-compressed NetDataContractSerializer bytes and back;
 * FromStream, an extension on byte[], reads what ToStream writes.
 */
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;

namespace SelroVel.Joob.Internals.Utility;

internal static class SerializationUtil
{
    public static byte[] ToStream(object obj)
    {
        using MemoryStream stream = new MemoryStream();
        // The GZip stream must be disposed before ToArray so its final compressed block gets
        // written; MemoryStream.ToArray still works after the stream is closed.
        using (GZipStream gzStream = new GZipStream(stream, CompressionMode.Compress))
        {
            NetDataContractSerializer surrogateSerializer = new NetDataContractSerializer();
            surrogateSerializer.Serialize(gzStream, obj);
        }

        return stream.ToArray();
    }
    
    public static object FromStream(this byte[] stream)
    {   
        using MemoryStream memoryStream = new MemoryStream(stream);
        using var gzStream = new GZipStream(memoryStream, CompressionMode.Decompress, true);
        var ser = new NetDataContractSerializer();
        return ser.Deserialize(gzStream);
    }
}
