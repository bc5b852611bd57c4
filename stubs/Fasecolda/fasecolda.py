#!/usr/bin/env python3
"""Stand-in for the Fasecolda token and vehicle-changes API, for this project's runs and tests.

It is not the real service: it serves the vehicles of its own data file (fasecolda.json) to
src/ConsultaFasecolda (FasecoldaInfo.cs, FasecoldaToken.cs, FasecoldaInfo.Items.cs).

  python3 stubs/Fasecolda/fasecolda.py --port 8091 [--data FILE] [--expires-in SECONDS] [--day-first]

Endpoints (paths from the data file, defaults shown):
  POST /token   form grant_type, username, password
                -> 200 {"access_token", "token_type": "bearer", "expires_in"}
                -> 400 {"error", "error_description"} for a wrong grant type or credentials
  GET  /api/guia/cambios?&PageSize=10&FechaInicio=...&FechaFin=...[&PageNumber=n]
                header "Authorization: Bearer <access_token>"
                -> 200 {"items": [...], "pageNumber", "pageSize", "totalCount", "totalPages",
                        "nextPageLink"}  nextPageLink is the path and query of the next page,
                   relative to the domain (the client prepends fasecolda_sched_urldomain), or null
                -> 200 {"errorMessage": ...} when no vehicle changed in the range
                -> 401 {"message": "Authorization has been denied for this request."}
                -> 400 {"message": ...} for missing or unreadable dates
Dates: yyyy-MM-dd, yyyy/MM/dd, MM/dd/yyyy (the setting's default; dd/MM/yyyy with --day-first, or
when the first field is over 12), with '/', '-' or '.' separators; a time part is ignored. The range is inclusive, by calendar day.

Data: each vehicle's "dias" is how many days before today it was changed, so fechaModificacion
is today minus dias (TODAY, YESTERDAY, LASTWEEK, LASTMONTH and PASTMONTH always find vehicles).
"defaults" supplies every item field; a vehicle overrides some. "modelos" is a list of
[year, value] or [year, value, "Nuevo"] (estado defaults to "Usado"), expanded to valorModelo.
Tokens live in memory: restarting the server invalidates them.
"""
import argparse
import datetime
import json
import math
import os
import re
import secrets
import sys
import threading
import time
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

DENIED = "Authorization has been denied for this request."
DATA = {}
TOKENS = {}  # access_token -> expiry (epoch seconds)
LOCK = threading.Lock()


def parse_date(text):
    """Returns a date from the flexible formats listed above, or None."""
    text = (text or "").strip().split("T")[0].split(" ")[0]
    parts = re.split(r"[/.\-]", text)
    if len(parts) != 3 or not all(p.isdigit() for p in parts):
        return None
    a, b, c = (int(p) for p in parts)
    if len(parts[0]) == 4:
        y, m, d = a, b, c
    elif a > 12 or (DATA.get("day_first") and b <= 12):
        d, m, y = a, b, c
    else:
        m, d, y = a, b, c
    if y < 100:
        y += 2000
    try:
        return datetime.date(y, m, d)
    except ValueError:
        return None


