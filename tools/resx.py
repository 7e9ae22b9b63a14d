#!/usr/bin/env python3
"""Writes the .resx files that the compiled code asks for, and lists them in each project.

- A strongly typed resource class (*.Designer.cs with `new ResourceManager("Name", ...)`) gets
  Name.resx beside it: each string with the text its doc comment gives ("Looks up a localized
  string similar to ..."; without one, the words of its key), each Bitmap or Icon as a blank
  placeholder.
- A form or control that builds a ComponentResourceManager(typeof(X)) gets X.resx beside it with
  exactly the keys that its code reads with resources.GetObject/GetString.
An existing .resx only gains the keys it lacks (hand-written entries stay); the project's
<ItemGroup Label="Resources"> is written anew from the files that compile.
Run from the checkout's top folder: python3 tools/resx.py
"""
import base64, glob, html, os, re, struct, zlib

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
BS = chr(92)


def png(size=16):
    raw = b''.join(b'\0' + b'\0\0\0\0' * size for _ in range(size))
    def chunk(kind, data):
        return struct.pack('>I', len(data)) + kind + data + struct.pack('>I', zlib.crc32(kind + data))
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', size, size, 8, 6, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(raw)) + chunk(b'IEND', b''))


def ico(size=16):
    header = struct.pack('<IiiHHIIiiII', 40, size, size * 2, 1, 32, 0, 0, 0, 0, 0, 0)
    body = header + b'\0\0\0\0' * size * size + b'\0\0\0\0' * size
    return struct.pack('<HHH', 0, 1, 1) + struct.pack('<BBBBHHII', size, size, 0, 0, 1, 32, len(body), 22) + body


def imagelist(count, size=16):
    """BinaryFormatter payload of an ImageListStreamer holding `count` blank size x size images."""
    def lps(text):
        b, n, out = text.encode(), len(text.encode()), bytearray()
        while True:
            out.append((n & 0x7f) | (0x80 if n >> 7 else 0))
            n >>= 7
            if not n:
                return bytes(out) + b
    w = max(count, 1) * size
    bmp = b'BM' + struct.pack('<IHHI', 54 + w * size * 4, 0, 0, 54) + struct.pack('<IiiHHIIiiII', 40, w, size, 1, 32, 0, 0, 0, 0, 0, 0) + bytes(w * size * 4)
    raw = struct.pack('<HHHHHHHIH4h', 0x4c49, 0x101, count, count, 4, size, size, 0xFFFFFFFF, 0x21, -1, -1, -1, -1) + bmp
    data, i = bytearray(b'MSFt'), 0
    while i < len(raw):  # run-length pairs (count, byte)
        j = i
        while j < len(raw) and j - i < 255 and raw[j] == raw[i]:
            j += 1
        data += bytes((j - i, raw[i]))
        i = j
    asm = 'System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089'
    return base64.b64encode(b'\x00' + struct.pack('<iiii', 1, -1, 1, 0) + b'\x0c' + struct.pack('<i', 2) + lps(asm)
                            + b'\x05' + struct.pack('<i', 1) + lps('System.Windows.Forms.ImageListStreamer') + struct.pack('<i', 1)
                            + lps('Data') + b'\x07\x02' + struct.pack('<i', 2) + b'\x09' + struct.pack('<i', 3)
                            + b'\x0f' + struct.pack('<ii', 3, len(data)) + b'\x02' + bytes(data) + b'\x0b').decode()


BLANK = {'bitmap': base64.b64encode(png()).decode(), 'icon': base64.b64encode(ico()).decode()}
HEAD = '''<?xml version="1.0" encoding="utf-8"?>
<root>
  <resheader name="resmimetype"><value>text/microsoft-resx</value></resheader>
  <resheader name="version"><value>2.0</value></resheader>
  <resheader name="reader"><value>System.Resources.ResXResourceReader, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value></resheader>
  <resheader name="writer"><value>System.Resources.ResXResourceWriter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value></resheader>
'''
TYPES = {
    'bitmap': 'System.Drawing.Bitmap, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a',
    'icon': 'System.Drawing.Icon, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a',
}


def entry(name, kind, value=''):
    n = html.escape(name, quote=True)
    if kind == 'string':
        return f'  <data name="{n}" xml:space="preserve"><value>{html.escape(value, quote=False)}</value></data>\n'
    if kind == 'imagelist':
        return (f'  <data name="{n}" mimetype="application/x-microsoft.net.object.binary.base64">'
                f'<value>{imagelist(value)}</value></data>\n')
    if kind == 'bool':
        return f'  <data name="{n}" type="System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"><value>False</value></data>\n'
    return (f'  <data name="{n}" type="{TYPES[kind]}" mimetype="application/x-microsoft.net.object.bytearray.base64">'
            f'<value>{BLANK[kind]}</value></data>\n')


PROP = re.compile(r'((?:[ \t]*///.*\n)*)[ \t]*(?:public|internal)\s+static\s+([\w\.\[\]]+)\s+(\w+)\s*\{\s*get\s*\{\s*'
                  r'(?://[^\n]*\n\s*)*(?:return\s+)?(?:object\s+obj\s*=\s*)?ResourceManager\.(GetString|GetObject)\("([^"]+)"')


def words(key):
    """The plainest text a key's name implies, for a key that no comment gives a text for."""
    text = re.sub(r'(?<=[a-z0-9])(?=[A-Z])|_+', ' ', key).strip()
    return text[:1].upper() + text[1:]


