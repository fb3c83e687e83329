"""Stand-in for the OAuth device-flow sign-in service: approves every sign-in at once."""
import base64, json, secrets, time
from http.server import BaseHTTPRequestHandler, HTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        if self.path == "/oauth/device/code":
            code = secrets.token_hex(8)
            body = {"device_code": code, "interval": 1,
                    "verification_uri_complete": f"http://127.0.0.1:5000/device?code={code}"}
        else:
            exp = base64.urlsafe_b64encode(b'{"exp":%d}' % (time.time() + 3600)).decode()
            body = {"access_token": f"e30.{exp.rstrip('=')}."}
        self.send_response(200)
        self.end_headers()
        self.wfile.write(json.dumps(body).encode())


HTTPServer(("127.0.0.1", 5000), Handler).serve_forever()
