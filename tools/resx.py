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
import base64, glob, html, os, re, struct, sys, zlib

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


# --layout: texts and a plain layout for the forms whose InitializeComponent reads them with ApplyResources
TEXTED = {'Label', 'LinkLabel', 'Button', 'CheckBox', 'RadioButton', 'GroupBox', 'TabPage', 'ColumnHeader',
          'ToolStripMenuItem', 'ToolStripButton', 'ToolStripLabel', 'ToolStripStatusLabel', 'ToolStripSplitButton',
          'ToolStripDropDownButton', 'DataGridViewTextBoxColumn', 'DataGridViewCheckBoxColumn', 'DataGridViewImageColumn'}
SIZES = {'Label': (0, 20), 'LinkLabel': (0, 20), 'Button': (75, 23), 'CheckBox': (0, 24), 'RadioButton': (0, 24),
         'TextBox': (120, 20), 'MaskedTextBox': (120, 20), 'NumericUpDown': (80, 20), 'DomainUpDown': (80, 20),
         'ComboBox': (121, 21), 'DateTimePicker': (200, 20), 'ProgressBar': (200, 23), 'TrackBar': (200, 45),
         'ListBox': (200, 95), 'CheckedListBox': (200, 94), 'PictureBox': (100, 50), 'RichTextBox': (300, 100),
         'ListView': (300, 150), 'TreeView': (200, 150), 'DataGridView': (400, 150), 'PropertyGrid': (300, 200),
         'WebBrowser': (400, 250), 'MonthCalendar': (227, 162)}
CONTAINERS = {'GroupBox', 'Panel', 'TabPage', 'SplitterPanel', 'ToolStripContentPanel'}
STRIPS = {'ToolStrip': 'Top', 'MenuStrip': 'Top', 'StatusStrip': 'Bottom'}
NOLAYOUT = {'ToolTip', 'ErrorProvider', 'ImageList', 'Timer', 'HelpProvider', 'ContextMenuStrip', 'OpenFileDialog',
            'SaveFileDialog', 'FolderBrowserDialog', 'PrintDialog', 'PrintPreviewDialog', 'PrintDocument', 'ColorDialog',
            'FontDialog', 'BindingSource', 'BackgroundWorker', 'NotifyIcon', 'ColumnHeader', 'ToolStripSeparator',
            'DataGridViewCellStyle'}
PREFIXES = {'btn', 'bt', 'button', 'lbl', 'lb', 'label', 'cb', 'chk', 'ckb', 'cbx', 'check', 'checkbox', 'rb', 'rdo',
            'radio', 'radiobutton', 'gb', 'grp', 'group', 'groupbox', 'tb', 'txt', 'textbox', 'tp', 'tab', 'tabpage',
            'tsmi', 'mi', 'menuitem', 'toolstripmenuitem', 'toolstripbutton', 'tsb', 'tsl', 'col', 'ch', 'columnheader',
            'lnk', 'link', 'linklabel', 'pnl', 'panel', 'cmd'}
SUFFIXES = {'button', 'btn', 'label', 'lbl', 'box', 'group', 'grp', 'gb', 'check', 'radio', 'page', 'panel', 'pnl',
            'item', 'menu', 'strip', 'tool', 'column', 'col', 'header', 'link', 'cb', 'tb', 'chk', 'rb', 'text', 'txt'}
BOXED = {'GroupBox': (6, 19, 6, 6), 'TabPage': (6, 6, 6, 6), 'Panel': (3, 3, 3, 3), 'SplitterPanel': (3, 3, 3, 3),
         'FlowLayoutPanel': (3, 3, 3, 3), 'TableLayoutPanel': (3, 3, 3, 3)}
INPUTS = {'TextBox', 'MaskedTextBox', 'NumericUpDown', 'DomainUpDown', 'ComboBox', 'DateTimePicker'}
KNOWN = TEXTED | set(SIZES) | CONTAINERS | set(STRIPS) | NOLAYOUT | {'TabControl', 'SplitContainer', 'FlowLayoutPanel', 'TableLayoutPanel'}
GAP, COLUMN = 6, 560


