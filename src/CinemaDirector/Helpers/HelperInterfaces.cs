/*
 * Internal interfaces for baking, and for caching state to revert.
 */
namespace CinemaDirector.Helpers
{
	internal interface IBakeable
	{
		void Bake();
	}

	internal interface IRevertable
	{
		RevertMode EditorRevertMode { get; set; }
		RevertMode RuntimeRevertMode { get; set; }
		RevertInfo[] CacheState();
	}
}
