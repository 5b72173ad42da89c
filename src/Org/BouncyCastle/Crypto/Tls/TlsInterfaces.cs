/*
 * Contracts the TLS code relies on: compression works on streams, and credentials expose a
 * certificate. Two credential kinds extend that, one decrypting the pre-master secret and one
 * signing a hash with a stated algorithm. Sessions expose their ID, export their parameters and
 * can be invalidated.
 */
using System.IO;

namespace Org.BouncyCastle.Crypto.Tls
{
    public interface TlsCompression
    {
        Stream Compress(Stream output);
        Stream Decompress(Stream output);
    }

    public interface TlsCredentials
    {
        Certificate Certificate { get; }
    }

    public interface TlsEncryptionCredentials : TlsCredentials
    {
        byte[] DecryptPreMasterSecret(byte[] encryptedPreMasterSecret);
    }

    public interface TlsSession
    {
        SessionParameters ExportSessionParameters();
        byte[] SessionID { get; }
        void Invalidate();
        bool IsResumable { get; }
    }

    public interface TlsSignerCredentials : TlsCredentials
    {
        byte[] GenerateCertificateSignature(byte[] hash);
        SignatureAndHashAlgorithm SignatureAndHashAlgorithm { get; }
    }
}