def build_item(v, today):
    item = dict(DATA["defaults"])
    item.update({k: val for k, val in v.items() if k not in ("dias", "modelos", "hora")})
    changed = today - datetime.timedelta(days=v["dias"])
    hora = v.get("hora") or "%02d:%02d:00" % (8 + v["id"] % 10, (v["id"] * 7) % 60)
    item["fechaModificacion"] = changed.isoformat() + "T" + hora
    item.setdefault("fechaRegistro", (changed - datetime.timedelta(days=400 + v["id"] % 300)).isoformat() + "T09:00:00")
    models = []
    for i, m in enumerate(sorted(v.get("modelos", []), key=lambda e: (e[0], len(e)))):
        estado = m[2] if len(m) > 2 else "Usado"
        models.append({"valorModeloId": v["id"] * 100 + i, "codigoId": v["id"], "modelo": str(m[0]),
                       "valor": float(m[1]), "estado": estado, "modeloId": int(m[0]),
                       "estadoId": 2 if estado.upper() == "NUEVO" else 1})
    item["valorModelo"] = models
    if models:
        top = models[-1]
        item.setdefault("modelo", top["modelo"])
        item.setdefault("modeloId", top["modeloId"])
        item.setdefault("valor", top["valor"])
        item.setdefault("estadoVehiculo", top["estado"])
    return changed, item


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    server_version = "FasecoldaStandIn/1.0"

    def send_json(self, status, obj):
        body = json.dumps(obj, ensure_ascii=False).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def read_body(self):
        n = int(self.headers.get("Content-Length") or 0)
        return self.rfile.read(n) if n > 0 else b""

    def do_POST(self):
        body = self.read_body()
        if urllib.parse.urlsplit(self.path).path.rstrip("/").lower() != DATA["token_path"].rstrip("/").lower():
            return self.send_json(404, {"message": "No HTTP resource was found that matches the request URI."})
        form = urllib.parse.parse_qs(body.decode("utf-8", "replace"), keep_blank_values=True)
        get = lambda k: (form.get(k) or [""])[0]
        if get("grant_type") != DATA["grant_type"]:
            return self.send_json(400, {"error": "unsupported_grant_type",
                                        "error_description": "grant_type must be '%s'." % DATA["grant_type"]})
        if not any(c["username"] == get("username") and c["password"] == get("password")
                   for c in DATA["credentials"]):
            return self.send_json(400, {"error": "invalid_grant",
                                        "error_description": "The user name or password is incorrect."})
        token = secrets.token_urlsafe(32)
        with LOCK:
            TOKENS[token] = time.time() + DATA["expires_in"]
        self.send_json(200, {"access_token": token, "token_type": "bearer", "expires_in": DATA["expires_in"]})

    def authorized(self):
        scheme, _, token = (self.headers.get("Authorization") or "").strip().partition(" ")
        with LOCK:
            expiry = TOKENS.get(token.strip())
        return scheme.lower() == "bearer" and expiry is not None and expiry > time.time()

    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        if url.path.rstrip("/").lower() != DATA["changes_path"].rstrip("/").lower():
            return self.send_json(404, {"message": "No HTTP resource was found that matches the request URI."})
        if not self.authorized():
            return self.send_json(401, {"message": DENIED})
        q = {k.lower(): v[0] for k, v in urllib.parse.parse_qs(url.query).items()}
        start, end = parse_date(q.get("fechainicio")), parse_date(q.get("fechafin"))
        if start is None or end is None:
            return self.send_json(400, {"message": "The request is invalid: FechaInicio and FechaFin are required dates."})
        try:
            size = min(max(int(q.get("pagesize", "10")), 1), 100)
            page = max(int(q.get("pagenumber", "1")), 1)
        except ValueError:
            return self.send_json(400, {"message": "The request is invalid: PageSize and PageNumber are integers."})
        today = datetime.date.today()
        found = sorted((build_item(v, today) for v in DATA["vehicles"]), key=lambda p: (p[0], p[1]["id"]))
        items = [it for changed, it in found if start <= changed <= end]
        if not items:
            return self.send_json(200, {"errorMessage": "No se encontraron registros entre %s y %s."
                                        % (start.isoformat(), end.isoformat()), "items": None})
        pages = math.ceil(len(items) / size)
        next_link = None
        if page < pages:
            query = re.sub(r"&?PageNumber=[^&]*", "", url.query, flags=re.I)
            next_link = "%s?%s&PageNumber=%d" % (url.path, query, page + 1)
        self.send_json(200, {"items": items[(page - 1) * size:page * size], "pageNumber": page,
                             "pageSize": size, "totalCount": len(items), "totalPages": pages,
                             "nextPageLink": next_link})


def main():
    ap = argparse.ArgumentParser(description="Fasecolda API stand-in")
    ap.add_argument("--port", type=int, required=True)
    ap.add_argument("--data", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "fasecolda.json"))
    ap.add_argument("--expires-in", type=int, help="token lifetime in seconds (overrides the data file)")
    ap.add_argument("--day-first", action="store_true", help="read 01/02/2026 as 1 February (dd/MM/yyyy)")
    args = ap.parse_args()
    with open(args.data, encoding="utf-8") as f:
        DATA.update(json.load(f))
    DATA["day_first"] = args.day_first
    DATA.setdefault("token_path", "/token")
    DATA.setdefault("changes_path", "/api/guia/cambios")
    DATA.setdefault("grant_type", "password")
    if args.expires_in is not None:
        DATA["expires_in"] = args.expires_in
    DATA.setdefault("expires_in", 3600)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print("Fasecolda stand-in on http://127.0.0.1:%d (%d vehicles)" % (args.port, len(DATA["vehicles"])),
          file=sys.stderr, flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
