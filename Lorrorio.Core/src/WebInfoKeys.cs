/*
 * Holds shared WebInfo key names as compile-time string constants.
 */
namespace Lorrorio.Core {

	public static class WebInfoKeys {
		public const string KnowledgeBase = "KB";
	}

}
