#!/usr/bin/env python3
"""Stand-in for the three web servers the program names, which these machines cannot reach:

  - the version check  http://www.versioncheck.example/version.php   (OnlineVersionChecker)
  - the dictionaries   http://www.dictionaries.example/list_dicts.php (list of offered dictionaries)
                       http://www.dictionaries.example/get_dict.php?id=N (one dictionary file)
  - the translator     http://slovnik.seznam.cz/{from}-{to}/word/?q={word} (Translators/Seznam)

It runs as an HTTP proxy on 127.0.0.1 and answers those hosts itself from the data files next to
it; it never forwards anything. Start: python3 stubs/server/server.py [PORT]  (default 8931), then
run the program with http_proxy=http://127.0.0.1:PORT.
"""
import html
import os
import sys
import threading
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
DICTS = os.path.join(HERE, "dicts")
WORDS = os.path.join(HERE, "words")

_downloads = {}  # file name -> downloads counted while the server runs
_lock = threading.Lock()


def read_table(path):
    """Tab-separated lines, skipping blanks and # comments."""
    with open(path, encoding="utf-8") as f:
        return [line.rstrip("\n").split("\t") for line in f if line.strip() and not line.startswith("#")]


def version_xml():
    values = dict(line.split("=", 1) for line, *_ in read_table(os.path.join(HERE, "version.txt")))
    root = ET.Element("OnlineVersion")
    for name in ("Value", "Setup", "Portable"):
        ET.SubElement(root, name).text = values[name].strip()
    return ET.tostring(root, encoding="utf-8", xml_declaration=True)


def dict_files():
    """Dictionary files by id: 1, 2, ... in file name order."""
    names = sorted(n for n in os.listdir(DICTS) if n.endswith(".xml"))
    return {i + 1: n for i, n in enumerate(names)}


def dicts_list_xml():
    """The offered dictionaries as XmlSerializer writes a List<OnlineDictDescriptor>."""
    side = {row[0]: row[1:] for row in read_table(os.path.join(DICTS, "authors.txt"))}
    root = ET.Element("ArrayOfOnlineDictDescriptor")
    for dict_id, name in dict_files().items():
        dictionary = ET.parse(os.path.join(DICTS, name)).getroot()
        author, downloads = side.get(name, ["", "0"])
        with _lock:
            downloads = int(downloads) + _downloads.get(name, 0)
        item = ET.SubElement(root, "OnlineDictDescriptor")
        for field, value in (("Id", dict_id),
                             ("Name", dictionary.get("name")),
                             ("Description", dictionary.get("description")),
                             ("From", dictionary.get("from")),
                             ("To", dictionary.get("to")),
                             ("Author", author),
                             ("Path", name),
                             ("Downloads", downloads),
                             ("Entries", len(dictionary.findall("Entries/Entry")))):
            if value is not None:
                ET.SubElement(item, field).text = str(value)
    return ET.tostring(root, encoding="utf-8", xml_declaration=True)


def dictionary_file(query):
    name = dict_files().get(int(query.get("id", ["0"])[0]))
    if name is None:
        return None
    with _lock:
        _downloads[name] = _downloads.get(name, 0) + 1
    with open(os.path.join(DICTS, name), "rb") as f:
        return f.read()


def translation_page(path, query):
    """A result page in the shape Seznam.Translate parses; no div#results for an unknown word."""
    pair = path.strip("/").split("/")[0]
    word = query.get("q", [""])[0].strip()
    meanings = None
    words_file = os.path.join(WORDS, pair + ".txt")
    if "/" not in pair and os.path.isfile(words_file):
        for row in read_table(words_file):
            if row[0].lower() == word.lower():
                word, meanings = row[0], row[1]
                break
    body = "<p>Nothing found for &quot;%s&quot;.</p>" % html.escape(word)
    if meanings is not None:
        groups = "<br/>\n".join(html.escape(g.strip(), quote=False) for g in meanings.split(";"))
        body = ('<div id="results">\n<div class="hgroup"><h3>%s</h3></div>\n'
                '<div id="fastTrans"><div id="fastMeanings">\n%s</div></div>\n</div>'
                % (html.escape(word, quote=False), groups))
    return ('<!DOCTYPE html>\n<html><head><meta charset="utf-8"><title>%s</title></head>\n'
            '<body>\n%s\n</body></html>\n' % (html.escape(word), body)).encode("utf-8")


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        # Through a proxy the request line carries the absolute URL; the Host header otherwise.
        url = urlsplit(self.path)
        host = (url.hostname or self.headers.get("Host", "").split(":")[0]).lower()
        path = unquote(url.path)
        query = parse_qs(url.query)
        answer, kind = None, "text/xml; charset=utf-8"
        try:
            if host == "www.versioncheck.example" and path == "/version.php":
                answer = version_xml()
            elif host == "www.dictionaries.example" and path == "/list_dicts.php":
                answer = dicts_list_xml()
            elif host == "www.dictionaries.example" and path == "/get_dict.php":
                answer = dictionary_file(query)
            elif host == "slovnik.seznam.cz" and path.endswith("/word/"):
                answer, kind = translation_page(path, query), "text/html; charset=utf-8"
        except ValueError:
            answer = None
        if answer is None:
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(answer)))
        self.end_headers()
        self.wfile.write(answer)


def main():
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8931
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print("stand-in server on 127.0.0.1:%d" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
