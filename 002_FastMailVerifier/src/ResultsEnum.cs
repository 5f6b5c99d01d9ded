namespace FastMailVerifier
{
    /// <summary>
    /// Represents the results of an address verification.
    /// </summary>
    public enum ResultsEnum
    {
        /// <summary>
        /// Possible outcomes of checking one address, ranging from a syntax failure to no result
        /// yet.
        /// </summary>
        BadSyntax,
        EddressExists,
        noSMTPSrv,
        NoMailbox,
        busyMailbox,
        Unknown,
        Unverified,
        Broken,
        // The exporters name the "invalid" group three ways (these two and the value 0); all
        // three are one slot, so every exporter puts a bad syntax result in that group.
        NoAddress = BadSyntax,
        EddressNotFound = BadSyntax
    }
}
