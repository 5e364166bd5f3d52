#!/usr/bin/python3
"""Stands in for the wholesalers' servers (B2B's sferahandler.ashx, Belvilio's xml_interface,
SolexSync's towary.xml and zdjecia/): an HTTP server on 127.0.0.1 answering each distinct GET
(path plus query) with one file of a folder, named by the path and the query with '?' written
%3F ("/b2b/sferahandler.ashx?login=sklep&typ=1" -> b2b/sferahandler.ashx%3Flogin=sklep&typ=1);
404 where there is none. In an XML answer, "{serwer}" becomes this server's address. A folder
holding a file .haslo ("login:haslo") gives its files only to requests sending that login and
password (HTTP Basic); its subfolders stay open.
Start: /usr/bin/python3 serwer.py PORT [FOLDER]   (FOLDER: oferty/ beside this file)"""
import base64, http.server, os, re, sys

FOLDER = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), 'oferty')


class Obsluga(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        sciezka, _, zapytanie = self.path.partition('?')
        czesci = [c for c in re.sub('/+', '/', sciezka).split('/') if c]
        plik = os.path.join(FOLDER, *czesci) + ('%3F' + zapytanie if zapytanie else '')
        if not czesci or '..' in czesci or not os.path.isfile(plik):
            return self.send_error(404)
        haslo = os.path.join(os.path.dirname(plik), '.haslo')
        if os.path.isfile(haslo):
            with open(haslo, 'rb') as f:
                oczekiwane = 'Basic ' + base64.b64encode(f.read().strip()).decode()
            if self.headers.get('Authorization') != oczekiwane:
                self.send_response(401)
                self.send_header('WWW-Authenticate', 'Basic realm="hurtownia"')
                self.send_header('Content-Length', '0')
                return self.end_headers()
        with open(plik, 'rb') as f:
            dane = f.read()
        typ = 'application/octet-stream'
        if dane.lstrip().startswith(b'<'):
            typ, dane = 'text/xml; charset=utf-8', dane.replace(b'{serwer}', ('http://' + self.headers.get('Host', '')).encode())
        self.send_response(200)
        self.send_header('Content-Type', typ)
        self.send_header('Content-Length', str(len(dane)))
        self.end_headers()
        self.wfile.write(dane)


http.server.ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Obsluga).serve_forever()
