/*
 * Describes finite fields by characteristic and dimension. Extension fields add a subfield and a
 * degree, and polynomial extension fields expose a minimal polynomial that reports the exponents
 * it contains.
 */
namespace Org.BouncyCastle.Math.Field
{
    public interface IFiniteField
    {
        BigInteger Characteristic { get; }
        int Dimension { get; }
    }

    public interface IExtensionField : IFiniteField
    {
        IFiniteField Subfield { get; }
        int Degree { get; }
    }

    public interface IPolynomial
    {
        int Degree { get; }
        int[] GetExponentsPresent();
    }

    public interface IPolynomialExtensionField : IExtensionField, IFiniteField
    {
        IPolynomial MinimalPolynomial { get; }
    }
}
