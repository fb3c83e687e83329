"""Stand-in for the OAuth device-flow sign-in service: approves every sign-in at once."""
import base64, json, secrets, time
from http.server import BaseHTTPRequestHandler, HTTPServer


def b64(data):
    return base64.urlsafe_b64encode(json.dumps(data).encode()).rstrip(b"=").decode()


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        if self.path == "/oauth/device/code":
            code = secrets.token_hex(8)
            body = {"device_code": code, "interval": 1,
                    "verification_uri_complete": f"http://127.0.0.1:5000/device?code={code}"}
        else:
            body = {"access_token": f"{b64({})}.{b64({'exp': int(time.time()) + 3600})}."}
        self.send_response(200)
        self.end_headers()
        self.wfile.write(json.dumps(body).encode())


HTTPServer(("127.0.0.1", 5000), Handler).serve_forever()
