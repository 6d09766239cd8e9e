// Plain stand-in for the MEC namespace (More Effective Coroutines): src/ imports it but calls
// nothing from it, so it only has to exist; Timing is a placeholder type so the namespace is emitted.
namespace MEC
{
	internal static class Timing { }
}
