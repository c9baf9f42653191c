namespace ModelCheck
{
    /// <summary>
    /// This check has no logic and never produces a finding.
    /// </summary>
    class SolidExceptionChecker : ElementChecker
    {
        public SolidExceptionChecker()
        {
        }

        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.SolidException;
            }
        }
    }
}
