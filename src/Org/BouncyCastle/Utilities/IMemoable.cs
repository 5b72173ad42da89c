/*
 * Objects that can copy out their state and reset it from another instance.
 */
namespace Org.BouncyCastle.Utilities
{
    public interface IMemoable
    {
        IMemoable Copy();
        void Reset(IMemoable other);
    }
}
