/*
 * Multiplies a curve point p by a scalar k and returns the resulting point.
 */
namespace Org.BouncyCastle.Math.EC.Multiplier
{
    public interface ECMultiplier
    {
        ECPoint Multiply(ECPoint p, BigInteger k);
    }
}
