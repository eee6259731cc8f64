/*
 * String key constants; KnowledgeBase maps to the short key "KB".
 */
namespace Lorrorio.Core.Net
{
    public static class WebInfoKeys
    {
        public const string KnowledgeBase = "KB";
    }
}
