namespace ModelCheck
{
    /// <summary>
    /// This check has no logic and never produces a finding.
    /// </summary>
    class SectionDisplaceChecker : ElementChecker
    {
        public SectionDisplaceChecker()
        {
        }

        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.SectionDisplace;
            }
        }
    }
}
