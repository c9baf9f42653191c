namespace ModelCheck
{
    /// <summary>
    /// This check has no logic and never produces a finding.
    /// </summary>
    class SizeCheckChecker : ElementChecker
    {
        public SizeCheckChecker()
        {
        }

        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.SizeCheck;
            }
        }
    }
}
