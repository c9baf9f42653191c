/*
 * Three repair states, numbered 0, 1 and 2 in declaration order, so reordering them changes their
 * numeric values.
 */
namespace ModelCheck
{
    /// <summary>
    /// 修复方式：手动、自动，以及已修复
    /// </summary>
    public enum RepairState
    {
        Manual,
        Auto,
        OK
    }
}
