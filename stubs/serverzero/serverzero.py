#!/usr/bin/env python3
"""Stand-in for the ServerZero monitoring server.

The services (CLS_ServerZeroClient) connect over TCP and speak one JSON message a line:
  client -> server  {"Type":"Register","Client":{"Id":..,"Module":..,"Name":..,"Alias":..,...}}
  server -> client  {"Type":"Request","Request":{"Id":..,"ResquestType":"Status","RequestDate":..,"Description":..}}
  client -> server  {"Type":"Response","Response":{"Id":..,"OK":..,"Description":..,"Data":..}}
  client -> server  {"Type":"Disconnect"}
The server prints each registration and disconnection, and sends a Status request when asked:
  - a line on its standard input: "clientes" lists the registered clients, "status [TEXT]" asks every
    client (or those whose id, alias or name contains TEXT) for its status and prints each answer;
  - or the same as a command from another shell: serverzero.py --port N status [TEXT] (or clientes).

  python3 serverzero.py --port 8095            # server
  python3 serverzero.py --port 8095 status     # ask the registered services for their status
"""
import argparse
import datetime
import json
import queue
import socket
import socketserver
import sys
import threading
import uuid

clients = {}            # key -> {"info": dict, "send": function}
pending = {}            # request id -> Queue
lock = threading.Lock()
out_lock = threading.Lock()


def say(text):
    with out_lock:
        print(text, flush=True)


def describe(info):
    return "id={} alias={} nombre={} modulo={}".format(info.get("Id"), info.get("Alias"), info.get("Name"), info.get("Module"))


def list_clients():
    with lock:
        items = [c["info"] for c in clients.values()]
    if not items:
        return ["SIN CLIENTES"]
    return ["CLIENTE " + describe(i) for i in items]


def ask_status(text, timeout=10.0):
    """Sends a Status request to each matching client and returns one line per answer."""
    with lock:
        targets = [c for c in clients.values()
                   if not text or any(text in str(c["info"].get(k) or "") for k in ("Id", "Alias", "Name"))]
    if not targets:
        return ["SIN CLIENTES"]
    lines = []
    for c in targets:
        rid = str(uuid.uuid4())
        q = queue.Queue(1)
        with lock:
            pending[rid] = q
        request = {"Id": rid, "ResquestType": "Status",
                   "RequestDate": datetime.datetime.now().isoformat(timespec="seconds"),
                   "Description": "ServerZero solicita el estado del cliente."}
        alias = c["info"].get("Alias")
        try:
            c["send"]({"Type": "Request", "Request": request})
            r = q.get(timeout=timeout)
            lines.append("RESPUESTA alias={} OK={} Description={} Data={}".format(
                alias, r.get("OK"), r.get("Description"), r.get("Data")))
        except queue.Empty:
            lines.append("SIN RESPUESTA alias={}".format(alias))
        except OSError as e:
            lines.append("ERROR alias={} {}".format(alias, e))
        finally:
            with lock:
                pending.pop(rid, None)
    return lines


def run_command(command):
    parts = command.strip().split(None, 1)
    if not parts:
        return []
    if parts[0] == "clientes":
        return list_clients()
    if parts[0] == "status":
        return ask_status(parts[1] if len(parts) > 1 else "")
    return ["COMANDO DESCONOCIDO " + parts[0]]


class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        send_lock = threading.Lock()

        def send(message):
            data = (json.dumps(message, ensure_ascii=False) + "\n").encode("utf-8")
            with send_lock:
                self.wfile.write(data)
                self.wfile.flush()

        key = None
        try:
            for raw in self.rfile:
                try:
                    message = json.loads(raw.decode("utf-8"))
                except ValueError:
                    continue
                kind = message.get("Type")
                if kind == "Register" and key is None:
                    info = message.get("Client") or {}
                    key = object()
                    with lock:
                        clients[key] = {"info": info, "send": send}
                    say("REGISTRO " + describe(info))
                elif kind == "Response":
                    r = message.get("Response") or {}
                    with lock:
                        q = pending.get(r.get("Id"))
                    if q is not None:
                        q.put(r)
                elif kind == "Command":
                    for line in run_command(message.get("Command") or ""):
                        self.wfile.write((line + "\n").encode("utf-8"))
                    return
                elif kind == "Disconnect":
                    break
        except OSError:
            pass
        finally:
            if key is not None:
                with lock:
                    info = clients.pop(key)["info"]
                say("DESCONEXION " + describe(info))


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main():
    parser = argparse.ArgumentParser(description="ServerZero stand-in")
    parser.add_argument("--host", default="127.0.0.1")
    parser.add_argument("--port", type=int, required=True)
    parser.add_argument("command", nargs="*", help="status [TEXT] | clientes: ask a running server")
    args = parser.parse_args()

    if args.command:
        with socket.create_connection((args.host, args.port), timeout=60) as s:
            s.sendall((json.dumps({"Type": "Command", "Command": " ".join(args.command)}) + "\n").encode("utf-8"))
            s.shutdown(socket.SHUT_WR)
            data = b""
            while True:
                chunk = s.recv(4096)
                if not chunk:
                    break
                data += chunk
        sys.stdout.write(data.decode("utf-8"))
        return

    server = Server((args.host, args.port), Handler)
    threading.Thread(target=server.serve_forever, daemon=True).start()
    say("ServerZero escuchando en {}:{}".format(args.host, server.server_address[1]))
    try:
        for line in sys.stdin:
            for answer in run_command(line):
                say(answer)
        # Without a console (started in the background) the server keeps serving.
        threading.Event().wait()
    except KeyboardInterrupt:
        pass
    finally:
        server.shutdown()


if __name__ == "__main__":
    main()
