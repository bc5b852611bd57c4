#!/usr/bin/env python3
"""Stand-in for Fasecolda's "Cexper" SOAP 1.1 service (policy and claim history), for this
project's runs and tests. It is not the real service: it answers from its own data file
(cexper.json) to src/Galterex/Modules/CalculateExperience/CexperData.cs.

  python3 stubs/Cexper/cexper.py --port 8092 [--data FILE]
  endpoint: http://127.0.0.1:8092/Cexper.asmx (any path is served the same; GET returns this text)

Contract (the WCF client, namespace fasecolda.cexper, basicHttpBinding, [XmlSerializerFormat]):
  XML namespace  NS = "http://tempuri.org/"  (the header type, the wrappers, their children and the
                 result types are all in NS, elements qualified)
  SOAPAction     "http://tempuri.org/HistoricoPolizas" and "http://tempuri.org/HistoricoSiniestros"
  request        Content-Type: text/xml; charset=utf-8
    <s:Envelope xmlns:s="http://schemas.xmlsoap.org/soap/envelope/">
      <s:Header><UsuarioHeader xmlns="http://tempuri.org/">
          <Usuario>..</Usuario><Clave>..</Clave></UsuarioHeader></s:Header>
      <s:Body><HistoricoPolizas xmlns="http://tempuri.org/">      (or HistoricoSiniestros)
          <placa>ABC123</placa><tipoDocumento>1</tipoDocumento><documento>79123456</documento>
      </HistoricoPolizas></s:Body></s:Envelope>
    i.e. message contract HistoricoPolizasRequest (WrapperName "HistoricoPolizas", WrapperNamespace
    NS, IsWrapped), [MessageHeader(Namespace=NS)] UsuarioHeader UsuarioHeader, body members
    placa, tipoDocumento, documento (strings, in that order, Namespace NS).
  response       200 text/xml; charset=utf-8
    <HistoricoPolizasResponse xmlns=NS><HistoricoPolizasResult>
      <HistoricoPolizaCexper> NumeroPoliza, NombreCompania, Placa, Asegurado, Clase, Tipo,
          Modelo (int), FechaVigencia, FechaFinVigencia (xs:dateTime "2024-03-15T00:00:00"),
          Vigente ("SI", "NO", or "CANCELADA / MM/dd/yy") </HistoricoPolizaCexper> ...
    </HistoricoPolizasResult></HistoricoPolizasResponse>
    <HistoricoSiniestrosResponse xmlns=NS><HistoricoSiniestrosResult>
      <HistoricoSiniestroCexper> NumeroSiniestro, NombreCompania, Placa, Asegurado,
          FechaSiniestro (xs:dateTime), Amparos: <AmparoCexper><NombreAmparado>..</NombreAmparado>
          </AmparoCexper>... </HistoricoSiniestroCexper> ...
    </HistoricoSiniestrosResult></HistoricoSiniestrosResponse>
    (child elements always in the order listed; an empty result is an empty Result element)
  fault          500 text/xml, <s:Fault><faultcode>s:Client</faultcode><faultstring>..</faultstring>
                 for a missing header, a wrong Usuario/Clave, an unknown operation or bad XML.

Matching: a record matches when every non-empty argument matches: placa (case-insensitive, spaces
ignored), and (tipoDocumento, documento) when documento is given. With all empty: nothing.
Data dates are "YYYY-MM-DD" or offsets from today: "-65m", "+7m", "-11m+3d", "0d".
A policy is Vigente "SI" while today is within [desde, hasta), "NO" after; "cancelada" gives
"CANCELADA / MM/dd/yy" (the format CexperData.ConvertDate reads).
"""
import argparse
import calendar
import datetime
import json
import os
import re
import sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

NS = "http://tempuri.org/"
SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
DATA = {}


def day(spec, today):
    """A data date: "YYYY-MM-DD" or an offset from today such as "-11m+3d"."""
    if re.fullmatch(r"\d{4}-\d{2}-\d{2}", spec):
        return datetime.date.fromisoformat(spec)
    d = today
    for num, unit in re.findall(r"([+-]?\d+)\s*([md])", spec):
        if unit == "d":
            d += datetime.timedelta(days=int(num))
        else:
            m = d.year * 12 + d.month - 1 + int(num)
            y, m = divmod(m, 12)
            d = datetime.date(y, m + 1, min(d.day, calendar.monthrange(y, m + 1)[1]))
    return d


def norm(s):
    return re.sub(r"\s+", "", s or "").upper()


def records(kind, placa, tipo, documento):
    """Yields (person, record) of the policies or claims matching the arguments."""
    if not norm(placa) and not norm(documento):
        return
    for p in DATA["personas"]:
        for r in p.get(kind, []):
            if norm(placa) and norm(r["placa"]) != norm(placa):
                continue
            if norm(documento) and (norm(r.get("tipoDocumento", p["tipoDocumento"])) != norm(tipo)
                                    or norm(r.get("documento", p["documento"])) != norm(documento)):
                continue
            yield p, r


def el(name, value):
    return "<%s>%s</%s>" % (name, escape(str(value)), name) if value is not None else ""


