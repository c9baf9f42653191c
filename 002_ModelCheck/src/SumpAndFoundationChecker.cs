namespace ModelCheck
{
    /// <summary>
    /// This check has no logic and never produces a finding.
    /// </summary>
    class SumpAndFoundationChecker : ElementChecker
    {
        public SumpAndFoundationChecker()
        {
        }

        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.SumpAndFoundation;
            }
        }
    }
}
