/*
 * Encoder contract that writes its results to a stream; each method takes a byte range or a string
 * and returns an int.
 */
using System.IO;

namespace Org.BouncyCastle.Utilities.Encoders
{
    public interface IEncoder
    {
        int Encode(byte[] data, int off, int length, Stream outStream);
        int Decode(byte[] data, int off, int length, Stream outStream);
        int DecodeString(string data, Stream outStream);
    }
}
