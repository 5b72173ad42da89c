/*
 * Reads X.509 extensions: the sets of critical and non-critical OIDs, and an extension value
 * looked up by OID.
 */
using System;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Utilities.Collections;

namespace Org.BouncyCastle.X509
{
    public interface IX509Extension
    {
        ISet GetCriticalExtensionOids();
        ISet GetNonCriticalExtensionOids();

        /// <summary>
        /// Marked obsolete, so callers get a compiler warning that steers them to the
        /// DerObjectIdentifier overload.
        /// </summary>
        [Obsolete("Use version taking a DerObjectIdentifier instead")]
        Asn1OctetString GetExtensionValue(string oid);

        Asn1OctetString GetExtensionValue(DerObjectIdentifier oid);
    }
}
