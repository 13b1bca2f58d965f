#!/usr/bin/env python3
"""Stand-in for the SMTP mail server that ServerZero's Funciones.SendMail / CLS_Email send through.

Listens on loopback, speaks enough SMTP for System.Net.Mail.SmtpClient (EHLO/HELO, AUTH PLAIN and
LOGIN with any credentials, MAIL FROM, RCPT TO, DATA, RSET, NOOP, QUIT; STARTTLS is refused) and
stores each received message as one .eml file in --maildir, preceded by X-Envelope-From and
X-Envelope-To headers with the envelope addresses.

    python3 stubs/smtp/smtp_server.py --port 2525 --maildir DIR
"""
import argparse
import itertools
import os
import socketserver
import threading
import time

COUNTER = itertools.count(1)
LOCK = threading.Lock()


class SmtpHandler(socketserver.StreamRequestHandler):
    def reply(self, text):
        self.wfile.write((text + "\r\n").encode("utf-8"))
        self.wfile.flush()

    def readline(self):
        line = self.rfile.readline()
        if not line:
            raise ConnectionError
        return line.decode("utf-8", "replace").rstrip("\r\n")

    def handle(self):
        sender, rcpts = None, []
        self.reply("220 localhost SMTP stand-in ready")
        try:
            while True:
                line = self.readline()
                verb = line.split(" ", 1)[0].upper()
                arg = line[len(verb):].strip()
                if verb in ("EHLO", "HELO"):
                    if verb == "EHLO":
                        self.reply("250-localhost")
                        self.reply("250-AUTH PLAIN LOGIN")
                        self.reply("250 8BITMIME")
                    else:
                        self.reply("250 localhost")
                elif verb == "AUTH":
                    mech = arg.split(" ")
                    if mech[0].upper() == "LOGIN":
                        steps = 2 - (len(mech) > 1)
                        for prompt in ("334 VXNlcm5hbWU6", "334 UGFzc3dvcmQ6")[2 - steps:]:
                            self.reply(prompt)
                            self.readline()
                    elif mech[0].upper() == "PLAIN" and len(mech) == 1:
                        self.reply("334 ")
                        self.readline()
                    self.reply("235 2.7.0 Authentication successful")
                elif verb == "MAIL":
                    sender, rcpts = arg.split(":", 1)[1].strip(), []
                    self.reply("250 2.1.0 Ok")
                elif verb == "RCPT":
                    rcpts.append(arg.split(":", 1)[1].strip())
                    self.reply("250 2.1.5 Ok")
                elif verb == "DATA":
                    if not rcpts:
                        self.reply("503 5.5.1 No recipients")
                        continue
                    self.reply("354 End data with <CR><LF>.<CR><LF>")
                    lines = []
                    while True:
                        data = self.readline()
                        if data == ".":
                            break
                        lines.append(data[1:] if data.startswith("..") else data)
                    self.store(sender, rcpts, lines)
                    sender, rcpts = None, []
                    self.reply("250 2.0.0 Ok: queued")
                elif verb == "RSET":
                    sender, rcpts = None, []
                    self.reply("250 2.0.0 Ok")
                elif verb == "NOOP":
                    self.reply("250 2.0.0 Ok")
                elif verb == "STARTTLS":
                    self.reply("454 4.7.0 TLS not available")
                elif verb == "QUIT":
                    self.reply("221 2.0.0 Bye")
                    return
                else:
                    self.reply("502 5.5.2 Command not recognized")
        except ConnectionError:
            return

    def store(self, sender, rcpts, lines):
        with LOCK:
            name = "%s-%04d.eml" % (time.strftime("%Y%m%d%H%M%S"), next(COUNTER))
        head = ["X-Envelope-From: " + (sender or ""), "X-Envelope-To: " + ", ".join(rcpts)]
        with open(os.path.join(self.server.maildir, name), "w", encoding="utf-8") as f:
            f.write("\r\n".join(head + lines) + "\r\n")


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=2525)
    parser.add_argument("--maildir", required=True)
    args = parser.parse_args()
    os.makedirs(args.maildir, exist_ok=True)
    with Server(("127.0.0.1", args.port), SmtpHandler) as server:
        server.maildir = args.maildir
        server.serve_forever()


if __name__ == "__main__":
    main()
