// Stand-in for namespaces the game imports but uses nothing from (UnityEngine.Profiling, UnityEngine.Assertions.Must,
// Unity.Collections): one empty type each, so the namespaces exist.
namespace UnityEngine.Profiling
{
	public sealed class Profiler
	{
	}
}

namespace UnityEngine.Assertions.Must
{
	public static class MustExtensions
	{
	}
}

namespace Unity.Collections
{
	public sealed class ReadOnlyAttribute : System.Attribute
	{
	}
}
