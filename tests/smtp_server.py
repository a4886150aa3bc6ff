# SMTP server for the mail tests: aiosmtpd with STARTTLS and a login, keeping each message in a maildir.
# Mono's TLS offers only older signature algorithms, so the security level is lowered for this test server.
# usage: smtp_server.py PORT CERT KEY MAILDIR USER PASSWORD
import ssl, sys, time
from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult

port, cert, key, maildir, user, password = sys.argv[1:7]
context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
context.load_cert_chain(cert, key)
context.set_ciphers("DEFAULT:@SECLEVEL=0")

def login(server, session, envelope, mechanism, auth_data):
    return AuthResult(success=auth_data.login.decode() == user and auth_data.password.decode() == password)

Controller(Mailbox(maildir), hostname="127.0.0.1", port=int(port), tls_context=context,
           require_starttls=True, authenticator=login).start()
while True:
    time.sleep(60)