def readable(name):
    """'mArmHomeButton' -> 'Arm home', 'labelFlowRate' -> 'Flow rate': the name without prefixes and type words."""
    name = re.sub(r'^(m_|_+|m(?=[A-Z]))', '', name)
    name = re.sub(r'^(lbl|btn|txt|chk)(?=[a-z]{3})', '', name)
    parts = re.findall(r'[A-Z]+(?![a-z])|[A-Z]?[a-z]+|\d+', name)
    kept = parts
    for n in (4, 3, 2, 1):  # a type's name before the words: btnStart, checkBoxAuto, toolStripMenuItemOpen
        if len(parts) > n and parts[0].islower() and ''.join(parts[:n]).lower() in PREFIXES:
            kept = parts[n:]
            break
    while len(kept) > 1 and kept[-1].lower() in SUFFIXES:  # and after them: mArmHomeButton, StatusGroupBox
        kept = kept[:-1]
    if not any(p[0].isalpha() for p in kept):
        kept = parts
    text = ' '.join(p if p.isupper() and len(p) > 1 else p.lower() for p in kept)
    return text[:1].upper() + text[1:]


def method_body(src, start):
    i = src.index('{', start)
    depth = 0
    for j in range(i, len(src)):
        depth += {'{': 1, '}': -1}.get(src[j], 0)
        if depth == 0:
            return src[i + 1:j]
    return src[i + 1:]


def parse_form(src, cls):
    """The InitializeComponent after `ComponentResourceManager(typeof(cls))`: types, tree, keys, what code sets."""
    m = re.search(r'ComponentResourceManager\(\s*typeof\s*\(\s*(?:global::)?(?:[\w\.]+\.)?' + cls + r'\s*\)\s*\)', src)
    start = max([d.end() for d in re.finditer(r'void\s+\w+\s*\(\s*\)', src) if d.end() < m.start()] or [m.start()])
    body = method_body(src, start)
    name = lambda s: '$this' if s.strip() in ('this', '') else re.sub(r'^this\.', '', s.strip())
    types = {}
    for n, t in re.findall(r'(?:this\.)?(\w+)\s*=\s*new\s+(?:global::)?([\w\.]+)\s*\(', body):
        types.setdefault(n, t.split('.')[-1])
    for t, n in re.findall(r'^\s*(?:(?:private|protected|public|internal)\s+)*(?:global::)?([\w\.]+)\s+(\w+)\s*;', src, re.M):
        types.setdefault(n, t.split('.')[-1])
    for n, t in types.items():  # a control of the program's own class lays out as the kind it derives from
        while t not in KNOWN and t in BASES and BASES[t] != t and not (n != '$this' and t in FORMS):
            t = BASES[t]
        types[n] = t if t in KNOWN else types[n]
    types['$this'] = 'Form' if is_form(cls) else 'UserControl'
    keys = {name(c): k for c, k in re.findall(r'resources\.ApplyResources\(\s*([\w\.]+)\s*,\s*"([^"]+)"\s*\)', body)}
    sets = {}
    for c, p, v in re.findall(r'^\s*(this(?:\.\w+)?|\w+)\.(\w+)\s*=\s*(.*?);\s*$', body, re.M):
        sets[(name(c), p)] = v
    children, cells = {}, {}
    for p, c, rest in re.findall(r'^\s*(?:((?:this|\w+)(?:\.\w+)*?)\.)?(?:Controls|TabPages)\.Add\(\s*([\w\.]+)\s*(,[^)]*)?\)', body, re.M):
        children.setdefault(name(p), []).append(name(c))
        if rest:
            cells[name(c)] = tuple(int(x) for x in re.findall(r'\d+', rest)[:2])
    for p, cs in re.findall(r'^\s*(?:((?:this|\w+)(?:\.\w+)*?)\.)?(?:Controls|TabPages|Items|DropDownItems|Columns)\.AddRange\(\s*new\s+[^{]*\{([^}]*)\}', body, re.M):
        children.setdefault(name(p), []).extend(name(c) for c in cs.split(',') if re.fullmatch(r'\s*(this\.)?\w+\s*', c))
    for p, c in re.findall(r'^\s*((?:this|\w+)(?:\.\w+)*?)\.(?:Items|DropDownItems|Columns)\.Add\(\s*(this\.\w+|\w+)\s*\)', body, re.M):
        children.setdefault(name(p), []).append(name(c))
    breaks = {name(c) for c in re.findall(r'\.SetFlowBreak\(\s*([\w\.]+)\s*,\s*true\s*\)', body)}
    for p in list(children):
        if p.endswith('.Panel1') or p.endswith('.Panel2'):
            types[p] = 'SplitterPanel'
            children.setdefault(p.rsplit('.', 1)[0], []).append(p)
    return types, keys, sets, children, cells, breaks


