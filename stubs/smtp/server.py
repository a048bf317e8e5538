#!/usr/bin/python3
"""Stand-in for the mail provider's SMTP server, built on Debian's python3-aiosmtpd.

Usage: /usr/bin/python3 server.py PORT USER PASSWORD MAILDIR

Listens on 127.0.0.1:PORT, offers STARTTLS with a self-signed certificate made at start (TLS 1.0 allowed,
which is all that Mono's SmtpClient offers), takes AUTH only over TLS and only for USER with PASSWORD,
and stores each accepted message in MAILDIR, the envelope recipients in its X-RcptTo header.
"""
import os
import ssl
import subprocess
import sys
import tempfile
import threading

from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult

port, user, password, maildir = sys.argv[1:5]
for folder in ("tmp", "new", "cur"):
    os.makedirs(os.path.join(maildir, folder), exist_ok=True)

certdir = tempfile.mkdtemp()
cert, key = os.path.join(certdir, "cert.pem"), os.path.join(certdir, "key.pem")
subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "1", "-subj", "/CN=127.0.0.1",
                "-keyout", key, "-out", cert], check=True, capture_output=True)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.minimum_version = ssl.TLSVersion.TLSv1
context.set_ciphers("DEFAULT@SECLEVEL=0")
context.load_cert_chain(cert, key)


def authenticator(server, session, envelope, mechanism, auth_data):
    ok = auth_data.login == user.encode() and auth_data.password == password.encode()
    return AuthResult(success=ok, handled=False)


controller = Controller(Mailbox(maildir), hostname="127.0.0.1", port=int(port), tls_context=context,
                        require_starttls=True, auth_required=True, auth_require_tls=True, authenticator=authenticator)
controller.start()
print("listening on 127.0.0.1:%s" % port, flush=True)
threading.Event().wait()
