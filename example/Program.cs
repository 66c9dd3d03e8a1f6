/*
 * An example client that wraps three remote blog methods in typed calls and runs them in order: it
 * creates two posts, reads the first back, lists recent posts and then shows a fault reply. Each
 * BlogProxy method hands its arguments to Invoke and casts the returned object to the shape the
 * server sends, so a reply of another type raises InvalidCastException.
 */
using System;
using System.Collections.Generic;
using XmlRpcProxy;

namespace Example
{
    /// <summary>
    /// A proxy for the blog methods of the server in example/server.py.
    /// </summary>
    public class BlogProxy : ServiceProxy
    {
        public BlogProxy(string url)
        {
            Url = url;
            // The prefix is joined to each method name with a dot, so "newPost" is sent as
            // "blog.newPost", as the tests show for getPost.
            MethodPrefix = "blog";
        }

        public int NewPost(IDictionary<string, object> post)
        {
            // The cast unboxes the reply and so needs an int value; any other reply type throws
            // InvalidCastException.
            return (int)Invoke("newPost", new object[] { post });
        }

        public IDictionary<string, object> GetPost(int id)
        {
            return (IDictionary<string, object>)Invoke("getPost", new object[] { id });
        }

        public object[] GetRecentPosts(int count)
        {
            // An array reply comes back as object[], and each element of it is a struct that Main
            // reads as a dictionary.
            return (object[])Invoke("getRecentPosts", new object[] { count });
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // The server URL is the first argument, and running with none throws
            // IndexOutOfRangeException. A BaseUrl app setting, when set, takes the place of this
            // URL.
            BlogProxy blog = new BlogProxy(args[0]);

            int first = blog.NewPost(new Dictionary<string, object>
            {
                { "title", "Hello, XML-RPC" },
                { "date", new DateTime(2026, 12, 14, 9, 30, 0) },
                { "tags", new object[] { "news", "xml-rpc" } }
            });
            Console.WriteLine("created post {0}", first);
            int second = blog.NewPost(new Dictionary<string, object>
            {
                { "title", "A second post" },
                { "date", new DateTime(2026, 12, 15, 18, 0, 0) },
                { "tags", new object[] { "news" } }
            });
            Console.WriteLine("created post {0}", second);

            IDictionary<string, object> post = blog.GetPost(first);
            // The tags come back as object[], not string[], so they are cast before string.Join.
            Console.WriteLine("post {0}: title={1}, date={2:yyyy-MM-dd HH:mm}, tags={3}", first, post["title"],
                post["date"], string.Join(",", (object[])post["tags"]));

            // foreach casts each object element to the dictionary type, so an element that is not
            // a struct throws here.
            foreach (IDictionary<string, object> recent in blog.GetRecentPosts(10))
            {
                Console.WriteLine("recent: {0}", recent["title"]);
            }

            try
            {
                // A fault reply surfaces as FaultException, carrying the server's code and text
                // instead of a return value.
                blog.GetPost(99);
            }
            catch (FaultException e)
            {
                Console.WriteLine("fault {0}: {1}", e.FaultCode, e.Message);
            }
        }
    }
}
