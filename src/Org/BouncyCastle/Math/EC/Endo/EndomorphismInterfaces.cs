/*
 * An endomorphism supplies a point map, and the GLV variant also splits a scalar into BigInteger
 * parts.
 */
namespace Org.BouncyCastle.Math.EC.Endo
{
    public interface ECEndomorphism
    {
        ECPointMap PointMap { get; }
        bool HasEfficientPointMap { get; }
    }

    public interface GlvEndomorphism : ECEndomorphism
    {
        BigInteger[] DecomposeScalar(BigInteger k);
    }
}
