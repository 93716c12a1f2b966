# Stand-in for Samsung's update server (sbuservice.samsungmobile.com); the real one can't be reached here.
# python3 stubs/sbuservice.py PORT FOLDER listens on 127.0.0.1:PORT; start the program with
# http_proxy=http://127.0.0.1:PORT. A HEAD for http://<host>/upload/BIOSUpdateItem/NAME answers
# 200 when FOLDER/upload/BIOSUpdateItem/NAME exists, else 404.
import functools, http.server, sys, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)


handler = functools.partial(Handler, directory=sys.argv[2])
http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), handler).serve_forever()