BASES, FORMS = {}, set()


def is_form(cls, seen=()):
    base = BASES.get(cls)
    if base is None or cls in seen:
        return False
    return base in ('Form', 'Dialog') or base.endswith('Form') and base not in BASES or is_form(base, seen + (cls,))


def point(v):
    n = [int(float(x)) for x in re.findall(r'-?\d+(?:\.\d+)?', v)]
    return tuple(n[-2:]) if len(n) >= 2 else None


class Layout:
    def __init__(self, forms):
        self.forms, self.done = forms, {}

    def form_size(self, cls, depth, near):
        """The size a form or control needs for its children (its own layout, memoized); of a class
        that two parts hold, the one nearest to the form that uses it."""
        if cls not in self.forms or depth >= 8:
            return None
        path, parsed = max(self.forms[cls], key=lambda f: len(os.path.commonprefix([f[0], near])))
        if path not in self.done:
            self.done[path] = None
            self.done[path] = self.lay(cls, path, parsed, depth)[0]
        return self.done[path]

    def lay(self, cls, path, parsed, depth=0):
        types, keys, sets, children, cells, breaks = parsed
        out = {}

        def text_of(c):
            return readable(keys.get(c, c))

        def own(c):
            t = types.get(c, '')
            if (c, 'Size') in sets and point(sets[(c, 'Size')]):
                return point(sets[(c, 'Size')])
            if children.get(c) and t not in SIZES or t in CONTAINERS or t in ('TabControl', 'SplitContainer', 'FlowLayoutPanel', 'TableLayoutPanel'):
                return container(c)
            sub = self.form_size(t, depth + 1, path) if t in self.forms and t != cls else None
            if sub:
                return sub
            w, h = SIZES.get(t, (300, 150) if t not in ('Label',) else (0, 20))
            if t in ('Label', 'LinkLabel'):
                w = max(40, 7 * len(text_of(c)) + 8)
            elif t in ('CheckBox', 'RadioButton'):
                w = max(60, 7 * len(text_of(c)) + 24)
            elif t == 'Button':
                w = max(75, 7 * len(text_of(c)) + 16)
            return w, h

        def place(c):
            """Lays out c's children; returns the client size they need."""
            t = types.get(c, '')
            order = children.get(c, []) if t in ('FlowLayoutPanel', 'TableLayoutPanel') else reversed(children.get(c, []))
            kids = [k for k in order if types.get(k, '') not in NOLAYOUT and not types.get(k, '').startswith('ToolStrip') and not types.get(k, '').startswith('DataGridView')]
            if t == 'TabControl':
                sizes = [place(k) for k in kids]
                for i, k in enumerate(kids):
                    out[k] = {'TabIndex': i}
                return (max([s[0] for s in sizes] or [200]) + 8, max([s[1] for s in sizes] or [100]) + 26)
            if t == 'SplitContainer':
                a = [container(k) for k in sorted(kids)] + [(100, 100)] * (2 - len(kids))
                if 'Horizontal' in sets.get((c, 'Orientation'), ''):
                    out.setdefault(c, {})['SplitterDistance'] = a[0][1]
                    return max(a[0][0], a[1][0]), a[0][1] + a[1][1] + 4
                out.setdefault(c, {})['SplitterDistance'] = a[0][0]
                return a[0][0] + a[1][0] + 4, max(a[0][1], a[1][1])
            left, top, right, bottom = BOXED.get(t, (12, 12, 12, 12))
            sizes = {k: own(k) for k in kids}
            for k in kids:
                out.setdefault(k, {})['Size'] = sizes[k]
            strips = [k for k in reversed(children.get(c, [])) if types.get(k) in STRIPS]
            for k in strips:
                if (k, 'Dock') not in sets:
                    top += 25 if STRIPS[types[k]] == 'Top' else 0
                    bottom += 22 if STRIPS[types[k]] == 'Bottom' else 0
            docked = {k: sets[(k, 'Dock')] for k in kids if 'None' not in sets.get((k, 'Dock'), 'None')}
            for k, dock in docked.items():  # docked in code: the others go beside them
                w, h = sizes[k]
                top, bottom = top + h * ('Top' in dock), bottom + h * ('Bottom' in dock)
                left, right = left + w * ('Left' in dock), right + w * ('Right' in dock)
            fixed = [k for k in kids if (k, 'Location') in sets and point(sets[(k, 'Location')])]
            base = self.form_size(BASES.get(cls), depth + 1, path) if c == '$this' else None
            y0 = max([point(sets[(k, 'Location')])[1] + sizes[k][1] + GAP for k in fixed] + [top, base[1] if base else 0])
            x, y, colw, width, height = left, y0, 0, max(left, base[0] if base else 0), y0
            if t == 'TableLayoutPanel':
                cols, rows = {}, {}
                for i, k in enumerate(kids):
                    cx, cy = cells.get(k, (0, i))
                    cols[cx] = max(cols.get(cx, 0), sizes[k][0] + 6)
                    rows[cy] = max(rows.get(cy, 0), sizes[k][1] + 6)
                    out[k]['TabIndex'] = i
                return sum(cols.values()) + left + right, sum(rows.values()) + top + bottom
            if t == 'FlowLayoutPanel':
                down, wrap = 'TopDown' in sets.get((c, 'FlowDirection'), ''), False
                for i, k in enumerate(kids):
                    w, h = sizes[k]
                    if down:
                        x, y = left, height
                    elif wrap or x + w > 600 and x > left:
                        x, y = left, height
                    out[k]['TabIndex'] = i
                    x += w + GAP
                    width, height = max(width, x), max(height, y + h + GAP)
                    wrap = k in breaks
                return width + right, height + bottom
            label = None
            for i, k in enumerate(kids):
                w, h = sizes[k]
                out[k]['TabIndex'] = i
                if k in fixed:
                    lx, ly = point(sets[(k, 'Location')])
                    width, height = max(width, lx + w + GAP), max(height, ly + h + GAP)
                    continue
                if k in docked:
                    width, height = max(width, w + GAP), max(height, h + GAP)
                    continue
                if label and types.get(k) in INPUTS and label[2] + GAP + w <= 400:
                    lx, ly, lw = label  # an input beside the label before it
                    out[k]['Location'] = (lx + lw + GAP, ly)
                    y = max(y, ly + h + GAP)
                    colw = max(colw, lw + GAP + w)
                    width, height, label = max(width, lx + lw + GAP + w + GAP), max(height, y), None
                    continue
                if y + h > COLUMN and y > y0:
                    x, y, colw = x + colw + 12, y0, 0
                out[k]['Location'] = (x, y)
                label = (x, y, w) if types.get(k) == 'Label' else None
                y += h + GAP
                colw = max(colw, w)
                width, height = max(width, x + w + GAP), max(height, y)
            return width - GAP + right, height - GAP + bottom

        def container(c):
            if not [k for k in children.get(c, []) if types.get(k, '') not in NOLAYOUT]:
                return 200, 100  # filled by the code
            return place(c)

        size = place('$this')
        if (('$this', 'ClientSize') in sets or ('$this', 'Size') in sets) and point(sets.get(('$this', 'ClientSize'), sets.get(('$this', 'Size'), ''))):
            size = point(sets.get(('$this', 'ClientSize'), sets.get(('$this', 'Size'))))
        out['$this'] = {'Size': size}
        entries = []

        def add(c, key, prop, value):
            if (c, prop) not in sets:
                entries.append((key, prop, value))
        for c, key in keys.items():
            t = types.get(c, '')
            props = out.get(c, {})
            if c == '$this':
                add(c, key, 'ClientSize' if t == 'Form' else 'Size', size)
                if t == 'Form':
                    add(c, key, 'Text', readable(cls))
                continue
            if t in TEXTED or t.startswith('ToolStrip') and t not in ('ToolStrip', 'ToolStripSeparator', 'ToolStripContainer', 'ToolStripComboBox', 'ToolStripTextBox', 'ToolStripProgressBar'):
                add(c, key, 'HeaderText' if t.startswith('DataGridView') else 'Text', readable(key))
            for p in ('Location', 'Size', 'SplitterDistance', 'TabIndex'):
                if p in props and not (p == 'Size' and (c, 'AutoSize') in sets and 'true' in sets[(c, 'AutoSize')]):
                    add(c, key, p, props[p])
        return size, entries


