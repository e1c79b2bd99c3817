namespace RetBase.Helper
{
    /// <summary>
    /// Names shared with the help service ("BralaRo"), which tells the programs the address of
    /// the help server over a named pipe.
    /// </summary>
    public static class HelperConstants
    {
        /// <summary>
        /// Name of the help service's pipe.
        /// </summary>
        public const string PipeServiceName = "BralaRo";
    }
}
