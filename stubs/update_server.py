# Stand-in for the update web server: serves the files beside it by the URL's path, on loopback, over TLS.
# The add-in reaches it through http_proxy=http://127.0.0.1:PORT (default 8099): it asks for a tunnel
# (CONNECT) and speaks TLS in it. The first start makes the certificate for www.pelrovo.example,
# update_server.crt; trust it once with: cert-sync --user stubs/update_server.crt
import http.server, os, ssl, subprocess, sys, urllib.parse

class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)

    def do_CONNECT(self):
        self.send_response(200)
        self.end_headers()
        self.request = tls.wrap_socket(self.request, server_side=True)
        self.setup()
        self.handle()

os.chdir(os.path.dirname(os.path.abspath(__file__)))
if not os.path.exists("update_server.crt"):
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "365", "-subj", "/CN=www.pelrovo.example",
                    "-addext", "subjectAltName=DNS:www.pelrovo.example", "-keyout", "update_server.key", "-out", "update_server.crt"], check=True)
tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
tls.load_cert_chain("update_server.crt", "update_server.key")
http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8099), Handler).serve_forever()
