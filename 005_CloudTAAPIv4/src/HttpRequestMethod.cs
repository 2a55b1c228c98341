/*
 * Numbers HTTP verbs 0 to 3; GET and POST are aliases of Get and Post.
 */
namespace CloudTAAPIv4
{
    public enum HttpRequestMethod
    {
        Get = 0,
        Post = 1,
        Put = 2,
        Delete = 3,
        GET = Get, POST = Post
    }
}
