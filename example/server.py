"""The example's remote side: an XML-RPC server from Python's standard library on 127.0.0.1.

It keeps blog posts in memory and offers only the methods that example/Program.cs calls.
Usage: python3 example/server.py PORT
"""
import sys
from xmlrpc.client import Fault
from xmlrpc.server import SimpleXMLRPCServer

posts = []


def new_post(post):
    posts.append(post)
    return len(posts)


def get_post(post_id):
    if not 1 <= post_id <= len(posts):
        raise Fault(404, "no post with id %d" % post_id)
    return posts[post_id - 1]


def get_recent_posts(count):
    return posts[::-1][:count]


server = SimpleXMLRPCServer(("127.0.0.1", int(sys.argv[1])), logRequests=False)
server.register_function(new_post, "blog.newPost")
server.register_function(get_post, "blog.getPost")
server.register_function(get_recent_posts, "blog.getRecentPosts")
server.serve_forever()