def xsdate(d):
    return d.isoformat() + "T00:00:00"


def polizas(args, today):
    out = []
    for p, r in records("polizas", *args):
        desde, hasta = day(r["desde"], today), day(r["hasta"], today)
        v = p.get("vehiculos", {}).get(r["placa"], {})
        if r.get("cancelada"):
            vigente = "CANCELADA / " + day(r["cancelada"], today).strftime("%m/%d/%y")
        else:
            vigente = "SI" if desde <= today < hasta else "NO"
        out.append((desde, "<HistoricoPolizaCexper>" + "".join([
            el("NumeroPoliza", r["numero"]), el("NombreCompania", r["compania"]), el("Placa", r["placa"]),
            el("Asegurado", r.get("asegurado", p["nombre"])), el("Clase", v.get("clase")),
            el("Tipo", v.get("tipo")), el("Modelo", v.get("modelo", 0)), el("FechaVigencia", xsdate(desde)),
            el("FechaFinVigencia", xsdate(hasta)), el("Vigente", vigente)]) + "</HistoricoPolizaCexper>"))
    return [x for _, x in sorted(out, key=lambda t: t[0])]


def siniestros(args, today):
    out = []
    for p, r in records("siniestros", *args):
        fecha = day(r["fecha"], today)
        amparos = "".join("<AmparoCexper>%s</AmparoCexper>" % el("NombreAmparado", a) for a in r.get("amparos", []))
        out.append((fecha, "<HistoricoSiniestroCexper>" + "".join([
            el("NumeroSiniestro", r["numero"]), el("NombreCompania", r["compania"]), el("Placa", r["placa"]),
            el("Asegurado", r.get("asegurado", p["nombre"])), el("FechaSiniestro", xsdate(fecha)),
            "<Amparos>%s</Amparos>" % amparos]) + "</HistoricoSiniestroCexper>"))
    return [x for _, x in sorted(out, key=lambda t: t[0])]


OPERATIONS = {"HistoricoPolizas": polizas, "HistoricoSiniestros": siniestros}


def envelope(body):
    return ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s" '
            'xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema">'
            '<soap:Body>%s</soap:Body></soap:Envelope>' % (SOAP, body))


class Fault(Exception):
    pass


def child(parent, name):
    """A child by local name, qualified in NS or unqualified."""
    if parent is None:
        return None
    found = parent.find("{%s}%s" % (NS, name))
    return found if found is not None else parent.find(name)


def handle(raw, soap_action):
    try:
        root = ET.fromstring(raw)
    except ET.ParseError as e:
        raise Fault("XML no valido: %s" % e)
    body = root.find("{%s}Body" % SOAP)
    if root.tag != "{%s}Envelope" % SOAP or body is None or len(body) == 0:
        raise Fault("Se esperaba un sobre SOAP 1.1 (%s) con Body" % SOAP)
    op = body[0]
    name = op.tag.split("}")[-1]
    if op.tag != "{%s}%s" % (NS, name) or name not in OPERATIONS:
        raise Fault("Operacion desconocida %s; se esperaba {%s}HistoricoPolizas o HistoricoSiniestros" % (op.tag, NS))
    action = (soap_action or "").strip().strip('"')
    if action and action != NS + name:
        raise Fault("SOAPAction '%s' no corresponde a la operacion %s (esperado '%s')" % (action, name, NS + name))
    header = child(root.find("{%s}Header" % SOAP), "UsuarioHeader")
    if header is None:
        raise Fault("Falta el encabezado UsuarioHeader")
    user, key = (child(header, n) for n in ("Usuario", "Clave"))
    user, key = ((e.text or "") if e is not None else "" for e in (user, key))
    if not any(c["usuario"] == user and c["clave"] == key for c in DATA["credentials"]):
        raise Fault("Usuario o clave invalidos")
    args = [(child(op, n).text or "") if child(op, n) is not None else "" for n in ("placa", "tipoDocumento", "documento")]
    rows = OPERATIONS[name](args, datetime.date.today())
    return '<%sResponse xmlns="%s"><%sResult>%s</%sResult></%sResponse>' % (name, NS, name, "".join(rows), name, name)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    server_version = "CexperStandIn/1.0"

    def reply(self, status, text, ctype="text/xml; charset=utf-8"):
        data = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        self.reply(200, __doc__, "text/plain; charset=utf-8")

    def do_POST(self):
        raw = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        try:
            self.reply(200, envelope(handle(raw, self.headers.get("SOAPAction"))))
        except Fault as f:
            self.reply(500, envelope("<soap:Fault><faultcode>soap:Client</faultcode>%s</soap:Fault>"
                                     % el("faultstring", f.args[0])))


def main():
    ap = argparse.ArgumentParser(description="Cexper SOAP service stand-in")
    ap.add_argument("--port", type=int, required=True)
    ap.add_argument("--data", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "cexper.json"))
    args = ap.parse_args()
    with open(args.data, encoding="utf-8") as f:
        DATA.update(json.load(f))
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print("Cexper stand-in on http://127.0.0.1:%d/Cexper.asmx (%d people)" % (args.port, len(DATA["personas"])),
          file=sys.stderr, flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
