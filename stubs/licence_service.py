#!/usr/bin/env python3
"""Stand-in for the zenvalio licence web service (ZenvaLioService), which cannot be had here.

It always refuses: Login, Update and CheckForNewVersion (SOAP rpc/encoded) and GetAD
(document/literal) answer Status 0 (FAILED) with a message, in the SOAP form that the client in
src/webservice/ZenvaLioService.cs reads. It makes no licence and passes no check.

    python3 licence_service.py [port]      (default 8731, on 127.0.0.1)
"""
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

NS = 'http://ws.vendor.example/zenvalio/zenvaliows/'
REFUSALS = {
    'Login': 'Your zenvalio licence could not be confirmed: the licence service refused the login.',
    'Update': 'Your zenvalio licence could not be renewed: the licence service refused the update.',
    'CheckForNewVersion': 'The licence service refused the check for a new version.',
    'GetAD': 'The licence service refused the download.',
}
FIELDS = '<NextSessionKey{t}>0</NextSessionKey><Status{t}>0</Status><Message{s}>{m}</Message>'


def envelope(body, encoded):
    style = ' soap:encodingStyle="http://schemas.xmlsoap.org/soap/encoding/"' if encoded else ''
    return ('<?xml version="1.0" encoding="utf-8"?>'
            '<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/" '
            'xmlns:soapenc="http://schemas.xmlsoap.org/soap/encoding/" '
            'xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" '
            'xmlns:xsd="http://www.w3.org/2001/XMLSchema" '
            'xmlns:tns="' + NS + '" xmlns:types="' + NS + 'encodedTypes">'
            '<soap:Body' + style + '>' + body + '</soap:Body></soap:Envelope>')


def refusal(method):
    message = REFUSALS[method]
    if method == 'GetAD':
        fields = FIELDS.format(t='', s='', m=message)
        return envelope('<GetADResponse xmlns="' + NS + '"><GetADResult>' + fields + '</GetADResult></GetADResponse>', False)
    fields = FIELDS.format(t=' xsi:type="xsd:int"', s=' xsi:type="xsd:string"', m=message)
    return envelope('<tns:{0}Response><{0}Result href="#id1" /></tns:{0}Response>'
                    '<types:{0}Response id="id1" xsi:type="types:{0}Response">{1}</types:{0}Response>'
                    .format(method, fields), True)


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        self.rfile.read(int(self.headers.get('Content-Length', 0)))
        method = self.headers.get('SOAPAction', '').strip('"').rsplit('/', 1)[-1]
        if method not in REFUSALS:
            self.send_error(404)
            return
        data = refusal(method).encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        sys.stderr.write('licence stand-in: ' + (format % args) + '\n')


if __name__ == '__main__':
    ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1]) if len(sys.argv) > 1 else 8731), Handler).serve_forever()