def designer_entries(text):
    out = []
    for doc, typ, _, call, key in PROP.findall(text):
        if call == 'GetString':
            lines = [l.strip()[3:] for l in doc.splitlines()]
            lines = [l for l in lines if l.strip() not in ('<summary>', '</summary>')]
            value = '\n'.join(lines).strip()
            value = re.sub(r'^Looks up a localized string similar to\s*', '', value)
            value = html.unescape(value)
            if value.endswith('.'):
                value = value[:-1]
            value = re.sub(r' \[rest of string was truncated\]";$', '', value)
            if not doc.strip():
                value = words(key)
            out.append((key, 'string', value))
        elif typ.endswith('Bitmap') or typ.endswith('Image'):
            out.append((key, 'bitmap', ''))
        elif typ.endswith('Icon'):
            out.append((key, 'icon', ''))
    return out


def form_entries(text):
    out = []
    for cast, key in re.findall(r'\(\(?\s*([\w\.]+)\s*\)\s*\(?\s*resources\.GetObject\("([^"]+)"\)', text):
        kind = {'bool': 'bool', 'Boolean': 'bool'}.get(cast.split('.')[-1])
        if cast.split('.')[-1] == 'ImageListStreamer':
            # one blank image a key that the form names, so Images.SetKeyName(i, ...) finds it
            owner = re.escape(key.rsplit('.', 1)[0])
            kind, count = 'imagelist', max([int(i) + 1 for i in re.findall(owner + r'\.Images\.SetKeyName\((\d+)', text)] or [0])
            out.append((key, kind, count))
            continue
        if cast.split('.')[-1] in ('Image', 'Bitmap'):
            kind = 'bitmap'
        elif cast.split('.')[-1] == 'Icon':
            kind = 'icon'
        if kind:
            out.append((key, kind, ''))
    for key in re.findall(r'resources\.GetString\("([^"]+)"\)', text):
        name = key.split('.')[0]
        prop = key.split('.', 1)[1] if '.' in key else key
        out.append((key, 'string', name if prop.startswith('Items') else ''))
    return out


def namespace_of(text, cls):
    best = None
    for m in re.finditer(r'^\s*namespace\s+([\w\.]+)', text, re.M):
        if m.start() < text.find('class ' + cls) or best is None:
            best = m.group(1)
    return best


def compiled_files(proj):
    text = open(proj, encoding='utf-8').read()
    pd = os.path.dirname(proj)
    files = set()
    for inc in re.findall(r'<Compile Include="([^"]+)"', text):
        pattern = os.path.normpath(os.path.join(pd, inc.replace(BS, '/')))
        files.update(os.path.normpath(f) for f in glob.glob(pattern, recursive=True))
    for rem in re.findall(r'<Compile Remove="([^"]+)"', text):
        files.discard(os.path.normpath(os.path.join(pd, rem.replace(BS, '/'))))
    return text, pd, sorted(files)


def main():
    for proj in sorted(glob.glob(os.path.join(ROOT, 'projects', '*', '*.csproj'))):
        text, pd, files = compiled_files(proj)
        resources = {}
        for f in files:
            src = open(f, encoding='utf-8-sig', errors='replace').read()
            folder = os.path.dirname(f)
            m = re.search(r'new\s+(?:global::)?(?:System\.Resources\.)?ResourceManager\("([\w\.]+)",\s*typeof\((\w+)\)', src)
            if m:
                cls = m.group(2)
                resources[os.path.join(folder, cls + '.resx')] = (m.group(1), designer_entries(src))
            for cls in set(re.findall(r'ComponentResourceManager\(\s*typeof\s*\(\s*(?:global::)?(?:[\w\.]+\.)?(\w+)\s*\)\s*\)', src)):
                ns = namespace_of(src, cls)
                name = (ns + '.' if ns else '') + cls
                path = os.path.join(folder, cls + '.resx')
                old = resources.get(path, (name, []))[1]
                resources[path] = (name, old + form_entries(src))
        for f in files:
            # the other parts of a partial resource class (Strings.2.Designer.cs ...) hold more keys
            src = open(f, encoding='utf-8-sig', errors='replace').read()
            m = re.search(r'partial\s+class\s+(\w+)', src)
            path = m and os.path.join(os.path.dirname(f), m.group(1) + '.resx')
            if m and path in resources and 'ResourceManager.GetString(' in src and not re.search(r'new\s+(?:global::)?(?:System\.Resources\.)?ResourceManager\(', src):
                resources[path] = (resources[path][0], resources[path][1] + designer_entries(src))
        for path, (name, entries) in resources.items():
            old = open(path, encoding='utf-8').read() if os.path.exists(path) else HEAD + '</root>\n'
            seen, body = set(html.unescape(n) for n in re.findall(r'<data name="([^"]*)"', old)), []
            for key, kind, value in entries:
                if key not in seen:
                    seen.add(key)
                    body.append(entry(key, kind, value))
            if body or not os.path.exists(path):
                at = old.rindex('</root>')
                with open(path, 'w', encoding='utf-8', newline='\n') as fh:
                    fh.write(old[:at] + ''.join(body) + old[at:])
        items = ''.join(f'    <EmbeddedResource Include="{os.path.relpath(p, pd).replace("/", BS)}" ManifestResourceName="{n}" />\n'
                        for p, (n, _) in sorted(resources.items()))
        block = f'  <ItemGroup Label="Resources">\n{items}  </ItemGroup>\n'
        if '<ItemGroup Label="Resources">' in text:
            text = re.sub(r'  <ItemGroup Label="Resources">\n.*?  </ItemGroup>\n', lambda _: block, text, flags=re.S)
        elif items:
            text = text.replace('  <!-- Left out:', block + '  <!-- Left out:')
        with open(proj, 'w', encoding='utf-8', newline='\n') as fh:
            fh.write(text)


if __name__ == '__main__':
    main()
