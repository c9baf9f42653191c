// Stand-in for Prism's MVVM library (Microsoft.Practices.Prism.Mvvm): the add-in names the
// namespace and calls nothing in it; a type makes the namespace known to the add-in.
namespace Microsoft.Practices.Prism.Mvvm
{
    internal static class NamespaceMarker
    {
    }
}