def layout_entry(key, prop, value):
    n = html.escape(f'{key}.{prop}', quote=True)
    if prop in ('Location', 'Size', 'ClientSize'):
        typ = 'Point' if prop == 'Location' else 'Size'
        return f'  <data name="{n}" type="System.Drawing.{typ}, System.Drawing"><value>{value[0]}, {value[1]}</value></data>\n'
    if prop in ('TabIndex', 'SplitterDistance'):
        return f'  <data name="{n}" type="System.Int32, mscorlib"><value>{value}</value></data>\n'
    return f'  <data name="{n}" xml:space="preserve"><value>{html.escape(value, quote=False)}</value></data>\n'


def layout():
    """Adds texts and a plain layout to the forms' .resx that hold none (no Location/Size/Dock entry yet)."""
    found, sources = [], []
    for proj in sorted(glob.glob(os.path.join(ROOT, 'projects', '*', '*.csproj'))):
        sources += compiled_files(proj)[2]
    for f in sorted(set(sources)):
        src = open(f, encoding='utf-8-sig', errors='replace').read()
        for cls, base in re.findall(r'\bclass\s+(\w+)\s*:\s*(?:global::)?(?:[\w\.]+\.)?(\w+)', src):
            BASES.setdefault(cls, base)
        if 'resources.ApplyResources(' not in src:
            continue
        for cls in sorted(set(re.findall(r'ComponentResourceManager\(\s*typeof\s*\(\s*(?:global::)?(?:[\w\.]+\.)?(\w+)\s*\)\s*\)', src))):
            path = os.path.join(os.path.dirname(f), cls + '.resx')
            if os.path.exists(path):
                found.append((cls, path, src))
    FORMS.update(cls for cls, _, _ in found)
    found = [(cls, path, parse_form(src, cls)) for cls, path, src in found]
    forms = {}
    for cls, path, parsed in found:
        forms.setdefault(cls, []).append((path, parsed))
    lay, filled, written, added = Layout(forms), 0, 0, 0
    for cls, path, parsed in sorted(found, key=lambda f: f[1]):
        old = open(path, encoding='utf-8').read()
        names = set(html.unescape(n) for n in re.findall(r'<data name="([^"]*)"', old))
        if any(re.search(r'\.(Location|Size|ClientSize|Dock)$', n) for n in names):
            continue  # laid out by hand
        body = [layout_entry(k, p, v) for k, p, v in lay.lay(cls, path, parsed)[1] if f'{k}.{p}' not in names]
        if body:
            at = old.rindex('</root>')
            with open(path, 'w', encoding='utf-8', newline='\n') as fh:
                fh.write(old[:at] + ''.join(body) + old[at:])
            filled, written, added = filled + 1, written + len(body), added + len(''.join(body).encode())
    print(f'{filled} forms filled, {written} entries written, {added} bytes added')


if __name__ == '__main__':
    layout() if '--layout' in sys.argv[1:] else main()
