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
        Broken
    }
}
