// Lets the stand-in's records build on netstandard2.0.
namespace System.Runtime.CompilerServices;

internal static class IsExternalInit
{
}
